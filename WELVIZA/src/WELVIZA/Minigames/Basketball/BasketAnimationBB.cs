using UnityEngine;

namespace WELVIZA.Minigames.Basketball
{
    /// <summary>
    /// Plays the hoop's reaction to a scored or missed ball.
    /// </summary>
    public class BasketAnimationBB : MonoBehaviour
    {
        private static readonly int Hit = Animator.StringToHash("Hit");
        private static readonly int Miss = Animator.StringToHash("Miss");

        [SerializeField] private Animator _animator;

        public void PlayHitAnimation() => _animator.SetTrigger(Hit);
        public void PlayMissAnimation() => _animator.SetTrigger(Miss);
    }
}
