using System;
using System.IO;
using UnityEngine;

// The console host: `dotnet run --project host [-- --prefs FILE]`, then typed commands, one a line, until `quit`
// or the end of input.
public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = Path.GetFullPath("game.prefs.json");
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--prefs") prefs = Path.GetFullPath(args[i + 1]);
		Console.WriteLine("prefs: " + prefs);
		Engine.Echo = true;
		GameHost host = new GameHost(prefs);
		host.Start();
		Console.WriteLine(host.Show());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			string output = host.Run(line);
			if (output.Length > 0) Console.WriteLine(output);
		}
		return 0;
	}
}
