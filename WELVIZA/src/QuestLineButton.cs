/*
 * Holds one quest-line button's settings for EpochWindowInstance: its sort order exposed as
 * Priority, the Button itself, an optional salute animator, and whether clicks skip confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;

public class QuestLineButton : BaseMonoBehaviour, IPriority
{
    [SerializeField] private int _order;
    [SerializeField] private Button _questLineButton;
    [SerializeField] private Animator _saluteAnimator;
    [SerializeField] private bool _skipConfirmation;
    
    public int Priority => _order;
    
    public Button GetButton()
    {
        return _questLineButton;
    }

    public Animator GetSaluteAnimator()
    {
        return _saluteAnimator;
    }

    public bool IsSkipConfirmation()
    {
        return _skipConfirmation;
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        
        // Picks the first Button found on this object or its children.
        _questLineButton = GetComponentInChildren<Button>();
    }
}
