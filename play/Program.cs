// The start: does the Unity player's part for the game in src/. It registers the game's scenes and
// prefabs, loads the first scene, then reads one command a line from standard input until "quit"
// or the end of input, where the player leaves the application as with a phone's home button
// (see README for the commands).
using System;

namespace Play
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Player player = new Player(Console.Out);
			player.Start(null);
			string line;
			while (!player.HasQuit && (line = Console.ReadLine()) != null)
			{
				player.Run(line);
			}
			if (!player.HasQuit) UnityEngine.Host.Pause();
			return 0;
		}
	}
}
