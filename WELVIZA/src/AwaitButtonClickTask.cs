/*
 * Quest task completed by a click on a scene button, which is found by name through
 * GameObject.Find. When the model marks it as a tutorial step, an arrow prefab is spawned under
 * the button using the model's position and rotation offsets. The arrow is removed on completion
 * or deactivation.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture.Addressables;
using WELVIZA.QuestSystem;

public class AwaitButtonClickTask : Task<AwaitButtonClickTaskPrototype>
{
    private Button _button;
    /// <summary> Tutorial arrow. </summary>
    private GameObject _tutorialArrow;

    protected virtual void OnDestroy()
    {
        Deactivate();
    }

    private void RemoveArrow()
    {
        if (_tutorialArrow is not null)
        {
            // The arrow is destroyed after a 0.1 second delay.
            Destroy(_tutorialArrow.gameObject, 0.1f);
        }
    }

    public override void Activate()
    {
        base.Activate();

        // The named object must exist in the scene and carry a Button when Activate runs.
        _button = FindTargetObject(AssetModel.GetTargetGameObjectName())?.GetComponent<Button>();
        
        _button.onClick.AddListener(Complete);

        if (!AssetModel.Tutorial) { return; }

        // The arrow is parented to the button, so the offsets below are local to it.
        _tutorialArrow = Instantiate(AssetModel.TutorialArrow, _button.transform);
        _tutorialArrow.transform.localPosition = AssetModel.GetTutorialArrowPositionOffset();
        _tutorialArrow.transform.Rotate(AssetModel.GetTutorialArrowRotationOffset());
    }

    private GameObject FindTargetObject(string name)
    {
        return GameObject.Find(name);
    }

    public override void Deactivate()
    {
        RemoveArrow();
        _button?.onClick.RemoveListener(Complete);
        base.Deactivate();
    }

    protected override void Complete()
    {
        RemoveArrow();
        base.Complete();
    }
}
