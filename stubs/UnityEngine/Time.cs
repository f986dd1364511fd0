// Stand-in for the Unity engine: time, advanced by the player loop a fixed step each frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; private set; }
        public static float unscaledDeltaTime { get { return PlayerLoop.FrameTime; } }

        internal static void Advance()
        {
            realtimeSinceStartup += PlayerLoop.FrameTime;
            deltaTime = PlayerLoop.FrameTime * timeScale;
            time += deltaTime;
        }
    }
}
