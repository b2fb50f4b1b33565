using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The start as a player meets it: the example's scenes, a save folder of the test's own, and input lines.
/// </summary>
static class Play
{
	public static string Saves;

	/// <summary>A new, empty save folder for the next start.</summary>
	public static void NewSaves()
	{
		Saves = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Saves);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Saves);
	}

	/// <summary>Starts the program at scene 0, keeping the current save folder (a new one if none).</summary>
	public static void Start(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		if (Saves == null) NewSaves();
		Application.platform = platform;
		EngineHost.RethrowExceptions = true;
		Scenes.Register();
		EngineHost.Start(0);
	}

	/// <summary>A new save folder, then the splash and the main menu, ready for clicks.</summary>
	public static void ToMenu(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		NewSaves();
		Start(platform);
		Input("frames 70");
	}

	/// <summary>From the main menu through the tutorial into the first level, with control given.</summary>
	public static void StartRun()
	{
		Input("click StartGameButton\nframes 5\nclick TutorialPanel\nframes 150");
	}

	public static void Input(string lines)
	{
		Assert.Equal(0, Script.Run(lines));
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	public static PlayerController Player => GameObject.FindWithTag("Player").GetComponent<PlayerController>();
}
