// Stand-in for the Unity engine: Time (advanced by Engine.Step).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        /// <summary>
        /// Real time here moves only by steps, unlike Unity's wall clock.
        /// </summary>
        internal static void Advance(float dt)
        {
            realtimeSinceStartup += dt;
            deltaTime = dt;
            time += dt;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            realtimeSinceStartup = 0f;
            fixedDeltaTime = 0.02f;
        }
    }
}
