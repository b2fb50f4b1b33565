// Stands in for the Unity engine: game time, driven by EngineHost.RunFrame.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, fixedTimeD, unscaledD;
		static float delta, scale = 1f;
		static bool inFixed;
		internal static double Now => inFixed ? fixedTimeD : timeD;

		public static float time => (float)(inFixed ? fixedTimeD : timeD);
		public static float deltaTime => inFixed ? fixedDeltaTime : delta;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get => scale; set => scale = value < 0f ? 0f : value; }
		/// <summary>
		/// Unlike Unity, where this reads the real clock, here it is the sum of the frame times
		/// passed to BeginFrame, so it is simulated time.
		/// </summary>
		public static float realtimeSinceStartup => (float)unscaledD;
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			timeD = fixedTimeD = unscaledD = 0; delta = 0f; scale = 1f; inFixed = false;
			fixedDeltaTime = 0.02f; frameCount = 0;
		}

		internal static void BeginFrame(float frameTime)
		{
			frameCount++;
			unscaledD += frameTime;
			delta = frameTime * scale; timeD += (double)frameTime * scale;
		}

		internal static bool BeginFixedStep()
		{
			if (fixedDeltaTime <= 0f || fixedTimeD + fixedDeltaTime > timeD + 1e-7) return false;
			fixedTimeD += fixedDeltaTime;
			inFixed = true;
			return true;
		}

		internal static void EndFixedStep() { inFixed = false; }
	}
}
