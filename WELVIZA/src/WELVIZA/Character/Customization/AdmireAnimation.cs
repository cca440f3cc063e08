using Spine.Unity;
using UnityEngine;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA.Character.Customization
{
    /// <summary>
    /// Plays a short admire animation whenever the appearance view changes clothing.
    /// </summary>
    [RequireComponent(typeof(ChangeAppearanceView))]
    public class AdmireAnimation : BaseMonoBehaviour
    {
        private const string IDLE_ANIMATION = "idle";
        private const string ADMIRE_ANIMATION = "clothes";

        [SerializeField] private ChangeAppearanceView _changeAppearanceView;
        [SerializeField] private SkeletonAnimation _skeletonAnimation;

        /// <summary>
        /// Set on enable and in OnEditorValidate; while false, clothing changes play no animation.
        /// </summary>
        private bool _isSkeletonAssigned;

        private void OnEnable()
        {
            _isSkeletonAssigned = !_skeletonAnimation.IsNullOrDefault();
            _changeAppearanceView.OnClothChanged += PlayAdmireAnimation;
        }

        private void OnDisable()
        {
            _changeAppearanceView.OnClothChanged -= PlayAdmireAnimation;
        }

        private void PlayAdmireAnimation()
        {
            if (!_isSkeletonAssigned) return;
            
            // Clearing all tracks first makes the admire clip start at once instead of queueing
            // behind a running one.
            _skeletonAnimation.AnimationState.ClearTracks();
            _skeletonAnimation.AnimationState.SetAnimation(0, ADMIRE_ANIMATION, false);
            // Idle is queued on the same track after the admire clip ends and loops, so the
            // character returns to idle after admiring.
            _skeletonAnimation.AnimationState.AddAnimation(0, IDLE_ANIMATION, true, 0f);
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            _changeAppearanceView = GetComponent<ChangeAppearanceView>();

            if (_skeletonAnimation.IsNullOrDefault()) 
            {
                Debug.LogError("skeleton not assigned");
                return;
            }
            _isSkeletonAssigned = true;
        }
    }
}
