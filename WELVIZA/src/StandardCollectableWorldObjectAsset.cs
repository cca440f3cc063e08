/*
 * A collectable world object backed by a collection item prototype. When its model is applied, its
 * box collider is sized to the sprite. A click disables the collider, notifies subscribers,
 * removes the tutorial arrow, publishes a collect message and destroys the object. Switching the
 * glow on for its Id starts a repeating shine sweep on its material until the glow is switched
 * off.
 */
using System;
using System.Collections;
using UnityEngine;
using WELVIZA.Messages;

//Для объектов, которые имеют свои данные в коллекции
[RequireComponent(typeof(BoxCollider))]
public abstract class CollectableWorldObjectAsset : ClickableWorldObjectAsset<CollectionItemPrototype>
{
    /// <summary>
    /// Seconds to wait between the end of one shine sweep and the start of the next.
    /// </summary>
    [Range(1, 10)] 
    [SerializeField] 
    private float _shineFrequency = 4;

    /// <summary>
    /// Sweep speed: each frame the shine moves deltaTime times this value divided by 10 across the
    /// 0 to 1 range. At 15, a full sweep takes about 0.67 s.
    /// </summary>
    [Range(1, 100)] 
    [SerializeField]
    private float _shiningSpeed = 15;

    [SerializeField]
    private PointType _pointType;

    private bool _enableShineEffect = false;

    /// <summary>
    /// The shader property id is looked up once and shared by all instances.
    /// </summary>
    private static readonly int ShineLocation = Shader.PropertyToID("_ShineLocation");

    public event Action<CollectableWorldObjectAsset> OnClickEvent;
    
    public override bool HasInteractAnimation() => true;
    
    

    public override void OnClick()
    {
        // Destroy takes effect only at the end of the frame, so the collider is turned off first
        // to stop a second click in the meantime.
        if (gameObject.TryGetComponent(out Collider collider)) collider.enabled = false;
        // Subscribers receive the object while it still exists.
        OnClickEvent?.Invoke(this);
        RemoveTutorialArrow();
        new CollectAssetMessage(this).Publish();
        Destroy(gameObject);
    }

    protected override void UpdateGameObjectByModel()
    {
        base.UpdateGameObjectByModel();
        if (AssetModel == null)
            return;
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        // The sprite's local bounds size becomes the width and height of the box.
        CalculateColliderSize(spriteRenderer.sprite.bounds.size);
    }
    
    private void CalculateColliderSize(Vector2 size)
    {
        BoxCollider collider = GetComponent<BoxCollider>();

        collider.size = new Vector3(size.x, size.y, 1);
        // The box is centred on the object's origin rather than on the bounds' centre, so it
        // matches the sprite when the sprite's pivot is centred.
        collider.center = Vector2.zero;
    }

    public override void SwitchSetGlowEffect(int id, bool enabler)
    {
        // Only the object whose Id matches reacts.
        if (id != Id)
            return;

        _enableShineEffect = enabler;
        // The running shine loop is replaced, so only one loop runs; a disabled one switches the
        // shine off at once.
        StopAllCoroutines();
        StartCoroutine(ControlShineAnimation(_enableShineEffect));
    }
    
    private IEnumerator ControlShineAnimation(bool enableShineEffect)
    {
        // Renderer.material gives this renderer its own material instance, so the shine does not
        // affect other objects that share it.
        Material mat = transform.GetComponent<Renderer>().material;

        if (!enableShineEffect)
        {
            mat.DisableKeyword("SHINE_ON");
            yield break;
        }

        float startLocation = 0f;
        float endLocation = 1;

        // Each sweep starts from location 0, whatever the previous sweep left behind.
        mat.SetFloat(ShineLocation, 0);

        float shineLocation = mat.GetFloat(ShineLocation);
        while (mat.GetFloat(ShineLocation) < endLocation)
        {
            mat.EnableKeyword("SHINE_ON");
            float stepLength = endLocation - startLocation;
            // With a range of 1 and speed 15 at 60 fps, each step is 1/60 × 1.5 = 0.025, so a
            // sweep takes 40 frames.
            stepLength *= Time.deltaTime * _shiningSpeed / 10;

            shineLocation += stepLength;
            mat.SetFloat(ShineLocation, shineLocation);
            yield return null;
        }
        mat.DisableKeyword("SHINE_ON");

        yield return new WaitForSeconds(_shineFrequency);
        // The restart reads the field, not the parameter. The loop keeps going until
        // SwitchSetGlowEffect stops every coroutine and runs a disabled pass.
        StartCoroutine(ControlShineAnimation(_enableShineEffect));
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();

        // Re-sizes the collider in the editor whenever inspector values change.
        UpdateGameObjectByModel();
    }
}

//Для объектов, которые не выводят уведомление о появившемся объекте в коллекции
public class CollectableWorldObjectAssetSilent : CollectableWorldObjectAsset
{
    
}
