// Stand-in for the Unity engine's Time: game time, advanced by the frames the host runs (0.02 s each).
namespace UnityEngine
{
    public static class Time
    {
        internal static double _time;
        internal static double _levelTime;

        public static float time { get { return (float)_time; } }

        public static float deltaTime { get { return 0.02f; } }

        public static float fixedDeltaTime { get { return 0.02f; } }

        public static float timeSinceLevelLoad { get { return (float)(_time - _levelTime); } }

        public static int frameCount { get; internal set; }
    }
}
