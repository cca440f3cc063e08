/*
 * Shows one of three child objects for a checkpoint's state, and plays a success or failure sound
 * on Completed or Failed.
 */
using UnityEngine;

namespace WELVIZA.Minigames.Basketball
{
    public class ResultCheckPointBB : MonoBehaviour
    {
        [SerializeField] private GameObject _disabled;
        [SerializeField] private GameObject _completed;
        [SerializeField] private GameObject _failed;

        public enum State
        {
            Disabled,
            Completed,
            Failed
        }

        private void Awake()
        {
            // Starts in Disabled, which plays no sound.
            StateChange(State.Disabled);
        }

        public void StateChange(State state)
        {
            // All three are switched off first, so at most one is active afterwards, and a value
            // outside the three leaves all of them off.
            _disabled.SetActive(false);
            _completed.SetActive(false);
            _failed.SetActive(false);

            switch (state)
            {
                case State.Disabled:
                    _disabled.SetActive(true);
                    break;
                case State.Completed:
                    _completed.SetActive(true);
                    SoundManagerBB.Instance.PlaySuccessfulAttemptSound();
                    break;
                case State.Failed:
                    _failed.SetActive(true);
                    SoundManagerBB.Instance.PlayUnsuccessfulAttemptSound();
                    break;
            }
        }
    }
}
