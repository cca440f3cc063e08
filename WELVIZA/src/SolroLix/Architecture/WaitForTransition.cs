using Fungus;
using UnityEngine;

namespace SolroLix.Architecture
{
    /// <summary>
    /// Cutscene step that waits for the scene swap behind a CutsceneTransition.
    /// </summary>
    [CommandInfo("Scene", "Wait For Transition", "Waits until the scene behind the transition is loaded")]
    [AddComponentMenu("")]
    public class WaitForTransition : Command
    {
        [SerializeField] private CutsceneTransition _transition;

        public WaitForTransition Initialize(CutsceneTransition transition)
        {
            _transition = transition;
            return this;
        }

        public override void OnEnter()
        {
            _transition.Wait(Continue);
        }
    }
}
