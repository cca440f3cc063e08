// Stand-in for Spine's Unity runtime (Spine.Unity): the data asset, SkeletonAnimation and SkeletonGraphic (which build their
// skeleton and AnimationState on first use and move the state on each frame by delta time times timeScale), and the
// inspector attributes.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public interface IHasSkeletonDataAsset
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        private SkeletonData _data;
        private AnimationStateData _stateData;

        /// <summary>The data the host fills (animations, skins, IK constraints); made empty on first use.</summary>
        public SkeletonData GetSkeletonData(bool quiet) => _data ??= new SkeletonData();

        public AnimationStateData GetAnimationStateData() => _stateData ??= new AnimationStateData(GetSkeletonData(true));

        internal Skeleton Build(string skin)
        {
            var s = new Skeleton(GetSkeletonData(false));
            if (!string.IsNullOrEmpty(skin) && skin != "default") s.SetSkin(skin);
            return s;
        }
    }

    public class SkeletonRenderer : MonoBehaviour, IHasSkeletonDataAsset
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        protected Skeleton skeleton;
        [NonSerialized] public bool valid;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public virtual void Initialize(bool overwrite, bool quiet = false)
        {
            if (valid && !overwrite) return;
            valid = false;
            skeleton = null;
            if (!skeletonDataAsset) return;
            skeleton = skeletonDataAsset.Build(initialSkinName);
            valid = true;
        }

        protected virtual void Awake() => Initialize(false);
    }

    public class SkeletonAnimation : SkeletonRenderer, IAnimationStateComponent
    {
        [SerializeField] protected string _animationName;
        public bool loop;
        public float timeScale = 1;
        protected AnimationState state;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        /// <summary>The animation on track 0; setting a new name starts it with the current loop setting.</summary>
        public string AnimationName
        {
            get => valid ? state.GetCurrent(0)?.Animation.Name : _animationName;
            set
            {
                Initialize(false);
                if (!valid)
                {
                    _animationName = value;
                    return;
                }
                if (_animationName == value && state.GetCurrent(0)?.Loop == loop) return;
                _animationName = value;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else if (skeleton.Data.FindAnimation(value) is Animation a) state.SetAnimation(0, a, loop);
            }
        }

        public override void Initialize(bool overwrite, bool quiet = false)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite, quiet);
            state = null;
            if (!valid) return;
            state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(_animationName) && skeleton.Data.FindAnimation(_animationName) is Animation a) state.SetAnimation(0, a, loop);
        }

        private void Update()
        {
            // This only moves the state on. Spine's SkeletonAnimation also applies the state to
            // the skeleton and updates its world transforms, which this stub never does.
            if (valid) state.Update(Time.deltaTime * timeScale);
        }
    }

    public class SkeletonGraphic : MaskableGraphic, IAnimationStateComponent, IHasSkeletonDataAsset
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1;
        public bool unscaledTime;
        private Skeleton _skeleton;
        private AnimationState _state;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        private bool IsValid => _skeleton != null;

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return _skeleton;
            }
        }

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return _state;
            }
        }

        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite) return;
            Clear();
            if (!skeletonDataAsset) return;
            _skeleton = skeletonDataAsset.Build(initialSkinName);
            _state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(startingAnimation) && _skeleton.Data.FindAnimation(startingAnimation) is Animation a) _state.SetAnimation(0, a, startingLoop);
        }

        public void Clear()
        {
            _skeleton = null;
            _state = null;
        }

        protected virtual void Awake() => Initialize(false);

        private void Update()
        {
            // This only moves the state on, as in SkeletonAnimation here. Spine's SkeletonGraphic
            // also applies the state to the skeleton and updates its mesh.
            _state?.Update((unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale);
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public abstract class SpineAttributeBase : PropertyAttribute
    {
        public string dataField, startsWith;

        protected SpineAttributeBase(string startsWith, string dataField)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
        }
    }

    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string startsWith = "", string dataField = "") : base(startsWith, dataField) { }
    }

    public class SpineSkin : SpineAttributeBase
    {
        public SpineSkin(string startsWith = "", string dataField = "") : base(startsWith, dataField) { }
    }

    public class SpineIkConstraint : SpineAttributeBase
    {
        public SpineIkConstraint(string startsWith = "", string dataField = "") : base(startsWith, dataField) { }
    }
}
