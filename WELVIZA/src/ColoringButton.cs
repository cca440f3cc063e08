/*
 * Drives one numbered palette button. Its Toggle turns a halo on or off, and when switched on it
 * raises onClickNewColor with the button's number.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using WELVIZA.Architecture;
using SolroLix.Extensions;

[RequireComponent(typeof(Toggle))]
public class ColoringButton : BaseMonoBehaviour
{
    [SerializeField] private int _number = default;
    [SerializeField] private TMP_Text _textNumber = default;
    [SerializeField] private Image _halo = default;

    [Header("Auto-fill fields")]
    [SerializeField] private Toggle _toggle = default;

    public event Action<int> onClickNewColor;

    private void Start()
    {
        // The label is optional; without one, only the toggle logic runs.
        if (!_textNumber.IsNullOrDefault()) _textNumber.text = _number.ToString();
        _toggle.onValueChanged.AddListener(ChangeToggleState);
    }

    private void ChangeToggleState(bool toggleIsOn)
    {
        if (toggleIsOn)
        {
            _halo.enabled = true;
            onClickNewColor?.Invoke(_number);
        }
        else
        {
            _halo.enabled = false;
        }
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        // In the editor, fills the toggle from this object when the field is left empty.
        if (_toggle.IsNullOrDefault()) _toggle = GetComponent<Toggle>();
    }
}
