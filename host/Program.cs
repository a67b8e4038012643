// The start: runs the game's scripts with the host in Unity's place, driven by an input script
// (a file named on the command line, or standard input). `--seed N` seeds Random so a run repeats.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		TextReader script = Console.In;
		int seed = 0;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--seed")
				seed = int.Parse(args[++i]);
			else
				script = File.OpenText(args[i]);
		}
		GameHost host = new GameHost(Console.Out, seed);
		string line;
		while (!host.quit && (line = script.ReadLine()) != null)
		{
			host.Execute(line);
		}
		return 0;
	}
}
