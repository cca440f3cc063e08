// Stand-in for Unity's engine (UnityEngine.SceneManagement): a loaded scene.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) => this.data = data;
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && !data.unloaded;
        public bool IsValid() => data != null;
        public int rootCount => data?.roots.Count ?? 0;
        /// <summary>
        /// In this stub an invalid scene gives an empty array, unlike Unity, which throws.
        /// </summary>
        public GameObject[] GetRootGameObjects() => data?.roots.ToArray() ?? new GameObject[0];
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }
}
