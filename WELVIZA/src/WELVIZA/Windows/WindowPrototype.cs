using UnityEngine;
using WELVIZA.Architecture;

namespace WELVIZA.Windows
{
    /// <summary>
    /// Names a window: the WindowManager opens one instance of its prefab at a time.
    /// </summary>
    [CreateAssetMenu(fileName = "WindowPrototype", menuName = "Windows/Window Prototype")]
    public class WindowPrototype : BaseScriptableObject
    {
        [SerializeField] private BaseWindow _prefab;

        public BaseWindow Prefab => _prefab;
    }
}
