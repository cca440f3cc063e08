/*
 * Drives a Spine IK constraint's target bone toward a world position that other code writes into
 * _targetPosition, easing both the position and a Y rotation each frame. ResetPosition sends both
 * back to the default transform and an angle of 0.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Serialization;

namespace WELVIZA.Minigames.EggCatching
{
    public class SpineTargetController : MonoBehaviour
    {
        [FormerlySerializedAs("skeletonAnimation")] [SerializeField] private SkeletonAnimation _skeletonAnimation;
        [FormerlySerializedAs("ikConstraintName")] [SerializeField, SpineIkConstraint(dataField: "_skeletonAnimation")] private string _ikConstraintName;
        [FormerlySerializedAs("defaultPosition")] [SerializeField] private Transform _defaultPosition;
        [FormerlySerializedAs("targetPosition")] [HideInInspector] public Vector3 _targetPosition;
        [FormerlySerializedAs("targetAngle")] [HideInInspector] public float _targetAngle;
        
        private Vector3 _position;
        private Spine.Bone _bone;

        private void OnValidate()
        {
            if (_skeletonAnimation == null) _skeletonAnimation = GetComponent<SkeletonAnimation>();
        }

        private void Start()
        {
            // The named IK constraint must exist in the skeleton; its target bone is then moved
            // every frame.
            _bone = _skeletonAnimation.Skeleton.FindIkConstraint(_ikConstraintName).Target;

            _position = _defaultPosition.position;
            _targetPosition = _position;
        }

        private void Update()
        {
            // A lerp factor of deltaTime times 10 closes about a sixth of the remaining gap per
            // frame at 60 fps.
            _position = Vector3.Lerp(_position, _targetPosition, Time.deltaTime * 10f);
            
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, _targetAngle, 0f), Time.deltaTime * 10f);

            var point = _skeletonAnimation.transform.InverseTransformPoint(_position);
            // Scaling by the skeleton's ScaleX and ScaleY, which can be negative when flipped,
            // maps the point into the skeleton's own space before it is set on the bone.
            point.x *= _skeletonAnimation.Skeleton.ScaleX;
            point.y *= _skeletonAnimation.Skeleton.ScaleY;
            _bone.SetLocalPosition(point);
        }
        
        public void ResetPosition()
        {
            _targetPosition = _defaultPosition.position;
            _targetAngle = 0;
        }
    }
}
