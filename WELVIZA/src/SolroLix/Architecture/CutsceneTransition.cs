using System;

namespace SolroLix.Architecture
{
    /// <summary>
    /// Transition played by a Fungus cutscene holding two WaitForTransition commands: the first
    /// marks the screen covered and waits for the new scene, the second ends the transition.
    /// </summary>
    public class CutsceneTransition : BaseTransition
    {
        private Action _onLoaded;

        private void Awake()
        {
            IsCovered = false;
        }

        public void Wait(Action onContinue)
        {
            if (IsCovered)
            {
                Destroy(gameObject);
                return;
            }

            IsCovered = true;
            _onLoaded = onContinue;
        }

        public override void OnSceneLoaded()
        {
            _onLoaded?.Invoke();
            _onLoaded = null;
        }
    }
}
