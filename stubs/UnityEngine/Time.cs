// Stand-in for Unity's Time (UnityEngine): simulated time advanced by EngineHost.Frame (1/60 s a frame).
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameStep = 1f / 60f;
        internal static double m_Time, m_UnscaledTime, m_FixedTime;
        internal static float m_DeltaTime, m_UnscaledDelta;
        internal static int m_FrameCount;
        internal static bool inFixedStep;
        static float m_TimeScale = 1f;
        /// <summary>
        /// fixedDeltaTime starts at 1/60 s here, where Unity's default fixed step is 0.02 s.
        /// </summary>
        static float m_FixedDelta = FrameStep;

        public static float time { get { return (float)(inFixedStep ? m_FixedTime : m_Time); } }
        public static float deltaTime { get { return inFixedStep ? m_FixedDelta : m_DeltaTime; } }
        public static float unscaledTime { get { return (float)m_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return m_UnscaledDelta; } }
        public static int frameCount { get { return m_FrameCount; } }

        public static float fixedDeltaTime { get { return m_FixedDelta; } set { m_FixedDelta = value; } }

        public static float timeScale
        {
            get { return m_TimeScale; }
            set { m_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            m_Time = m_UnscaledTime = m_FixedTime = 0;
            m_DeltaTime = m_UnscaledDelta = 0f;
            m_FrameCount = 0; inFixedStep = false; m_TimeScale = 1f; m_FixedDelta = FrameStep;
        }
    }
}
