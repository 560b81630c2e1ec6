// Starts the game as the start program does, in a fresh save folder, and runs its commands.
using System;
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public sealed class Session
	{
		public readonly string DataPath;
		readonly StringWriter m_output = new StringWriter();
		readonly Player m_player;

		public Session() : this(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"))) { }

		// A second session on the same folder sees the first one's save.
		public Session(string dataPath)
		{
			DataPath = dataPath;
			ResetSingletons();
			m_player = new Player(m_output);
			m_player.Start(dataPath);
		}

		// Singleton<T> remembers that the application quit; a new run starts without that.
		static void ResetSingletons()
		{
			foreach (Type t in typeof(GameStateManager).Assembly.GetTypes().Where(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition().Name.StartsWith("Singleton")))
			{
				System.Reflection.FieldInfo f = t.BaseType.GetField("s_applicationIsQuitting", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
				if (f != null) f.SetValue(null, false);
			}
		}

		// Runs command lines and returns what they printed.
		public string Run(params string[] lines)
		{
			int start = m_output.GetStringBuilder().Length;
			foreach (string line in lines) m_player.Run(line);
			return m_output.ToString().Substring(start);
		}

		public static T Find<T>(string path) { return Host.Find(path).GetComponent<T>(); }

		// A new session in the first level, with these commands run.
		public static Session Level(params string[] lines)
		{
			Session s = new Session();
			s.Run("scene mp00lvl01", "frames 1");
			s.Run(lines);
			return s;
		}

		public string Save { get { return File.Exists(Host.SavePath) ? File.ReadAllText(Host.SavePath) : ""; } }
		public static GameStateManager State { get { return Singleton<GameStateManager>.Instance; } }
	}
}
