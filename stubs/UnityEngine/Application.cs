// Stands in for the Unity engine: Application, Debug and RuntimePlatform.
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

		// Loads at the end of the frame: the scene's objects are destroyed and the host's builder for the scene runs.
		public static void LoadLevel(int index) => EngineHost.pendingLevel = index;
		public static int loadedLevel => EngineHost.loadedLevel;
		// Ends the loop on a player; the engine ignores Quit in its editor.
		public static void Quit()
		{
			if (platform != RuntimePlatform.WindowsEditor && platform != RuntimePlatform.OSXEditor && platform != RuntimePlatform.LinuxEditor) EngineHost.QuitRequested = true;
		}
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}

	public static class Debug
	{
		static string Text(object message) => message == null ? "Null" : message.ToString();
		public static void Log(object message) => Console.Out.WriteLine(Text(message));
		public static void LogError(object message) => Console.Out.WriteLine(Text(message));
		public static void LogException(Exception exception) => EngineHost.Report(exception);
	}
}

namespace UnityEngine.SceneManagement
{
	// GameController names this namespace in a using; nothing in it is called.
	public static class SceneManager { }
}
