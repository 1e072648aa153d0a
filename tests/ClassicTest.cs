/*
 * Plays classic stages 1, 2 and 13 through Play. Play.Stage loads a stage, Play.Type sends clicks,
 * taps and waits, and Play.Arrange rewrites the board from five letter rows and the dish's
 * ingredient names so that a step's lines are ready. The helpers read shared singletons: the
 * tutorial screen on show, a board cell, the clock text and the first item in the cooking queue.
 * Tests check tutorial screens, receipt and step counters, cooking states, feedback texts, score
 * and stars.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Classic stages: lines collect the ingredients of the recipe step; a finished dish cooks.</summary>
public class ClassicTest
{
	/// <summary>
	/// Number of the tutorial screen on show; it reads 0 once the tutorials are over.
	/// </summary>
	static int Screen { get { return TutorialController.instance.actualActiveTutorial; } }

	/// <summary>
	/// Rows are indexed as the board array holds them; ReadyMadeLines treats rows 1 to board.rows
	/// as the visible ones.
	/// </summary>
	static GameObject At(int row, int col) { return Board.instance.board[row, col]; }

	static string Clock { get { return Play.Find("Time").GetComponent<tk2dTextMesh>().shownText; } }

	/// <summary>
	/// Reads only the first queued dish, the one the test has just sent to cook.
	/// </summary>
	static CookingItem Cooking { get { return Orders.instance.CookingQueue[0].GetComponent<CookingItem>(); } }

	[Fact]
	public void Stage1TeachesTheBoardThenCooksADishAndRatesIt()
	{
		Play.Stage(1);
		string[] dish = { "chocolate", "morango", "banana" };
		Play.Type("click Play", "wait 2.1");
		Assert.Equal(2, Screen);
		Play.Type("tap 10 10", "wait 0.1");
		Assert.Equal(1, Screen);
		Play.Arrange(new[] { "FUFUF", "UFUFU", "FUFUF", "AAUFU", "UFAUF" }, dish);
		// Swapping rows 5 and 4 in column 2 forms the tutorial's line, and the screen then moves
		// on from 1.
		Play.Type("click " + At(5, 2).name, "click " + At(4, 2).name, "wait 0.3");
		Assert.NotEqual(1, Screen);
		Assert.Contains("chocolate;", Orders.instance.currentReceipt);
		// The clock stays at 01:00 through the tutorials and moves only after Screen reaches 0, as
		// the 00:57 below shows.
		Assert.Equal("01:00", Clock);

		// This layout holds the rest of the step's lines, so the dish finishes and goes to cook.
		Play.Arrange(new[] { "FFFAU", "UUUFA", "AFAUF", "FAUFA", "AUFAU" }, dish);
		Play.Type("wait 0.1");
		Assert.Single(Orders.instance.CookingQueue);
		Assert.Equal(3, Screen);
		// A new timer pulses up to 1.4 by the middle of its pulse.
		Play.Type("wait 0.3");
		Assert.InRange(Cooking.transform.Find("Sprite").localScale.x, 1.3f, 1.4f);
		Play.Type("wait 1.3");
		// 1.6 s after cooking starts the dish is still raw; by 7.6 s it is cooked.
		Assert.Equal(CookingFoodState.Raw, Cooking.CookState);
		Play.Type("wait 6");
		Assert.Equal(CookingFoodState.Cooked, Cooking.CookState);
		float before = Play.Score;
		Assert.Equal("01:00", Clock);
		Play.Type("click Cookingblock(Clone)", "wait 0.1");
		Assert.Empty(Orders.instance.CookingQueue);
		// Releasing a cooked dish adds half of the 30 the finished dish is worth, which is 15.
		Assert.Equal(before + 3 * 10 * 0.5f, Play.Score);
		Assert.Equal("Receita pronta!", Play.Find("CookFeedback(Clone)").GetComponent<TextMesh>().text);
		Assert.Equal(0, Screen);
		Play.Type("wait 2");
		// Two seconds after the last tutorial closes, the clock shows 00:57.
		Assert.Equal("00:57", Clock);

		// Only the classic flow scores: the finished dish and its release, not the lines.
		Assert.Equal(3 * 10 + 3 * 10 * 0.5f, Play.Score);
		// recipeScoreWorth equals the 45 points counted: 30 + 15, which is worth one star.
		Assert.Equal(45, Orders.instance.recipeScoreWorth);
		Assert.Equal(1, GameManager.instance.GetCurrentStarsGained());
	}

	[Fact]
	public void ATwoStepRecipeCountsItsStepsAndShowsStage13sTutorials()
	{
		Play.Stage(13);
		string[] dish = { "farinha", "queijo_ralado", "manteiga", "ovos" };
		Play.Type("click Play");
		// The counter's wording changes with the step, from "Etapa: 1/2" to "Etapas: 2/2".
		Assert.Equal("Etapa: 1/2", Play.Find("DishBlock(Clone)/RecipeStage").GetComponent<tk2dTextMesh>().shownText);
		float start = Play.Score;
		Play.Arrange(new[] { "AAAUM", "FFFMU", "UMUAF", "MUMFA", "UAFUM" }, dish);
		Play.Type("wait 0.7");
		Assert.Equal(1, Orders.instance.currentReceiptStage);
		Assert.Equal("Etapas: 2/2", Play.Find("DishBlock(Clone)/RecipeStage").GetComponent<tk2dTextMesh>().shownText);
		Assert.Equal(new[] { "ingredient_manteiga", "ingredient_ovos" }, Orders.instance.currentBlocks.Select(b => b.name));
		// Two lines at 10 each; finishing a step that is not the last sends nothing to cook.
		Assert.Equal(start + 2 * 10, Play.Score);
		Assert.Equal(6, Screen);
		Assert.Empty(Orders.instance.CookingQueue);
		// The new step re-sorts the whole board once its columns have refilled.
		Play.Settle();
		Play.Type("wait 0.1");
		Assert.True(Play.Find("Board/Shuffle").activeSelf);
		Assert.False(Match3Board.instanceSon.firstSort);
		Play.Type("tap 10 10", "wait 0.1");
		// After the tutorial tap, this layout finishes the second step and the dish goes to cook.
		Play.Arrange(new[] { "UUUAF", "MMMFA", "AFAUM", "FAFMU", "AUMAF" }, dish);
		Play.Type("wait 0.1");
		Assert.Single(Orders.instance.CookingQueue);
		Assert.Equal(7, Screen);
		Play.Type("wait 7", "click Cookingblock(Clone)");
		Assert.Equal(0, Screen);
		// Only after the second step does the dish count as completed.
		Assert.Equal(1, Orders.instance.totalDishesCompleted);
	}

	[Fact]
	public void ADishReleasedRawOrLeftTooLongInTheFridgeScoresNothing()
	{
		Play.Stage(2);
		string[] dish = { "leite_condensado", "creme_de_leite", "morango" };
		string[] threeLines = { "AAAUF", "FFFAU", "UUUFA", "FAFAU", "AUAUF" };
		Play.Type("click Play", "wait 0.1", "tap 10 10");
		// Stage 2 prepares its dish in the fridge, as its preparation sprite shows.
		Assert.Equal("base_geladeira", Orders.instance.preparationType.CurrentSprite.name);
		Play.Arrange(threeLines, dish);
		Play.Type("wait 1");
		float before = Play.Score;
		// Released after one second the dish is not ready, so score and completed dishes stay
		// unchanged.
		Play.Type("click Cookingblock(Clone)", "wait 0.1");
		Assert.Equal("Não está pronto!", Play.Find("CookFeedback(Clone)").GetComponent<TextMesh>().text);
		Assert.Equal(before, Play.Score);
		Assert.Equal(0, Orders.instance.totalDishesCompleted);

		Play.Arrange(threeLines, dish);
		// Twelve seconds in the fridge take it past done to Burnt, shown with the frozen effect
		// clip.
		Play.Type("wait 12");
		Assert.Equal(CookingFoodState.Burnt, Cooking.CookState);
		Assert.Equal("BurnedIce", Cooking.effectsAnimation.GetComponent<tk2dSpriteAnimator>().playingClip);
		before = Play.Score;
		Play.Type("click Cookingblock(Clone)", "wait 0.1");
		// Last picks the newest feedback text, since the one from the first release may still
		// exist.
		TextMesh feedback = Play.All<TextMesh>().Last(t => t.name == "CookFeedback(Clone)");
		Assert.Equal("Congelou!", feedback.text);
		Assert.Equal(Color.white, feedback.color);
		Assert.Equal(before, Play.Score);
	}

	/// <summary>Runs of three of one ingredient on the visible rows, as the player sees them.</summary>
	static int ReadyMadeLines()
	{
		Board board = Board.instance;
		System.Func<int, int, string> at = (row, col) => board.board[row, col].GetComponent<Block>().sprite.CurrentSprite.name;
		int lines = 0;
		// Each cell starts at most one horizontal and one vertical check, so a run of four counts
		// twice; a row of four equal blocks and one other gives 2.
		for (int row = 1; row <= board.rows; row++)
			for (int col = 0; col < board.cols; col++)
			{
				// Cells showing the useless ingredient are skipped, since they never form lines.
				if (at(row, col) == "usellessIngredient") continue;
				// The bounds checks keep both comparisons inside the grid, and rows end at
				// board.rows inclusive.
				if (col + 2 < board.cols && at(row, col + 1) == at(row, col) && at(row, col + 2) == at(row, col)) lines++;
				if (row + 2 <= board.rows && at(row + 1, col) == at(row, col) && at(row + 2, col) == at(row, col)) lines++;
			}
		return lines;
	}

	[Fact]
	public void BehindTheIntroTheLeadInBreaksUpTheBoardsRunsAndNothingRunsUntilPlay()
	{
		// This board's fill holds runs in the rows and columns, the bottom row among them.
		Play.Stage(1, seed: 33);
		Play.Type("wait 2");
		// Two seconds in without Play pressed, the game is still in ORGANIZE and the clock has not
		// started.
		Assert.Equal(GameManager.State.ORGANIZE, GameManager.instance.state);
		Assert.Equal("01:00", Clock);
		// The lead-in leaves at least one power-up on the board while no run of three remains.
		Assert.Contains(Board.instance.board.Cast<GameObject>(), b => b.GetComponent<Block>().powerUp);
		Assert.Equal(0, ReadyMadeLines());
		Play.Type("click Play", "wait 1");
		Assert.Equal(GameManager.State.RUNNING, GameManager.instance.state);
		// After Play nothing has been collected or scored.
		Assert.Equal("", Orders.instance.currentReceipt);
		Assert.Equal(0, Play.Score);
	}
}
