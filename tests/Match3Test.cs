/*
 * Plays stage 20 the way a player would. Play20 loads it, presses Play and waits out the first
 * cascades, so each test starts from a settled board and a baseline score. Play.Arrange then
 * rewrites the board from five letter rows, with row 1 first and row 5 the lowest, and the
 * ingredient names. Clicks, swipes and waits then drive swaps, lines, the shelf, reshuffles and
 * the stage's end. Bar reads an ingredient's sprite in the recipe bar, whose alpha stays below 1
 * while that ingredient is missing. One test uses stage 30 for the clock and game over.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stage 20 (amendoim, farinha, acucar, manteiga on 5 x 5) played as a player would.</summary>
public class Match3Test
{
	static readonly string[] ingredients = { "amendoim", "farinha", "acucar", "manteiga" };

	/// <summary>No line anywhere; one move (row 5, column 2 up) makes three amendoim on row 5.</summary>
	static readonly string[] oneMove = { "UMAUM", "MAUMA", "AUMAU", "UMAUM", "AAMFU" };

	/// <summary>
	/// Returns the score after the opening cascades, since the board's own first lines may already
	/// score; tests compare against it.
	/// </summary>
	static float Play20()
	{
		Play.Stage(20);
		Play.Type("click Play");
		Play.Settle();
		// The clear effects of the first cascades land a second after their blocks have gone.
		Play.Type("wait 1.5");
		Play.Settle();
		return Play.Score;
	}

	static GameObject At(int row, int col) { return Board.instance.board[row, col]; }

	static tk2dSprite Bar(string ingredient)
	{
		// Finds the bar entry by its "ingredient_" name; Single fails if the current step has none
		// or several.
		return OrdersMatch3.instanceSon.currentBlocks.Single(b => b.name == "ingredient_" + ingredient).transform.Find("ingredient").GetComponent<tk2dSprite>();
	}

	[Fact]
	public void TheIntroButtonStartsTheClock()
	{
		Play.Stage(20);
		tk2dTextMesh clock = Play.Find("Time").GetComponent<tk2dTextMesh>();
		Play.Type("wait 2");
		Assert.Equal("01:30", clock.shownText);
		Play.Type("click Play", "wait 1.9");
		Assert.Equal("01:28", clock.shownText);
		Assert.False(Orders.instance.introScreenDisplay.activeSelf);
	}

	[Fact]
	public void ASwapThatMakesALineScoresAfterTheFadeAndRevealsTheMissingIngredient()
	{
		float start = Play20();
		// The line is of an ingredient still missing from the recipe bar.
		string[] hiddenFirst = ingredients.OrderBy(i => Bar(i).color.a).ToArray();
		Play.Arrange(oneMove, hiddenFirst);
		GameObject moving = At(5, 2), other = At(4, 2);
		Play.Type("click " + moving.name);
		Assert.True(moving.GetComponent<Block>().selected);
		Play.Type("click " + other.name, "wait 0.3");
		Assert.True(other.GetComponent<Block>().matched);
		// At 0.3 s the line is matched but not yet scored; its 10 points arrive after the fade, by
		// 0.8 s.
		Assert.Equal(start, Play.Score);
		Play.Type("wait 0.5");
		Assert.Equal(start + 10, Play.Score);
		tk2dSprite bar = Bar(hiddenFirst[0]);
		// The revealed ingredient is still fading in.
		Assert.True(bar.color.a < 1);
		Play.Type("wait 0.6");
		Assert.Equal(1f, bar.color.a);
		// The line's 10 plus 100 for revealing the missing ingredient make at least 110; cascades
		// may add more.
		Assert.True(Play.Score >= start + 110);
	}

	[Fact]
	public void ASwapThatMakesNoLineSwapsBackAndASwipeMovesTheSelectedBlock()
	{
		float start = Play20();
		Play.Arrange(oneMove, ingredients);
		GameObject a = At(1, 0), b = At(1, 1);
		// Row 1, columns 0 and 1 make no line, so after a second both blocks are back in place and
		// nothing is scored.
		Play.Type("click " + a.name, "click " + b.name, "wait 1");
		Assert.Same(a, At(1, 0));
		Assert.Same(b, At(1, 1));
		Assert.Equal(start, Play.Score);

		// The second-lowest row swipes down into the lowest one.
		GameObject moving = At(4, 2);
		// Swiping down from row 4, column 2 is the same swap as oneMove's move, so it makes the
		// line.
		Play.Type("click " + moving.name, "swipe down", "wait 0.3");
		Assert.True(moving.GetComponent<Block>().matched);
	}

	[Fact]
	public void AnLShapeCountsItsCornerOnce()
	{
		float start = Play20();
		// The F blocks make an L of five, three down column 0 and three along row 5, sharing the
		// corner at row 5, column 0; the expected 100 counts that corner once.
		Play.Arrange(new[] { "AUMAU", "UMAUM", "FAUMA", "FUMAU", "FFFMA" }, ingredients);
		Play.Type("wait 0.6");
		Assert.Equal(start + 100, Play.Score);
	}

	[Fact]
	public void UselessIngredientsDropToTheShelfAndAFullShelfClears()
	{
		float start = Play20();
		// Row 1 keeps a move, so the board is not reshuffled when row 5 is all useless.
		Play.Arrange(new[] { "UUAUM", "MAUMA", "AUMAU", "UMAUM", "AAMFU" }, ingredients);
		// All five blocks on the lowest row are made unmatchable, so they drop to the shelf.
		for (int col = 0; col < 5; col++) At(5, col).GetComponent<BlockMatch3>().unmatchableBlock = true;
		Play.Type("wait 0.5");
		// 30 for each of the five shelved blocks plus 100: 5 × 30 + 100 = 250.
		Assert.Equal(start + 5 * 30 + 100, Play.Score);
		Assert.Empty(Match3Board.instanceSon.usellesIngredients);
	}

	[Fact]
	public void ABoardWithNoMoveLeftIsReshuffled()
	{
		Play20();
		// No swap on this board makes a line, so it is reshuffled, with sound.
		Play.Arrange(new[] { "FMFMF", "UAUAU", "MFMFM", "AUAUA", "FMFMF" }, ingredients);
		Play.Type("wait 0.1");
		Assert.True(Play.Find("Board/Shuffle").activeSelf);
		Assert.True(Board.instance.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void TheClockPulsesInItsLastSecondsAndTheStageEndsOnAGameOverWithoutStars()
	{
		Play.Stage(30);
		Play.Type("click Play", "wait 79");
		Assert.False(Play.Find("Time").GetComponent<PulseEffectNormalObjects>().enabled);
		Play.Type("wait 2");
		// The pulse and countdown sound are off 79 s after Play and on by 81 s.
		Assert.True(Play.Find("Time").GetComponent<PulseEffectNormalObjects>().enabled);
		Assert.True(GameManager.instance.countdownSound.isPlaying);
		Play.Type("wait 10");
		GameObject screen = Play.Find("GameOverScreen(Clone)");
		// A starless end dims the NextStage button to half alpha.
		Assert.Equal(0.5f, screen.transform.Find("NextStage").GetComponent<tk2dSprite>().color.a);
		// The end screen takes the clicks that fall on it: the menu button behind it opens nothing.
		Play.Type("click ButtonMenu");
		Assert.Equal(GameManager.State.ENDED, GameManager.instance.state);
		Play.Type("click Restart");
		// Restart reloads the same stage.
		Assert.Equal("MainSceneMatch3", Application.loadedLevelName);
		Assert.Equal(30, LevelManager.StageNumber);

		// A starless replay of a stage that has stars leaves the next stage open.
		PlayerPrefs.SetInt("Stage30Stars", 3);
		Play.Type("wait 0.1", "click Play", "wait 91");
		screen = Play.Find("GameOverScreen(Clone)");
		// With stars saved for stage 30, the button is fully opaque after another starless run.
		Assert.Equal(1f, screen.transform.Find("NextStage").GetComponent<tk2dSprite>().color.a);
		// The next stage is in the fourth book: its analytics name it, and the lobby's carousel and StageSelect then open it.
		Assert.Contains("Analytics screen: /jogar/livro-4/receita-31/jogo", Play.Type("click GameOverScreen(Clone)/NextStage", "wait 0.1"));
		Assert.Equal(31, LevelManager.StageNumber);
		Assert.Equal(new[] { "31", "39" }, new[] { PlayerPrefs.GetString("InitialRange"), PlayerPrefs.GetString("FinalRange") });
		// CurrentBook counts from 0, so 3 is the fourth book, the one holding stages 31 to 39.
		Assert.Equal(3, PlayerPrefs.GetInt("CurrentBook"));
	}

	[Fact]
	public void FindingEveryIngredientEarnsStarsTheUnlockedScreenAndSendsTheScore()
	{
		float start = Play20();
		string folder = Application.persistentDataPath;
		int hidden = ingredients.Count(i => Bar(i).color.a < 1);
		// No stars yet, except the one the opening cascades alone give when they pass 900 points;
		// the expression subtracts that possible star and expects 0.
		Assert.Equal(0, GameManager.instance.GetCurrentStarsGained() - (start > 900 ? 1 : 0));
		foreach (string ingredient in ingredients) OrdersMatch3.instanceSon.CheckIfMatchIsMissingIngredient(ingredient);
		// Each hidden ingredient found adds 100 and finding all of them adds 1000; with two hidden
		// that is start + 1200.
		Assert.Equal(start + hidden * 100 + 1000, Play.Score);
		Assert.True(GameManager.instance.GetCurrentStarsGained() >= 1);
		// Waits currentTimePassed + 0.5 s; InvariantCulture keeps a dot as decimal point in the
		// command whatever the machine's culture.
		Play.Type("wait " + (GameManager.instance.currentTimePassed + 0.5f).ToString(System.Globalization.CultureInfo.InvariantCulture));
		Assert.Equal("Biscoito de\nAmendoim", Play.Find("UnlockedStage(Clone)/RecipeName").GetComponent<tk2dTextMesh>().shownText);
		Play.Type("wait 4");
		GameObject screen = Play.Find("WinnerScreen(Clone)");
		int stars = GameManager.instance.GetCurrentStarsGained();
		Assert.Equal(Play.Score.ToString(), screen.transform.Find("Score").GetComponent<tk2dTextMesh>().shownText);
		// Star1 to Star3 are shown exactly up to the earned count; with 2 stars, Star1 and Star2
		// are on and Star3 is off.
		Assert.Equal(Enumerable.Range(1, 3).Select(i => i <= stars), Enumerable.Range(1, 3).Select(i => screen.transform.Find("Star" + i).gameObject.activeSelf));
		Assert.Equal(stars, PlayerPrefs.GetInt("Stage20Stars"));
		// The score server file holds score and rate as JSON text; carriage returns are dropped so
		// the check holds with either line ending.
		Assert.Contains("\"score\": \"" + Play.Score + "\",\n      \"rate\": \"" + stars + "\"", System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "score-server.json")).Replace("\r", ""));
		Play.Type("click NextStage");
		Assert.Equal(21, LevelManager.StageNumber);
		Assert.Equal("MainSceneMatch3", Application.loadedLevelName);
	}

	[Fact]
	public void ATrophyEarnedWhilePlayingPopsUp()
	{
		Play.Stage(20, 2);
		Play.Type("click Play", "wait 0.1");
		tk2dSprite popUp = Play.Find("TrophyPopUp(Clone)").GetComponent<tk2dSprite>();
		Assert.Equal("trophystars30", popUp.CurrentSprite.name);
		Assert.True(PlayerPrefs.HasKey("TrophyAchievedTrophyStars30"));
		Play.Type("wait 0.6");
		TrophyPopUpEffect effect = popUp.GetComponent<TrophyPopUpEffect>();
		// After 0.6 s the popup has risen 30 units above its start point at full alpha.
		Assert.Equal(effect.initialPos.y + 30, popUp.transform.position.y, 1);
		Assert.Equal(1f, popUp.color.a);
		Play.Type("wait 1.2");
		// By 1.8 s it has begun to fade, and by 2.3 s it is destroyed, which a Unity object
		// reports as false.
		Assert.True(popUp.color.a < 1);
		Play.Type("wait 0.5");
		Assert.False(popUp);

		// A replay adds only the stars above the stage's saved ones: 29 saved, three of them stage 20's.
		Play.Stage(20);
		for (int i = 1; i <= 7; i++) PlayerPrefs.SetInt("Stage" + i + "Stars", 2);
		PlayerPrefs.SetInt("Stage20Stars", 3);
		Play.Type("scene MainSceneMatch3", "wait 0.2", "click Play", "wait 0.1");
		foreach (string ingredient in ingredients) OrdersMatch3.instanceSon.CheckIfMatchIsMissingIngredient(ingredient);
		Play.Type("wait 0.1");
		Assert.True(GameManager.instance.GetCurrentStarsGained() > 0);
		// The replay's stars add none beyond those saved, so the 30-star trophy is not awarded
		// this time.
		Assert.False(PlayerPrefs.HasKey("TrophyAchievedTrophyStars30"));
	}

	[Fact]
	public void TheMenuPausesTheClockShowsTheBestAndOpensTheInstructions()
	{
		Play.Stage(20);
		PlayerPrefs.SetInt("Stage20Score", 1520);
		PlayerPrefs.SetFloat("Stage20Time", 125);
		Play.Type("click Play", "wait 1", "click ButtonMenu");
		// The menu takes the clicks that fall on it, so the board behind it selects nothing.
		Play.Type("click " + At(1, 0).name);
		// No block is selected.
		Assert.Null(BlockMovementManager.instance.firstSelected);
		tk2dTextMesh clock = Play.Find("Time").GetComponent<tk2dTextMesh>();
		string paused = clock.shownText;
		Play.Type("wait 3");
		// While paused, the clock text does not change over three seconds.
		Assert.Equal(paused, clock.shownText);
		Assert.Equal("1520", Play.Find("PauseMenu(Clone)/BestScore").GetComponent<tk2dTextMesh>().shownText);
		// The saved best time of 125 s shows as 02:05.
		Assert.Equal("02:05", Play.Find("PauseMenu(Clone)/BestTime").GetComponent<tk2dTextMesh>().shownText);
		Play.Type("click Help");
		Assert.Equal("instructions_match3", Play.Find("Instructions").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.False(Play.Find("Instructions").transform.Find("InstructionsRight").gameObject.activeSelf);
		Play.Type("click CloseInstructions", "click PauseMenu(Clone)/Sound");
		// The pause menu's Sound button turns sound off and stores 0.
		Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled"));
		Play.Type("click Resume", "wait 2");
		// Resume starts the clock again.
		Assert.NotEqual(paused, clock.shownText);
	}
}
