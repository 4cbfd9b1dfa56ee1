// Starts the game as the player would: build index 0, or the scene named on the command line, then
// reads the host's commands from standard input, one a line.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Host host = new Host();
		host.Start(args.Length > 0 ? args[0] : null);
		string line;
		while ((line = Console.ReadLine()) != null) host.Execute(line);
		// The player saves its preferences when it quits.
		PlayerPrefs.Save();
	}
}
