/*
 * Steps through the tutorial screens of stages 19 and 31, which are opened by Play.Stage with the
 * earlier stages unlocked. Screen reads the index of the tutorial screen now showing, with 0 while
 * none is showing. At gives the board cell's object, whose name is used by the click commands.
 */
using UnityEngine;
using Xunit;

public class TutorialTest
{
	static int Screen { get { return TutorialController.instance.actualActiveTutorial; } }

	static GameObject At(int row, int col) { return Board.instance.board[row, col]; }

	[Fact]
	public void Stage19TeachesSwapsAndMissingIngredientsWithTheClockHeld()
	{
		Play.Stage(19);
		Play.Type("click Play", "wait 0.2");
		Assert.Equal(9, Screen);
		Play.Type("tap 10 10");
		// A tap anywhere moves from screen 9 to 10. On screen 10 the clock text stays frozen, and
		// tapping does not move on: only the swap does.
		Assert.Equal(10, Screen);
		string held = Play.Find("Time").GetComponent<tk2dTextMesh>().shownText;
		Play.Type("wait 2");
		Assert.Equal(held, Play.Find("Time").GetComponent<tk2dTextMesh>().shownText);
		Play.Type("tap 10 10");
		Assert.Equal(10, Screen);
		// Chocolate from row 1 down to row 2 makes a column of three.
		Play.Type("click " + At(1, 0).name, "click " + At(2, 0).name, "wait 0.5");
		// No screen shows while the match clears. Screen 11 follows after 1 s, and each tap then
		// moves on by one.
		Assert.Equal(0, Screen);
		Play.Type("wait 1");
		Assert.Equal(11, Screen);
		Play.Type("tap 10 10", "wait 0.1");
		Assert.Equal(12, Screen);
		Play.Type("tap 10 10", "wait 0.1");
		Assert.Equal(13, Screen);
	}

	[Fact]
	public void Stage31TeachesPhosphorusWhichBurnsUnderABlazingRun()
	{
		Play.Stage(31);
		Play.Type("click Play", "wait 0.2");
		Assert.Equal(14, Screen);
		Assert.Equal("phosphorus", At(3, 0).GetComponent<Block>().sprite.CurrentSprite.name);
		// The block at row 3, column 4 is fixed, so the swap has to go through column 3.
		Assert.False(At(3, 4).GetComponent<Block>().canMove);
		Play.Type("tap 10 10", "wait 0.1", "tap 10 10", "wait 0.1");
		Assert.Equal(16, Screen);
		// These blocks are taken before the swap, so At(2, 4) is the block that moves into column
		// 3, making the four blocks of the run.
		GameObject[] run = { At(1, 3), At(2, 4), At(3, 3), At(4, 3) };
		// The sausage of row 2 moves right, making a column of four that touches the phosphorus at row 3.
		Play.Type("click " + At(2, 3).name, "click " + At(2, 4).name, "wait 0.3");
		Assert.NotEqual(16, Screen);
		Assert.All(run, block => Assert.True(block.GetComponent<BlockMatch3>().hasPhosphorus));
		// The first block of the run shows the fire tile. After 1.5 s the tutorial moves to screen
		// 17.
		Assert.True(run[0].GetComponent<BlockMatch3>().fireTileObject.activeSelf);
		Play.Type("wait 1.5");
		Assert.Equal(17, Screen);
	}
}
