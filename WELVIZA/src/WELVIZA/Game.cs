namespace WELVIZA
{
    /// <summary>
    /// Game-wide switches read by the input and the camera.
    /// </summary>
    public static class Game
    {
        public static class Settings
        {
            /// <summary>
            /// A click acts on release, so a press that drags the camera clicks nothing.
            /// </summary>
            public static bool CLICK_ON_MOUSE_UP { get; } = true;

            /// <summary>
            /// On: the camera follows the player. Off: the pointer drags the camera.
            /// </summary>
            public static bool CAMERA_FOLLOW_FOR_PLAYER { get; private set; } = true;

            public static void ChangeCAMERA_FOLLOW_FOR_PLAYER(bool value)
            {
                CAMERA_FOLLOW_FOR_PLAYER = value;
            }
        }
    }
}
