using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

	/// <summary>
	/// Walks the player by the arrow axes along the free tiles (no solid collider on the tile's centre) to the point,
	/// until it gets there, is stopped by what stands there, is gone or done says so.
	/// </summary>
	public static void WalkTo(Vector3 to, Func<bool> done = null)
	{
		Bounds[] solids = Solids();
		Func<(int x, int y), bool> free = t => Free(new Vector3(t.x, t.y), solids);
		(int x, int y) start = Tile(Player.transform.position), goal = Tile(to);
		var from = new Dictionary<(int x, int y), (int x, int y)> { [start] = start };
		var queue = new Queue<(int x, int y)>(new[] { start });
		while (queue.Count > 0 && !from.ContainsKey(goal))
		{
			var t = queue.Dequeue();
			foreach (var n in new[] { (t.x, t.y + 1), (t.x, t.y - 1), (t.x - 1, t.y), (t.x + 1, t.y) })
				if (!from.ContainsKey(n) && (n == goal || free(n))) { from[n] = t; queue.Enqueue(n); }
		}
		var path = new List<Vector3> { to };
		for (var t = goal; from.ContainsKey(t) && t != start; t = from[t]) path.Insert(0, new Vector3(t.x, t.y));
		foreach (Vector3 point in path)
		{
			for (int i = 0; i < 300 && GameObject.FindWithTag("Player") && !(done?.Invoke() ?? false); i++)
			{
				Vector3 at = Player.transform.position, d = point - at;
				if (Mathf.Abs(d.x) <= 0.1f && Mathf.Abs(d.y) <= 0.1f) break;
				Input("axis Horizontal " + (Mathf.Abs(d.x) > 0.1f ? Mathf.Sign(d.x) : 0) + "\naxis Vertical " + (Mathf.Abs(d.y) > 0.1f ? Mathf.Sign(d.y) : 0) + "\nframes 1");
				if (i > 0 && GameObject.FindWithTag("Player") && Player.transform.position == at) break;
			}
		}
		Input("axis Horizontal 0\naxis Vertical 0\nframes 2");
	}

	/// <summary>The bounds of the solid colliders without a body: pillars, chests, the room's walls.</summary>
	public static Bounds[] Solids() => UnityEngine.Object.FindObjectsOfType<Collider2D>().Where(c => !c.isTrigger && c.enabled && c.attachedRigidbody == null).Select(c => c.bounds).ToArray();

	/// <summary>Whether the tile centred on the point is in the room and no solid stands on it.</summary>
	public static bool Free(Vector3 t, Bounds[] solids) =>
		Math.Abs(t.x) <= 9 && Math.Abs(t.y) <= 9 && !solids.Any(b => t.x > b.min.x && t.x < b.max.x && t.y > b.min.y && t.y < b.max.y);

	static (int x, int y) Tile(Vector3 p) => ((int)Math.Round(p.x), (int)Math.Round(p.y));

	public static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	public static PlayerController Player => GameObject.FindWithTag("Player").GetComponent<PlayerController>();
}
