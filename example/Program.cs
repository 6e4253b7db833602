using System;

/// <summary>
/// Console start: loads the title scene, then reads commands from standard input, one a line,
/// echoing each and printing what it printed.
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
			Console.WriteLine("> " + line);
			Console.Write(Game.Run(line));
			if (line == "quit")
				break;
		}
		GameServer.Stop();
	}
}
