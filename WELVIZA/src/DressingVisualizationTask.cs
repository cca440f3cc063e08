/*
 * Quest task that spawns a dressing visualization prefab on activation and completes when that
 * instance raises its IsComplete event. The instance is destroyed on deactivation.
 */
using UnityEngine;
using WELVIZA.QuestSystem;
using SolroLix.Extensions;

public class DressingVisualizationTask : Task<DressingVisualizationTaskPrototype>
{
    private DressingVisualization _instance;
    private DressingVisualizationTaskPrototype _instancePrototype;

    public override void Initialize(DressingVisualizationTaskPrototype prototype, IQuestMemento memento)
    {
        base.Initialize(prototype, memento);

        // An empty prefab reference completes the task immediately and leaves _instancePrototype
        // unset.
        if (prototype.DressingVisualizationPrefab.IsNullOrDefault())
        {
            Debug.LogError("prototype is empty");
            Complete();
            return;
        }

        _instancePrototype = prototype;
    }

    public override void Activate()
    {
        base.Activate();
        _instance = UnityEngine.Object.Instantiate(_instancePrototype.DressingVisualizationPrefab);
        _instance.IsComplete += Complete;
    }

    public override void Deactivate()
    {
        base.Deactivate();

        if (!_instance.IsNullOrDefault())
        {
            Destroy(_instance.gameObject);
        }
    }

    protected override void Complete()
    {
        if (!_instance.IsNullOrDefault())
        {
            // The handler is unhooked so the instance cannot call Complete again.
            _instance.IsComplete -= Complete;
        }

        base.Complete();
    }
}
