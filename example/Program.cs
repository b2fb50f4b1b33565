using System.IO;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, loads scene 0 and feeds the input script (a file named as the
/// first argument, or standard input). Debug.Log lines go to standard output.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Register();
		EngineHost.Start(0);
		using (TextReader input = args.Length > 0 ? File.OpenText(args[0]) : System.Console.In)
			return Script.Run(input);
	}
}
