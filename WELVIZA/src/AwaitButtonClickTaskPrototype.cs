using UnityEngine;

/// <summary>
/// Task prototype naming the scene button to click and where the tutorial arrow sits on it.
/// </summary>
public class AwaitButtonClickTaskPrototype : TaskPrototype
{
    [SerializeField] private string _targetGameObjectName;
    [SerializeField] private Vector3 _tutorialArrowPositionOffset;
    [SerializeField] private Vector3 _tutorialArrowRotationOffset;

    public string GetTargetGameObjectName() => _targetGameObjectName;
    public Vector3 GetTutorialArrowPositionOffset() => _tutorialArrowPositionOffset;
    public Vector3 GetTutorialArrowRotationOffset() => _tutorialArrowRotationOffset;
}
