/*
 * Makes a world object clickable. A click logs the object and publishes an
 * InteractWithAssetMessage carrying it. A glow message with a matching id shows or hides an
 * exclamation-mark object, waiting frame by frame if that object is not yet assigned.
 * SwitchGlowEffect works separately: it stops any earlier pulse, then either starts a coroutine
 * that writes a pulsing glow shader value each frame or resets that value to zero. The non-generic
 * subclass fits its box collider to its sprite on Start unless flagged not to.
 */
using System.Collections;
using UnityEngine;
using WELVIZA.Messages;

public class InteractableWorldObjectAsset<T> : ClickableWorldObjectAsset<T>, IInteractableWorldObjectAsset where T : WorldObjectAssetPrototype
{
    private const float START_GLOW_EFFECT_AMOUNT = 0f;
    [Range(.1f, 1f)]
    [SerializeField] private float
        _glowFrequency = 1f,
        _maxGlowAmount = 0.3f;

    protected GameObject exclamationMarkGameObject;

    private static readonly int _glowShaderPropertyId = Shader.PropertyToID("_Glow");
    private Coroutine _currentGlowEffect;
    private Renderer _renderer;

    /// <summary>
    /// Caches the renderer of the first child only; with no children, _renderer stays null and the
    /// mark is not hidden.
    /// </summary>
    private void OnEnable()
    {
        if (transform.childCount > 0)
        {
            _renderer = transform.GetChild(0)?.GetComponent<Renderer>();

            if (exclamationMarkGameObject != null)
            {
                exclamationMarkGameObject.SetActive(false);
            }
        }
    }

    public override void OnClick()
    {
        Debug.Log("Object " + AssetName + " was clicked");
        new InteractWithAssetMessage(this).Publish();
    }

    /// <summary>
    /// Every glow message reaches every object, so only the one whose Id matches reacts, and it
    /// toggles the mark, not the pulse.
    /// </summary>
    public override void SwitchSetGlowEffect(int id, bool enabler)
    {
        if (id != Id)
        {
            return;
        }

        if (exclamationMarkGameObject != null)
        {
            exclamationMarkGameObject.SetActive(enabler);
        } else
        {
            StartCoroutine(WaitForExclamationMark(enabler));
        }
    }

    public void SwitchGlowEffect(bool enabler)
    {
        StopCurrentCoroutine();

        if (enabler)
        {
            _currentGlowEffect = StartCoroutine(ControlPulseAnimation());
        } else
        {
            if (_renderer != null)
            {
                _renderer.sharedMaterial.SetFloat(_glowShaderPropertyId, START_GLOW_EFFECT_AMOUNT);
            }
        }
    }

    private void StopCurrentCoroutine()
    {
        if (_currentGlowEffect != null)
        {
            StopCoroutine(_currentGlowEffect);
        }
    }

    private IEnumerator ControlPulseAnimation()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        int length = 1;

        while (gameObject.activeSelf)
        {
            // PingPong over length 1 swings gamma between 0 and 1; at Time.time 1.5 with frequency
            // 1, gamma is 0.5, so the glow is 0.5 × 0.3 = 0.15.
            float gamma = Mathf.PingPong(Time.time * _glowFrequency, length);
            float glowValue = Mathf.Lerp(0f, _maxGlowAmount, gamma);
            _renderer.sharedMaterial.SetFloat(_glowShaderPropertyId, glowValue);

            yield return wait;
        }
    }

    private IEnumerator WaitForExclamationMark(bool enabler)
    {
        while (exclamationMarkGameObject == null)
        {
            yield return null;
        }

        exclamationMarkGameObject.SetActive(enabler);
    }

    public void SetAssetModel(WorldObjectAssetPrototype prototype)
    {
        // Throws an InvalidCastException when prototype is not a T.
        this.AssetModel = (T)prototype;
    }

    public override bool HasInteractAnimation() => false;
}

public class InteractableWorldObjectAsset : InteractableWorldObjectAsset<WorldObjectAssetPrototype>
{
    [SerializeField] private bool _isNonStretchableCollider;

    protected override void Start()
    {
        base.Start();

        if (_isNonStretchableCollider)
        {
            return;
        }

        // The Vector2 converts with z set to 0; if the SpriteRenderer or BoxCollider is missing,
        // the empty catch leaves the collider size unchanged.
        try
        {
            var sprite = gameObject.GetComponent<SpriteRenderer>().sprite;
            var spriteSize = (Vector2)sprite.bounds.size;

            gameObject.GetComponent<BoxCollider>().size = spriteSize;
        }
        catch { }
    }
}
