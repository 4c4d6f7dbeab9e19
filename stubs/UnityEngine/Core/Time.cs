// Stand-in for UnityEngine.Time: a simulated clock advanced one frame at a time by the host.
namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Time, advanced by EngineHost frames.</summary>
    public static class Time
    {
        private static float s_TimeScale = 1f;

        public static float deltaTime { get; private set; } = EngineHost.FrameTime;
        public static float unscaledDeltaTime { get; private set; } = EngineHost.FrameTime;
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime => 0.02f;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>Stand-in only: the scaled time FixedUpdate has been run up to (Unity's fixedTime).</summary>
        internal static float fixedTime;

        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = value < 0f ? 0f : value;
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = EngineHost.FrameTime;
            deltaTime = EngineHost.FrameTime * s_TimeScale;
            time += deltaTime;
            realtimeSinceStartup += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            s_TimeScale = 1f;
            deltaTime = EngineHost.FrameTime;
            unscaledDeltaTime = EngineHost.FrameTime;
            fixedTime = 0f;
            time = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}
