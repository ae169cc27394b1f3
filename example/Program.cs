using System;

// Starts the game: one command a line from standard input, as README.md shows.
public static class Program
{
	public static void Main()
	{
		Host host = new Host(Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null)
			host.Run(line);
	}
}
