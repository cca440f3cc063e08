// Stand-in for Unity's engine (UnityEngine.U2D): sprite atlases asked for at run time.
using System;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public int spriteCount => 0;
        public Sprite GetSprite(string name) => null;
    }

    public static class SpriteAtlasManager
    {
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
        public static event Action<SpriteAtlas> atlasRegistered;
    }
}
