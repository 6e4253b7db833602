using System;

/// <summary>
/// Console start: loads the title scene, then reads commands from standard input, one a line
/// (a line starting with # is a comment), echoing each and printing what it printed.
/// </summary>
static class Program
{
	static void Main()
	{
		Console.Write(Game.Start());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
				continue;
			if (line.StartsWith("#"))
			{
				Console.WriteLine(line); // a comment in a script
				continue;
			}
			Console.WriteLine("> " + line);
			Console.Write(Game.Run(line));
			if (line == "quit")
				break;
		}
		GameServer.Stop();
	}
}
