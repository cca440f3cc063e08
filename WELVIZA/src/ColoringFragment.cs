/*
 * Represents one clickable, numbered region of a coloring picture whose sprite fades in or out. A
 * mouse press raises onClickFragment with the fragment itself, and the number, the wrong-fragment
 * flag, the fade and the collider switch are left for the handler to use. Start hides the sprite
 * at once, and every SetVisible call replaces any fade still running.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;
using WELVIZA.Architecture;
using SolroLix.Extensions;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(PolygonCollider2D))]
public class ColoringFragment: BaseMonoBehaviour
{
    [SerializeField] private bool _isWrongFragment = default;
    [SerializeField] private int _number = default;
    [SerializeField] private TMP_Text _textNumber = default;

    [Header("Auto-fill fields")]
    [SerializeField] private SpriteRenderer _spriteRenderer = default;
    [SerializeField] private PolygonCollider2D _polygonCollider = default;
    
    [SerializeField] private float _timeStep = 0.01f;

    private IEnumerator _visibleCoroutine;
    private YieldInstruction _waitForTimeStep;

    public event Action<ColoringFragment> onClickFragment;

    public int GetNumber() => _number;
    public bool IsWrongFragment() => _isWrongFragment;

    public void TurnOffCollider() => _polygonCollider.enabled = false;

    private void OnMouseDown() => onClickFragment?.Invoke(this);
    
    private void Start()
    {
        if (!_textNumber.IsNullOrDefault()) _textNumber.text = _number.ToString();
        // The wait object is built once here and reused by every fade tick.
        _waitForTimeStep = new WaitForSeconds(_timeStep);
        SetVisible(false, 0);
    }
    
    public void SetVisible(bool isVisible, float timeInSeconds = 0.5f)
    {
        // Stopping the previous fade keeps two coroutines from changing the alpha at the same
        // time.
        if (!_visibleCoroutine.IsNullOrDefault()) StopCoroutine(_visibleCoroutine);
        int newAlpha = isVisible ? 1 : 0;
        _visibleCoroutine = UpdateAlphaChannel(newAlpha, timeInSeconds);
        StartCoroutine(_visibleCoroutine);
    }

    private IEnumerator UpdateAlphaChannel(int newAlpha, float timeInSeconds)
    {
        Color spriteRendererColor = _spriteRenderer.color;
        
        // A zero duration sets the alpha in one step, which is how Start hides the fragment.
        if (timeInSeconds == 0)
        {
            spriteRendererColor.a = newAlpha;
            _spriteRenderer.color = spriteRendererColor;
            yield break;
        }

        int direction = newAlpha == 1 ? 1 : -1;
        // The fade moves from the current alpha in equal steps, one per _timeStep: with the
        // default 0.5 seconds and a 0.01 step there are 50 ticks of 0.02, going up for visible and
        // down for hidden.
        float step = direction / (timeInSeconds / _timeStep);
        
        while (timeInSeconds >= 0)
        {
            yield return _waitForTimeStep;
            spriteRendererColor.a += step;
            _spriteRenderer.color = spriteRendererColor;
            
            timeInSeconds -= _timeStep;
        }
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        if (_spriteRenderer.IsNullOrDefault()) _spriteRenderer = GetComponent<SpriteRenderer>();
        if (_polygonCollider.IsNullOrDefault()) _polygonCollider = GetComponent<PolygonCollider2D>();
    }
}
