// Stands in for the Unity engine: Application, Debug, RuntimePlatform and SceneManager.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
		public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
		public static bool isPlaying => true;
		public static string version { get; set; } = "1.0";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		public static string persistentDataPath
		{
			get
			{
				var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "PersistentData");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string streamingAssetsPath
		{
			get
			{
				var p = Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH");
				return string.IsNullOrEmpty(p) ? Path.Combine(AppContext.BaseDirectory, "StreamingAssets") : p;
			}
		}
		public static string dataPath => AppContext.BaseDirectory;

		// Loads at the end of the frame: the scene's objects are destroyed and the host's builder for the scene runs.
		public static void LoadLevel(int index) => EngineHost.pendingLevel = index;
		public static int loadedLevel => EngineHost.loadedLevel;
		public static void Quit() => EngineHost.QuitRequested = true;
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}

	public static class Debug
	{
		static string Text(object message) => message == null ? "Null" : message.ToString();
		public static void Log(object message) => Console.Out.WriteLine(Text(message));
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Console.Out.WriteLine(Text(message));
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Console.Out.WriteLine(Text(message));
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogException(Exception exception) => EngineHost.Report(exception);
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
		public string name => buildIndex.ToString();
	}

	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) => Application.LoadLevel(sceneBuildIndex);
		public static Scene GetActiveScene() => new Scene { buildIndex = Application.loadedLevel };
	}
}
