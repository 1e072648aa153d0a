/*
 * Drives the lobby, book carousel, stage select, recipe book, recipes and intro scenes the way a
 * player would. Each test loads a scene with Play.Start, seeds progress through PlayerPrefs keys
 * such as "Stage<n>Stars", and then feeds Play.Type command strings. These are waits in seconds,
 * clicks by object name or path, screen taps, swipes, scene loads, GUI button presses and
 * components to add. The test then checks the resulting objects, sprites, texts and PlayerPrefs.
 * The first test instead cross-checks the static dish, book, recipe and ingredient data for all 39
 * stages.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BooksTest
{
	/// <summary>
	/// Gives stages 1 to upTo the same star count; for example Stars(2, 3) stores 3 under
	/// Stage1Stars and Stage2Stars, which the carousel then shows as a total of 6. An upTo below 1
	/// writes nothing.
	/// </summary>
	static void Stars(int upTo, int stars)
	{
		for (int i = 1; i <= upTo; i++) PlayerPrefs.SetInt("Stage" + i + "Stars", stars);
	}

	[Fact]
	public void EveryStageHasItsDishRecipeBookAndIngredients()
	{
		Play.Start("Lobby");
		Play.Type("wait 0.1");
		// Single fails the test if the lobby holds no DishManager or more than one; the list holds
		// one dish per stage, in stage order, as the loop checks.
		DishManager dishes = Play.All<DishManager>().Single();
		Assert.Equal(39, dishes.allDishes.Count);
		Orders names = new GameObject("names").AddComponent<Orders>();
		for (int stage = 1; stage <= 39; stage++)
		{
			Dish dish = dishes.GetStageDish(stage);
			Assert.Equal(stage, dishes.allDishes[stage - 1].stage);
			// A dish is a match-3 one exactly when its book number is 3 or more.
			Assert.Equal(dish.book >= 3, dish.match3);
			// Assert.Same needs the very object loaded by the dish's book number, not just an
			// equal copy.
			Assert.Same(BookObject.GetByStage(stage), BookObject.Load(dish.book));
			RecipeObject recipe = RecipeObject.Load(stage);
			// Dish names may carry line breaks for display; the recipe's name is the same text on
			// one line.
			Assert.Equal(dish.name.Replace("\n", " "), recipe.Name);
			Assert.NotNull(recipe.image);
			Assert.Equal(recipe.steps.Length, dish.recipes.Count);
			for (int step = 0; step < recipe.steps.Length; step++)
			{
				// Each step's ingredient list in the dish must be the recipe step's enum values,
				// lowercased and in the same order.
				Assert.Equal(dish.recipes[step].ingredients, recipe.steps[step].ingredients.Select(i => i.ToString().ToLower()));
				foreach (IngredientObject.Ingredient ingredient in recipe.steps[step].ingredients)
					Assert.Equal(names.ingredientNames[ingredient.ToString().ToLower()], IngredientObject.Load(ingredient).Name);
			}
			Assert.NotNull(Resources.Load("RecipesInfo/imagens/" + dish.spriteName) as Texture2D);
		}
		// Every dish in book 2 has at least two recipe steps.
		Assert.All(dishes.allDishes.Where(d => d.book == 2), d => Assert.True(d.recipes.Count >= 2));
	}

	[Fact]
	public void TheCarouselSlidesBetweenBooksAndOpensTheChosenOnesStages()
	{
		Play.Start("Lobby");
		Stars(2, 3);
		Play.Type("scene Lobby", "wait 0.2");
		Assert.Equal("6", Play.Find("Carousel/MyRate").GetComponent<tk2dTextMesh>().shownText);
		Transform books = Play.Find("Carousel/Books").transform;
		float start = books.position.x;
		Play.Type("click RightArrow", "wait 0.5");
		// Half a second into the slide the strip has moved, but by less than one 600-unit page.
		Assert.InRange(books.position.x, start - 599, start - 1);
		Play.Type("wait 0.6", "swipe left", "wait 1.1");
		// The swipe carries on one page further, to 2 × 600 left of the start.
		Assert.Equal(start - 1200, books.position.x, 1);
		Play.Type("click BookRef2", "wait 1.1");
		// Clicking BookRef2 jumps straight to the second page, 600 left of the start.
		Assert.Equal(start - 600, books.position.x, 1);
		Play.Type("click LeftArrow", "wait 1.1");
		Assert.Equal(start, books.position.x, 1);
		Play.Type("tap 489 92", "wait 1.1");
		// Each page sits 600 units further left, so -1800 is the fourth page.
		Assert.Equal(start - 1800, books.position.x, 1);
		Play.Type("click Carousel/Books/Book(Clone)", "wait 0.1");
		Assert.Equal("StageSelect", Application.loadedLevelName);
		// The fourth book opens StageSelect on stages 31 to 39.
		Assert.Equal("31", PlayerPrefs.GetString("InitialRange"));
		Assert.Equal("39", PlayerPrefs.GetString("FinalRange"));
		Play.Type("scene Lobby", "wait 0.1");
		// After the reload the strip is at the fourth page again, measured from BookBackground
		// rather than from the earlier start value.
		Assert.Equal(-1800, Play.Find("Carousel/Books").transform.position.x - Play.Find("Carousel/BookBackground").transform.position.x, 1);
	}

	[Fact]
	public void StageSelectLocksStagesAfterTheFirstWithoutStarsAndOpensTheDishsScene()
	{
		Play.Start("Lobby");
		PlayerPrefs.SetString("InitialRange", "19");
		PlayerPrefs.SetString("FinalRange", "30");
		Play.Type("add Debugger stageToUnlock=20 starsToInsert=2", "scene StageSelect", "wait 0.1");
		// Only three buttons exist for the range 19 to 30, and their names run one below the stage
		// numbers, since clicking Stage 20 opens stage 21.
		Assert.Equal(new[] { "Stage 18", "Stage 19", "Stage 20" }, Play.All<StageButton>().Select(b => b.name));
		Assert.Equal("block_hats_bg_2", Play.Find("Stage 19/StageRate").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal("4", Play.Find("RateMine").GetComponent<tk2dTextMesh>().shownText);
		// The total is three stars for each of the twelve stages 19 to 30, so 12 × 3 = 36.
		Assert.Equal("/36", Play.Find("RateTotal").GetComponent<tk2dTextMesh>().shownText);
		Play.Type("click Stage 20");
		Assert.Equal(21, LevelManager.StageNumber);
		Assert.Equal("MainSceneMatch3", Application.loadedLevelName);
	}

	[Fact]
	public void GameDebugDrawsStageSelectsButtonsThatUnlockLockAndErase()
	{
		Play.Start("Lobby");
		PlayerPrefs.SetString("InitialRange", "1");
		PlayerPrefs.SetString("FinalRange", "12");
		Play.Type("scene StageSelect", "wait 0.1");
		// Without GAME_DEBUG the scene draws no GUI controls.
		Assert.Empty(GUI.drawn);
		System.Environment.SetEnvironmentVariable("GAME_DEBUG", "1");
		// The variable is process-wide, so the finally block clears it even when an assertion
		// fails, keeping later tests free of the debug GUI.
		try
		{
			// StageSelect is loaded again after each debug button so that its stage buttons
			// reflect the change.
			Play.Type("scene StageSelect", "wait 0.1", "gui Desbloquear Todas", "scene StageSelect", "wait 0.1");
			Assert.Equal(12, Play.All<StageButton>().Length);
			// With all twelve stages unlocked, RateMine shows 36, three stars each.
			Assert.Equal("36", Play.Find("RateMine").GetComponent<tk2dTextMesh>().shownText);
			Play.Type("gui Bloquear Todas", "scene StageSelect", "wait 0.1");
			// After locking, only one stage of the range keeps a button.
			Assert.Single(Play.All<StageButton>());
			Play.Type("gui Deletar Player Prefs");
			Assert.Empty(PlayerPrefs.All());
		}
		finally { System.Environment.SetEnvironmentVariable("GAME_DEBUG", null); }
	}

	[Fact]
	public void TheRecipeBookOpensUnlockedRecipesWrapsAndSavesTheImage()
	{
		// Play.Start returns the folder where SaveImage is expected to write its picture.
		string folder = Play.Start("Lobby");
		PlayerPrefs.SetInt("Stage1Stars", 1);
		PlayerPrefs.SetInt("Stage3Stars", 2);
		Play.Type("scene RecipesBookSelect", "wait 0.1", "click RecipeBook1", "wait 0.1");
		Assert.Equal("RecipeSelect0", Application.loadedLevelName);
		// Two recipe buttons are expected, the same number as the stages given stars above.
		Assert.Equal(2, Play.All<RecipeButton>().Length);
		Play.Type("click Recipe 2", "click ShowInfoGraph");
		CurrentRecipeInfoScreen screen = Play.All<CurrentRecipeInfoScreen>().Single();
		Assert.Equal("macarrao_sensazionale", screen.instruction.CurrentSprite.name);
		Assert.True(screen.infoGraph.GetComponent<Renderer>().enabled);
		Play.Type("gui SaveImage");
		// The saved PNG is named after the shown instruction sprite.
		Assert.True(File.Exists(Path.Combine(folder, "macarrao_sensazionale.png")));
		Play.Type("click CloseRecipe");
		// CloseRecipe hides only the infographic; the recipe screen stays open until the second
		// CloseRecipe at the end.
		Assert.False(screen.infoGraph.GetComponent<Renderer>().enabled);
		Assert.True(screen.gameObject.activeSelf);
		Play.Type("click PreviousRecipe");
		// Stage 2 has no stars, so its recipe shows the blocked picture while its title still
		// names the dish.
		Assert.Equal("blockedRecipe", screen.instruction.CurrentSprite.name);
		Assert.Equal("sorvete_maravilha", screen.tittle.CurrentSprite.name);
		Play.Type("click ShowInfoGraph");
		// ShowInfoGraph does nothing on a blocked recipe.
		Assert.False(screen.infoGraph.GetComponent<Renderer>().enabled);
		Play.Type("click PreviousRecipe");
		Assert.Equal(1, RecipeSelectManager.instance.curSelected);
		// On this first recipe the PreviousRecipe button is hidden.
		Assert.False(Play.Find("RecipeSelect/RecipeScreen").transform.Find("PreviousRecipe").gameObject.activeSelf);
		Play.Type("click CloseRecipe");
		Assert.False(screen.gameObject.activeSelf);
	}

	[Fact]
	public void TheRecipesSceneShowsEachDishsIngredientRowsAndWraps()
	{
		Play.Start("Recipes");
		Play.Type("wait 0.1", "click PreviousDish");
		Assert.Equal("Pad Thai", Play.Find("DishBlockDisplay(Clone)/Name").GetComponent<tk2dTextMesh>().shownText);
		// The first NextDish undoes PreviousDish, so the block shown is one step past where the
		// scene began.
		Play.Type("click NextDish", "click NextDish");
		GameObject block = Play.Find("DishBlockDisplay(Clone)");
		Assert.Equal("sorvete_maravilha", block.transform.Find("Image").GetComponent<tk2dSprite>().CurrentSprite.name);
		// The Recipes child holds one row per ingredient of the dish, in recipe order.
		Assert.Equal(new[] { "ingredient_leite_condensado", "ingredient_creme_de_leite", "ingredient_morango" },
			block.transform.Find("Recipes").Cast<Transform>().Select(t => t.name));
	}

	[Fact]
	public void TheIntroShowsTheStagesRecipeCharacterAndFirstStepIngredients()
	{
		Play.Start("Lobby");
		// Set before the scene command so the Intro scene is built for stage 14.
		LevelManager.StageNumber = 14;
		Play.Type("scene Intro", "wait 0.1");
		Assert.Equal("Pão de Queijo", Play.Find("Intro/RecipeName").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("character_luisa", Play.Find("Intro/Character").GetComponent<UnityEngine.UI.Image>().sprite.name);
		// Only the first step's ingredients get Name texts, here two of them.
		Assert.Equal(new[] { "Goma para Tapioca", "Leite" },
			Play.All<UnityEngine.UI.Text>().Where(t => t.name == "Name").Select(t => t.text));
	}
}
