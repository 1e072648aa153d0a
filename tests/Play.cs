using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Starts the host on a scene with a fresh preferences folder, and types commands into it.</summary>
public static class Play
{
	public static string Start(string scene, int seed = 7)
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", seed.ToString());
		// The game's anti-hack draws its multiplier once a process, at its first stage: drawn here,
		// before the seed, every test's board is the same whatever ran before it.
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Telvovo.AntiHack.AntiHackManager).TypeHandle);
		Host.Program.Start(scene);
		return folder;
	}

	/// <summary>Runs the commands, one a line, and gives back what they and the game's log printed.</summary>
	public static string Type(params string[] commands)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try { foreach (string line in commands) Host.Program.Run(line, output); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	public static GameObject Find(string name) { return Host.Program.Find(name); }

	/// <summary>Opens a stage from StageSelect, the stages before it unlocked with one star each.</summary>
	public static string Stage(int stage, int stars = 1, int seed = 7)
	{
		string folder = Start("Lobby", seed);
		PlayerPrefs.SetString("player_name", "Ana");
		int[] firsts = { 1, 13, 19, 31, 40 };
		int book = Array.FindLastIndex(firsts, f => f <= stage);
		PlayerPrefs.SetString("InitialRange", firsts[book].ToString());
		PlayerPrefs.SetString("FinalRange", (firsts[book + 1] - 1).ToString());
		for (int i = 1; i < stage; i++) PlayerPrefs.SetInt("Stage" + i + "Stars", stars);
		Type("scene StageSelect", "wait 0.1", "click Stage " + (stage - 1), "wait 0.2");
		return folder;
	}

	/// <summary>Runs frames until no block of the board falls, swaps or fades.</summary>
	public static void Settle()
	{
		for (int i = 0; i < 100 && !Match3Board.instanceSon.WholeBoardFilled(); i++) Type("wait 0.1");
		Assert.True(Match3Board.instanceSon.WholeBoardFilled());
	}

	/// <summary>Lays out the settled board, one letter a cell (row 1 first) standing for an ingredient, no useless ones.</summary>
	public static void Arrange(string[] rows, params string[] ingredients)
	{
		Settle();
		Arrange((row, col) => ingredients["AFUM".IndexOf(rows[row - 1][col])]);
	}

	public static void Arrange(Func<int, int, string> sprite)
	{
		Board board = Board.instance;
		for (int row = 1; row <= board.rows; row++)
			for (int col = 0; col < board.cols; col++)
			{
				BlockMatch3 block = board.board[row, col].GetComponent<BlockMatch3>();
				block.sprite.SetSprite(sprite(row, col));
				block.spriteName = sprite(row, col);
				block.unmatchableBlock = false;
				block.canMove = true;
			}
	}

	public static float Score { get { return Orders.instance.score; } }

	public static T[] All<T>() where T : Component
	{
		return Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
	}
}
