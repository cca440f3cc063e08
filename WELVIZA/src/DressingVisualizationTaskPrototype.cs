using UnityEngine;

/// <summary>
/// Task prototype naming the dressing scene to play.
/// </summary>
public class DressingVisualizationTaskPrototype : TaskPrototype
{
    [SerializeField] private DressingVisualization _dressingVisualizationPrefab;

    public DressingVisualization DressingVisualizationPrefab => _dressingVisualizationPrefab;
}
