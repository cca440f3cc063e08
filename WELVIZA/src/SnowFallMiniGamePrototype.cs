/*
 * Egg catching variant adding a background sprite, front and back pawn sprites, a gravity scale
 * for falling targets (default 0.2) and optional rotation at a set speed.
 */
using UnityEngine;
using WELVIZA.Helper;
using WELVIZA.Minigames;


public class SnowFallMiniGamePrototype : EggCatchingMiniGamePrototype
{
    private const float DEFAULT_TARGETS_GRAVITY = 0.2f;

    [SerializeField]
    private Sprite _backgroundView;

    [SerializeField]
    private Sprite _pawnViewFront;

    [SerializeField]
    private Sprite _pawnViewBack;

    /// <summary>
    /// The constant only seeds new assets; saved assets keep whatever value was serialized.
    /// </summary>
    [SerializeField]
    private float _targetsGravityScale = DEFAULT_TARGETS_GRAVITY;

    [SerializeField]
    private bool _isObjectsRotatable = true;

    [SerializeField]
    private float _rotationSpeed = 1.0f;

    public Sprite BackgroundView => _backgroundView;
    public Sprite PawnViewFront => _pawnViewFront;
    public Sprite PawnViewBack => _pawnViewBack;
    public float TargetsGravity => _targetsGravityScale;
    public bool IsObjectsRotatable => _isObjectsRotatable;
    public float RotationSpeed => _rotationSpeed;

}
