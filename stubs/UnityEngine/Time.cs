// Stand-in for the Unity engine (UnityEngine.dll): Time, the clock of the player loop: every frame lasts
// EngineLoop.FrameStep seconds (scaled by timeScale); FixedUpdate runs at the engine's default step.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time, s_DeltaTime, s_Realtime, s_FixedTime, s_LevelLoadTime, s_TimeScale = 1f;
		internal static bool s_InFixedUpdate;

		public static float deltaTime { get { return s_InFixedUpdate ? fixedDeltaTime : s_DeltaTime; } }
		public static float smoothDeltaTime { get { return s_DeltaTime; } }
		public static float time { get { return s_InFixedUpdate ? s_FixedTime : s_Time; } }
		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
		// The loop's own clock: the frames' unscaled time.
		public static float realtimeSinceStartup { get { return s_Realtime; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float maximumDeltaTime { get { return 1f / 3f; } }
		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Reset()
		{
			s_Time = s_DeltaTime = s_Realtime = s_FixedTime = s_LevelLoadTime = 0f;
			s_TimeScale = 1f;
			s_InFixedUpdate = false;
		}
	}
}
