/*
 * Stores an ordered list of local position and scale pairs for a Spine UI skeleton and applies
 * them to that skeleton's transform. When the component is enabled, the skeleton snaps to the
 * first pair, and a message is published with false to switch camera following off. The _position
 * and _scale fields are a working copy shared by the editing methods. SetStartParams and
 * SetPointerToTransform load an entry into them, OnEditorValidate pushes them onto the skeleton,
 * and OverwriteTransform writes them back into an entry.
 */
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Extensions;
using WELVIZA.Messages;

public class CutsceneManager : BaseMonoBehaviour
{
    [System.Serializable]
    public class CutsceneTransform
    {
        public Vector3 Position;
        public Vector3 Scale;
    }

    [SerializeField]
    private List<CutsceneTransform> transforms = new();

    [SerializeField]
    private SkeletonGraphic _targetCutscene;

    [SerializeField]
    private Vector3 _position, _scale;

    public List<CutsceneTransform> Transforms => transforms;
    public SkeletonGraphic TargetCutscene => _targetCutscene;

    private void OnEnable()
    {
        Transform cutsceneTransform = TargetCutscene.transform;
        // Indexes entry 0, so the list must hold at least one pair when the component is enabled,
        // or this throws.
        cutsceneTransform.localPosition = transforms[0].Position;
        cutsceneTransform.localScale = transforms[0].Scale;
        new ChangeCameraFollowingMessage(false).Publish();
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        // Without a target there is nothing to move, so the working copy is left unapplied.
        if (_targetCutscene == null)
            return;

        Transform cutsceneTransform = TargetCutscene.transform;
        cutsceneTransform.localPosition = _position;
        cutsceneTransform.localScale = _scale;
    }

    public void SetStartParams()
    {
        if (_targetCutscene is null)
            _targetCutscene = GetComponentInChildren<SkeletonGraphic>();

        // An empty list is seeded with the skeleton's current local position and scale, so index 0
        // below exists.
        if (transforms.Count == 0)
        {
            ClearTransformList();
            Transform cutsceneTransform = _targetCutscene.transform;
            AddTransformToList(cutsceneTransform.localPosition, cutsceneTransform.localScale);
        }

        _position = transforms[0].Position;
        _scale = transforms[0].Scale;
    }

    public void AddTransformToList(Vector3 position, Vector3 scale)
    {
        CutsceneTransform transform = new()
        {
            Position = position,
            Scale= scale,
        };
        transforms.Add(transform);
    }

    public void RemoveTransform(CutsceneTransform cutsceneTransform)
    {
        transforms.Remove(cutsceneTransform);
    }

    public void OverwriteTransform(int index)
    {
        CutsceneTransform transform = new()
        {
            Position = _position,
            Scale = _scale,
        };
        // Replaces the entry with a new object rather than changing the old one; an index outside
        // the list throws.
        transforms[index] = transform;
    }

    public void SetPointerToTransform(int index)
    {
        _position = transforms[index].Position;
        _scale = transforms[index].Scale;

        // Reuses the validation override to apply the loaded pair to the skeleton at once.
        OnEditorValidate();
    }

    public void ClearTransformList()
    {
        transforms.Clear();
    }
}
