using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Starts the host on a scene with a fresh preferences folder, and types commands into it.</summary>
public static class Play
{
	public static string Start(string scene)
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		Host.Program.Start(scene);
		return folder;
	}

	/// <summary>Runs the commands, one a line, and gives back what they printed.</summary>
	public static string Type(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string line in commands) Host.Program.Run(line, output);
		return output.ToString();
	}

	public static GameObject Find(string name) { return Host.Program.Find(name); }

	public static T[] All<T>() where T : Component
	{
		return Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
	}
}
