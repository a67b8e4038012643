// The start: runs the game's scripts with the host in Unity's place, driven by an input script
// (a file named on the command line, or standard input). `--seed N` seeds Random so a run repeats.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		TextReader script = Console.In;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--seed")
				UnityEngine.Random.InitState(int.Parse(args[++i]));
			else
				script = File.OpenText(args[i]);
		}
		GameHost host = new GameHost(Console.Out);
		string line;
		while (!host.quit && (line = script.ReadLine()) != null)
		{
			host.Execute(line);
		}
		return 0;
	}
}
