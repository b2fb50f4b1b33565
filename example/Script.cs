using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The input interpreter: one command a line, "#" comments and blank lines ignored.
/// frames N | press KEY | release KEY | tap KEY | axis NAME VALUE | mouse X Y | type TEXT |
/// click NAME | slider NAME VALUE | hover NAME | unhover NAME | platform NAME | seed N | quit
/// </summary>
public static class Script
{
	/// <summary>Runs every line of input; 0 when done or quit, 2 at the first bad line (message on stderr).</summary>
	public static int Run(TextReader input)
	{
		string line;
		int number = 0;
		while ((line = input.ReadLine()) != null && !EngineHost.QuitRequested)
		{
			number++;
			string error = Execute(line, out bool quit);
			if (error != null)
			{
				Console.Error.WriteLine("line " + number + ": " + error + ": " + line.Trim());
				return 2;
			}
			if (quit) break;
		}
		return 0;
	}

	public static int Run(string text)
	{
		return Run(new StringReader(text));
	}

	/// <summary>Executes one line; returns an error message, or null when the line was good.</summary>
	public static string Execute(string line, out bool quit)
	{
		quit = false;
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return null;
		int space = line.IndexOf(' ');
		string cmd = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		string[] a = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// The engine runs pending Starts before the frame's UI events.
		if (cmd == "click" || cmd == "slider" || cmd == "hover" || cmd == "unhover") EngineHost.StartPending();
		switch (cmd)
		{
			case "frames":
				if (a.Length != 1 || !int.TryParse(a[0], out int n) || n < 0) return "bad frame count";
				EngineHost.RunFrames(n);
				return null;
			case "press":
			case "release":
			case "tap":
				if (a.Length != 1 || !Enum.TryParse(a[0], true, out KeyCode key) || int.TryParse(a[0], out _)) return "unknown key";
				if (cmd == "tap")
				{
					Input.SetKey(key, true);
					EngineHost.RunFrame();
					Input.SetKey(key, false);
					EngineHost.RunFrame();
				}
				else Input.SetKey(key, cmd == "press");
				return null;
			case "axis":
				if (a.Length != 2 || !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float v)) return "usage: axis NAME VALUE";
				Input.SetAxis(a[0], v);
				return null;
			case "mouse":
				if (a.Length != 2 || !float.TryParse(a[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
					|| !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) return "usage: mouse X Y";
				Input.mousePosition = new Vector3(x, y, 0f);
				return null;
			case "type":
				Input.SetInputString(rest);
				return null;
			case "click":
			{
				GameObject go = GameObject.Find(rest);
				Button button = go ? go.GetComponent<Button>() : null;
				if (!button || !button.IsInteractable()) return "no active button named " + rest;
				Deliver(() => button.onClick.Invoke());
				return null;
			}
			case "slider":
			{
				GameObject go = a.Length == 2 ? GameObject.Find(a[0]) : null;
				Slider slider = go ? go.GetComponent<Slider>() : null;
				if (!slider || !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) return "usage: slider NAME VALUE (an active slider)";
				Deliver(() => slider.value = value);
				return null;
			}
			case "hover":
			case "unhover":
			{
				GameObject go = GameObject.Find(rest);
				if (!go) return "no active object named " + rest;
				var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
				foreach (Component c in go.GetComponents<Component>())
				{
					if (cmd == "hover" && c is IPointerEnterHandler enter) Deliver(() => enter.OnPointerEnter(data));
					if (cmd == "unhover" && c is IPointerExitHandler exit) Deliver(() => exit.OnPointerExit(data));
				}
				return null;
			}
			case "platform":
				if (a.Length != 1 || !Enum.TryParse(a[0], true, out RuntimePlatform p) || int.TryParse(a[0], out _)) return "unknown platform";
				Application.platform = p;
				return null;
			case "seed":
				if (a.Length != 1 || !int.TryParse(a[0], out int seed)) return "usage: seed N";
				UnityEngine.Random.InitState(seed);
				return null;
			case "quit":
				quit = true;
				return null;
			default:
				return "unknown command";
		}
	}

	/// <summary>As the event system does: a handler's exception is logged and the game goes on.</summary>
	static void Deliver(Action handler)
	{
		try { handler(); }
		catch (Exception e) { Debug.LogException(e); }
	}
}
