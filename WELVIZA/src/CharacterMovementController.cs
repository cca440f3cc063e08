/*
 * Declares an empty movement controller component with no fields or behaviour.
 */
using UnityEngine;
using WELVIZA.Extensions;
using WELVIZA.Messages;
using Random = UnityEngine.Random;

public class CharacterMovementController : MonoBehaviour
{
}
