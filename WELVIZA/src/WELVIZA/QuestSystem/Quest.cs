/*
 * Runs one quest's tasks as the lowest level of the generic quest element chain. Each task
 * prototype is turned into a component on its own child GameObject, chosen by a type table.
 * Completing the quest grants its prototype's rewards and then runs the shared completion step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Currencies;
using WELVIZA.QuestSystem;

namespace WELVIZA.QuestSystem
{
    public class Quest : QuestElementController<QuestPrototype, ITask, TaskPrototype>, IRewardGranter
    {
        /// <summary>
        /// Keyed by exact runtime type, so a prototype subclass needs its own entry. Several
        /// prototype types share one component, such as AwaitActionTask for five of them.
        /// </summary>
        public static Dictionary<Type, Type> ComponentsByPrototypes =
            new Dictionary<Type, Type>
            {
                { typeof(DialogTaskPrototype), typeof(DialogTask) },
                { typeof(KillPestTaskPrototype), typeof(KillPestTask) },
                { typeof(CollectTaskPrototype), typeof(CollectTask) },
                { typeof(TakeAssetTaskPrototype), typeof(CollectTask) },
                { typeof(InteractTaskPrototype), typeof(InteractTask) },
                { typeof(TaskMiniGamePrototype), typeof(TaskMiniGame) },
                { typeof(TaskNewLocationPrototype), typeof(TaskNewLocation) },
                { typeof(AwaitTaskPrototype), typeof(AwaitTask) },
                { typeof(AwaitButtonClickTaskPrototype), typeof(AwaitButtonClickTask) },
                { typeof(AwaitActionTaskPrototype), typeof(AwaitActionTask) },
                { typeof(AwaitCameraMoveActionTaskPrototype), typeof(AwaitActionTask) },
                { typeof(MultitaskTaskPrototype), typeof(AwaitActionTask) },
                { typeof(HiddenObjectsTaskPrototype), typeof(HiddenObjectsTask) },
                { typeof(AwaitCutsceneTaskPrototype), typeof(AwaitActionTask) },
                { typeof(ShowFinalWindowTaskPrototype), typeof(AwaitActionTask) },
                { typeof(DressingVisualizationTaskPrototype), typeof(DressingVisualizationTask) },
            };

        protected override ITask CreateAndInitialize(TaskPrototype task)
        {
            // An unmapped prototype logs an error and yields null, and no GameObject is created.
            if (!ComponentsByPrototypes.ContainsKey(task.GetType()))
            {
                Debug.LogError("Didnt set up TaskComponent for this TaskPrototype");
                return null;
            }

            var go = CreateGameObjectInstance(task);
            var type = ComponentsByPrototypes[task.GetType()];
            // Every mapped component type must implement ITask, or this cast fails.
            var comp = (ITask) go.AddComponent(type);
            // All tasks get the quest's shared memento.
            comp.Initialize(task,_memento);
            return comp;
        }

        protected override void Complete()
        {
            ((IRewardGranter)this).GrantReward();
            base.Complete();
        }

        protected override Transform GetParentTransform()
        {
            return transform;
        }

        /// <summary>
        /// A missing prototype gives an empty reward list instead of null.
        /// </summary>
        public IEnumerable<IReward> GetReward()
        {
            return GetPrototype()?.GetReward() ?? Enumerable.Empty<IReward>();
        }
    }
}
