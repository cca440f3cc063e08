using System;
using UnityEngine;
using WELVIZA.Messages;
using SolroLix.Extensions;

/// <summary>
/// World object that can be clicked only after a matching task registers it by id, and is destroyed
/// on click.
/// </summary>
[RequireComponent(typeof(Collider))]
public class HiddenObject : InteractableWorldObjectAsset
{
    [SerializeField] private Collider _objectCollider;
    [SerializeField] private int _id;
    public bool _isHighLighted;

    private IDisposable _disposable;

    public override bool HasInteractAnimation()
    {
        return true;
    }

    public int HiddenObjectId => _id;

    private void OnEnable()
    {
        // Subscribed and switched off on the first enable only: an enable after a disable keeps
        // the one subscription and a collider that a registration already turned on.
        if (_disposable != null)
        {
            return;
        }

        _disposable = MessageUtility.Subscribe<RegisterHiddenObjectsMessage>(OnMessage);
        _objectCollider = gameObject.GetComponent<Collider>();
        // The collider is turned off, so clicks are ignored until a registration message
        // arrives.
        _objectCollider.enabled = false;
    }

    /// <summary>
    /// The subscription lasts until destroy, so a disabled object still handles registration
    /// messages.
    /// </summary>
    private void OnDestroy()
    {
        _disposable?.Dispose();
        _disposable = null;
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        _objectCollider = gameObject.GetComponent<Collider>();
    }

    public override void OnClick()
    {
        // The collider is switched off before the base click handler and destroy, so no second
        // click is taken meanwhile.
        _objectCollider.enabled = false;
        base.OnClick();
        Destroy(gameObject);
    }

    private void OnMessage(RegisterHiddenObjectsMessage message)
    {
        if (message.Task.AssetModel.HiddenObjectId != HiddenObjectId)
            return;

        _objectCollider.enabled = true;

        message.Task.AddHiddenObject(this);
    }
}
