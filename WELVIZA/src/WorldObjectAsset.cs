/*
 * Keeps a sprite-based world object in step with its prototype model and listens for
 * GlowWorldObjectMessage while enabled, passing each message's ID and Value to an overridable hook
 * that does nothing here.
 */
using System;
using UnityEngine;
using WELVIZA.Messages;

[RequireComponent(typeof(SpriteRenderer))]
public class WorldObjectAsset<T> : GameAsset<T> where T : WorldObjectAssetPrototype
{
    protected Vector3 position;
    protected int locationID;
    protected Sprite sprite;
    private IDisposable _disposable;

    protected virtual void Awake()
    {
        // Awake runs before the first OnEnable, so the null check there avoids a second
        // subscription; after OnDisable disposes it, re-enabling subscribes again.
        _disposable = MessageUtility.Subscribe<GlowWorldObjectMessage>(OnMessage);
    }

    private void OnEnable()
    {
        if (_disposable == null)
        {
            _disposable = MessageUtility.Subscribe<GlowWorldObjectMessage>(OnMessage);
        }
    }

    private void OnDisable()
    {
        _disposable?.Dispose();
        _disposable = null;
    }

    private void OnMessage(GlowWorldObjectMessage message)
    {
        SwitchSetGlowEffect(message.ID, message.Value);
    }

    public virtual void SwitchSetGlowEffect(int id, bool enabler)
    {
    }

    protected override void UpdateGameObjectByModel()
    {
        base.UpdateGameObjectByModel();

        // With no model, only the base update runs, and the sprite and stored position keep their
        // earlier values.
        if (AssetModel == null)
        {
            return;
        }

        sprite = AssetModel.Sprite;
        GetComponent<SpriteRenderer>().sprite = sprite;
        position = AssetModel.Position;
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        UpdateGameObjectByModel();
    }
}

public class WorldObjectAsset : WorldObjectAsset<WorldObjectAssetPrototype>
{
}
