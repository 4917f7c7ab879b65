// Stand-in for the Unity engine: Time, the clocks of the frame loop that Engine.Step advances.
namespace UnityEngine
{
    public static class Time
    {
        private static float frameDeltaTime;
        internal static bool inFixedStep;

        // Game time: scaled by timeScale.
        public static float time { get; private set; }

        // Inside FixedUpdate this is the fixed step, as in the engine.
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDeltaTime;

        public static float fixedDeltaTime { get; internal set; } = 0.02f;

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        // The stand-in runs on stepped time, so the "real" clock is the sum of the unscaled steps.
        public static float realtimeSinceStartup => unscaledTime;

        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            unscaledTime += step;
            frameDeltaTime = step * timeScale;
            time += frameDeltaTime;
        }

        internal static void Reset()
        {
            time = unscaledTime = unscaledDeltaTime = frameDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }
}
