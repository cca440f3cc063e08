/*
 * The base data asset for encyclopedia articles. It holds the age and category used for grouping,
 * a sound, and an optional animated Spine picture with its animation, skin and scale override. It
 * also holds a subtitle, a constant flag and an optional reward prototype.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;


namespace WELVIZA.Encyclopedia
{
    public abstract class EncyclopediaArticleSO : GameAssetPrototype, IRewarder
    {
        /// <summary>
        /// FormerlySerializedAs keeps values that existing assets saved under the old field names.
        /// </summary>
        [FormerlySerializedAs("age")] [SerializeField] private Age _age;
        [FormerlySerializedAs("category")] [SerializeField] private Category _category;
        [FormerlySerializedAs("soundClip")] [SerializeField] private AudioClip _soundClip;
        [FormerlySerializedAs("isAnimatedPicture")] [SerializeField] private bool _isAnimatedPicture;
        [FormerlySerializedAs("SkeletonAsset")] [SerializeField] private Spine.Unity.SkeletonDataAsset _skeletonAsset;
        /// <summary>
        /// The animation and skin pickers take their choices from _skeletonAsset.
        /// </summary>
        [FormerlySerializedAs("AnimationName")] [SerializeField][Spine.Unity.SpineAnimation(dataField: "_skeletonAsset")] private string _animationName;
        [FormerlySerializedAs("SkeletonSkin")] [SerializeField][Spine.Unity.SpineSkin(dataField: "_skeletonAsset")] private string _skeletonSkin;
        /// <summary>
        /// Defaults to Vector3.one, so an unset override means unit scale.
        /// </summary>
        [FormerlySerializedAs("ScaleOverriding")] [SerializeField] private Vector3 _scaleOverriding = Vector3.one;
        [FormerlySerializedAs("subtitle")] [SerializeField] private string _subtitle;
        [FormerlySerializedAs("isConstant")] [SerializeField] private bool _isConstant;

        [SerializeField] private RewardPrototype _rewardPrototype;
        
        public Age Age => _age;
        /// <summary>
        /// Category is the only property here with a setter.
        /// </summary>
        public Category Category
        {
            get => _category;
            set => _category = value;
        }
        
        public AudioClip SoundClip => _soundClip;
        public bool IsAnimatedPicture => _isAnimatedPicture;
        public Spine.Unity.SkeletonDataAsset SkeletonAsset => _skeletonAsset;
        public string AnimationName => _animationName;
        public string SkeletonSkin => _skeletonSkin;
        public string Subtitle => _subtitle;
        public bool IsConstant => _isConstant;
        public Vector3 ScaleOverriding => _scaleOverriding;

        public IEnumerable<IReward> GetReward()
        {
            // Returns an empty sequence instead of null when no reward prototype is assigned or it
            // yields null.
            return _rewardPrototype?.GetReward() ?? Enumerable.Empty<IReward>();
        }
        
        #region Inspector logic

        public void OnIsConstantChange()
        {
            
        }

        #endregion
    }
}
