/*
 * Shows one reward on the quest-line final window: it sets the icon sprite and, when an unlock
 * marker is assigned, shows or hides that marker according to the unlock flag.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using SolroLix.Extensions;

/// <summary>
/// Награда на окне FinalWindowByQuestLine.
/// </summary>
public class FinalWindowByQuestLineUnlockReward : BaseMonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private GameObject _unlockIcon;

    public void Initialize(Sprite sprite, bool unlock)
    {
        _image.sprite = sprite;
        
        if (_unlockIcon.IsNullOrDefault() == false)
            _unlockIcon.SetActive(unlock);
    }
}
