using UnityEngine;

namespace WELVIZA.Minigames.EggCatching
{
    /// <summary>
    /// An aim slot that can be marked as selected; Slots clears the marks.
    /// </summary>
    public class ColliderAim : MonoBehaviour
    {
        [HideInInspector] public bool _selected;
    }
}
