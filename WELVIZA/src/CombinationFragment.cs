/*
 * Represents one numbered choice in a combination row, backed by a Toggle. Init stores the number,
 * shows it on the label and hooks the toggle, so clicks reach the handler only after Init. Each
 * toggle change shows or hides the outline, reports the fragment through onFragmentClick and
 * publishes a DestroyHintMessage. RevertFragment switches the toggle off and runs the same handler
 * directly.
 */
using UnityEngine;
using TMPro;
using System;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.Messages;
using SolroLix.Extensions;

public class CombinationFragment: BaseMonoBehaviour
{
    [SerializeField] private GameObject _pulsar = default;
    [SerializeField] private GameObject _outline = default;
    [SerializeField] private Toggle _toggle = default;

    [SerializeField] [Space] [Header("Auto-serialized field")] 
    private TMP_Text _tmpText = default;
    
    private int _number = default;

    public event Action<CombinationFragment> onFragmentClick;
    
    public void Init(int number)
    {
        _toggle.onValueChanged.AddListener(ChangeFragment);

        _number = number;
        _tmpText.text = _number.ToString();
    }

    public void RevertFragment()
    {
        _toggle.isOn = false; 
        ChangeFragment(false);
    }

    private void ChangeFragment(bool toggleIsOn)
    {
        // The outline is set first: the row's report can revert this fragment (a wrong full pick), which must not be
        // outlined again afterwards.
        _outline.SetActive(toggleIsOn);
        onFragmentClick?.Invoke(this);
        
        DestroyHintMessage message = default;
        message.Publish();
    }

    public void SetActivePulsar(bool isActive)
    {
        // The pulsar marks this fragment as the row's right answer when the row asks for it.
        _pulsar.SetActive(isActive);
    }
    
    public int GetNumber() => _number;

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        if (_tmpText.IsNullOrDefault()) _tmpText = GetComponentInChildren<TMP_Text>();
        if (_toggle.IsNullOrDefault()) _toggle = GetComponent<Toggle>();
    }
}
