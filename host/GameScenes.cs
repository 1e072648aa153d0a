// The host's gameplay scenes (MainSceneMatch3, MainScene): the board, the recipe bar, the clock,
// the tutorials, the menus and end-of-stage screens, with the prefabs the scripts instantiate.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Eight clip names given to SoundManager in this order, each with length 0.5, so a clip's
		/// index in audioClips is its index here.
		/// </summary>
		static readonly string[] sounds = { "trocar", "combinacao", "combinacao_especial", "sfx_fogo_hunf_1", "sfx_fogo_burn", "ingrediente_inutil", "tempo_certo", "tempo_errado" };

		/// <summary>
		/// Every prefab built through this has a null path, the same path IngredientBlock is given
		/// by Recipes.
		/// </summary>
		static GameObject Asset(string name) { return Resources.Prefab(null, name); }

		/// <summary>
		/// Adds an AudioSource with a new clip of the given name and length. Some callers discard
		/// the returned source.
		/// </summary>
		static AudioSource Sound(GameObject go, string clip, float length)
		{
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = new AudioClip(clip, length);
			return source;
		}

		/// <summary>A rising "+points" text that fades and goes.</summary>
		static GameObject AscendText(string name)
		{
			GameObject text = Asset(name);
			text.AddComponent<TextMesh>();
			text.AddComponent<TextMeshFade>();
			return text;
		}

		/// <summary>An ingredient on the recipe bar (with a white flash copy), or on the intro screen (with its name).</summary>
		static GameObject BarIngredient(string name, bool display)
		{
			GameObject block = Asset(name);
			Sprite(block, Collection("frames", 70, 70, "ingredient_frame"), "ingredient_frame");
			Sprite(Obj("ingredient", block.transform, 0, 0, -1), Ingredients(), "usellessIngredient");
			if (display) Text("Name", block.transform, 0, -40);
			else Sprite(Obj("ingredientWhiteEffect", block.transform, 0, 0, -2), Ingredients(), "usellessIngredient");
			return block;
		}

		/// <summary>A screen over the board and the menu button that takes the clicks falling on it.</summary>
		static GameObject Screen(string name, string sprite)
		{
			GameObject screen = Asset(name);
			screen.transform.localPosition = new Vector3(0, 0, -70);
			Sprite(screen, Collection("screens", 700, 900, sprite), sprite);
			screen.AddComponent<BoxCollider>();
			return screen;
		}

		/// <summary>The winner or game-over screen: the dish pulsing in, then the stars of the run.</summary>
		static GameObject EndScreen(string name, GameObject gameManager, bool winner)
		{
			// The sprite name is the lower-cased screen name, so "WinnerScreen" uses
			// "winnerscreen" and "GameOverScreen" uses "gameoverscreen".
			GameObject screen = Screen(name, name.ToLower());
			Text("RecipeName", screen.transform, 0, 350);
			WinnerScreenRate rate = screen.AddComponent<WinnerScreenRate>();
			GameObject dish = Obj("Dish", screen.transform, 0, 150, -1);
			rate.dish = Sprite(dish, Dishes(), "blockedRecipe");
			PulseEffect pulse = dish.AddComponent<PulseEffect>();
			pulse.isRecipeAnim = pulse.pulse = true;
			// Range(1, 3) yields 1, 2 and 3, giving Star1 to Star3 at x -120, 0 and 120, all
			// hidden until shown.
			rate.stars = Enumerable.Range(1, 3).Select(i =>
			{
				GameObject star = Obj("Star" + i, screen.transform, -120 + 120 * (i - 1), 0, -1);
				Sprite(star, Collection("stars", 100, 100, "star"), "star");
				star.SetActive(false);
				return star;
			}).ToArray();
			// Only the winner screen has plate and score texts. On the game-over screen
			// rate.scoreText is left unset.
			if (winner)
			{
				Text("PlateNumber", screen.transform, 200, -100);
				rate.scoreText = Text("Score", screen.transform, 0, -100);
			}
			// Both end screens get the same three buttons, each sending its message to the game
			// manager object.
			TkButton("NextStage", screen.transform, 200, -300, Collection("buttons", 160, 70, "NextStage"), "NextStage", gameManager, "NextStage");
			GameObject buttons = Obj("Buttons", screen.transform, 0, -300, -1);
			TkButton("Restart", buttons.transform, -200, 0, Collection("buttons", 160, 70, "Restart"), "Restart", gameManager, "Restart");
			TkButton("Lobby", buttons.transform, 0, 0, Collection("buttons", 160, 70, "Lobby"), "Lobby", gameManager, "GoToLobby");
			return screen;
		}

		/// <summary>The trophies that the stages earn, as the Trophies scene shows them.</summary>
		static List<TrophyEnabler> TrophyList(Transform parent)
		{
			// A zero in stars or stage means no such requirement, as the two require flags below
			// are set from "> 0".
			var specs = new[]
			{
				new { name = "TrophyFirstDish", stars = 0, stage = 1, pos = TrophyEnabler.PopUpPos.DOWN },
				new { name = "TrophyBook2", stars = 0, stage = 13, pos = TrophyEnabler.PopUpPos.DOWN },
				new { name = "TrophyBook3", stars = 0, stage = 19, pos = TrophyEnabler.PopUpPos.RIGHT },
				new { name = "TrophyBook4", stars = 0, stage = 31, pos = TrophyEnabler.PopUpPos.LEFT },
				new { name = "TrophyStars30", stars = 30, stage = 0, pos = TrophyEnabler.PopUpPos.UP },
				new { name = "TrophyStars90", stars = 90, stage = 0, pos = TrophyEnabler.PopUpPos.LEFTFLIP },
				new { name = "TrophyMaster", stars = 117, stage = 39, pos = TrophyEnabler.PopUpPos.RIGHT_FAR },
			};
			// The sprite names are the lower-cased trophy names, for example "trophyfirstdish",
			// which the pop-up prefab in GameScene starts on.
			tk2dSpriteCollectionData art = Collection("trophies", 120, 120, specs.Select(s => s.name.ToLower()).ToArray());
			List<TrophyEnabler> trophies = new List<TrophyEnabler>();
			for (int i = 0; i < specs.Length; i++)
			{
				// There are four per row: x = -240 + 160 * (i % 4) and y = 250 - 250 * (i / 4). So
				// trophies 0 to 3 sit at y 250, and trophy 5 lands at (-80, 0).
				GameObject go = Obj(specs[i].name, parent, -240 + 160 * (i % 4), 250 - 250 * (i / 4), -1);
				TrophyEnabler trophy = go.AddComponent<TrophyEnabler>();
				trophy.sprite = Sprite(go, art, specs[i].name.ToLower());
				// Each trophy starts invisible and unclickable: its renderer is off here and its
				// button is off below.
				go.GetComponent<Renderer>().enabled = false;
				go.AddComponent<BoxCollider>();
				tk2dButton button = go.AddComponent<tk2dButton>();
				// Clicks go to the top of the parent's hierarchy, the Achievements object in
				// GameScene.
				button.targetObject = parent.root.gameObject;
				button.messageName = "ShowTrophyRequirements";
				button.enabled = false;
				go.AddComponent<PulseEffectCommon>().pulse = true;
				Sound(go, "trofeu", 1f);
				trophy.trophyName = specs[i].name;
				trophy.requireStars = specs[i].stars > 0;
				trophy.starsRequired = specs[i].stars;
				trophy.requireStageUnlocked = specs[i].stage > 0;
				trophy.stageNumber = specs[i].stage;
				trophy.pos = specs[i].pos;
				trophies.Add(trophy);
			}
			return trophies;
		}

		/// <summary>A gameplay scene; the two differ in LevelManager.match3Game.</summary>
		static bool GameScene(bool match3)
		{
			Camera();
			DishManagerPrefab();
			DishBlockDisplay();
			Text("Stage", null, -300, 480);

			GameObject level = Obj("LevelManager");
			level.AddComponent<LevelManager>().match3Game = match3;

			GameObject gmObject = Obj("GameManager");
			GameManager gm = gmObject.AddComponent<GameManager>();
			// The clock starts when the intro is closed; in the classic stages the board's runs are
			// broken up behind the intro, where time stands still, in the lead-in (ORGANIZE).
			gm.state = match3 ? GameManager.State.LOADING : GameManager.State.ORGANIZE;
			// The clock text pulses when its PulseEffectNormalObjects is on. It starts disabled.
			gm.timePassed = 2f;
			gm.timeText = Text("Time", null, 300, 480);
			PulseEffectNormalObjects clockPulse = gm.timeText.gameObject.AddComponent<PulseEffectNormalObjects>();
			clockPulse.scaleTime = 0.5f;
			clockPulse.enabled = false;
			gm.countdownSound = Sound(gmObject, "countdown", 10f);
			gm.winnerScreenPrefab = EndScreen("WinnerScreen", gmObject, true);
			gm.gameOverPrefab = EndScreen("GameOverScreen", gmObject, false);
			// A third screen for an unlocked stage: its Fade button sends "CloseUnlockedScreen",
			// and it shows the recipe's name and image.
			GameObject unlocked = gm.unlockedStagePrefab = Screen("UnlockedStage", "unlocked_stage");
			TkButton("Fade", unlocked.transform, 0, -300, Collection("buttons", 160, 70, "Fade"), "Fade", null, "CloseUnlockedScreen");
			Text("RecipeName", unlocked.transform, 0, 300);
			Sprite(Obj("RecipeImage", unlocked.transform, 0, 100, -1), Dishes(), "blockedRecipe");

			GameObject ordersObject = Obj("Orders");
			OrdersMatch3 orders = ordersObject.AddComponent<OrdersMatch3>();
			// There is no current recipe until a stage loads one.
			orders.currentReceipt = "";
			// The cooking block prefab is made ready before the orders' prefabs and positions are
			// wired.
			CookingBlock();
			Sound(ordersObject, "timer_warning", 2f);
			orders.ingredientBlockPrefab = BarIngredient("IngredientBlock", false);
			orders.ingredientBlockDisplayPrefab = BarIngredient("IngredientBlockDisplay", true);
			orders.initialPosition = Obj("DishPosition", null, -280, 380).transform;
			orders.initialRecipeBlockPositionIngame = Obj("RecipeBar", null, -120, 400, -2).transform;
			orders.CookingMinigameBlocksPosition = Obj("CookingQueue", null, -300, 300, -2).transform;
			// The scroll area and the cooking queue are the same transform.
			orders.scrollableArea = orders.CookingMinigameBlocksPosition;
			// The base sprite behind the cooking queue starts on the first of its two sprites.
			orders.preparationType = Sprite(Obj("PreparationType", null, 0, 300, 1), Collection("bases", 700, 120, "base_fogao", "base_geladeira"), "base_fogao");
			orders.ascendEffectPrefab = AscendText("ScoreText");
			orders.scoreText = Text("Score", null, 0, 480);
			GameObject intro = orders.introScreenDisplay = Obj("IntroScreen", null, 0, 0, -50);
			Sprite(Obj("bg", intro.transform, 0, 0, 1), Collection("intro_backgrounds", 768, 1024, "background_default", "background_edu", "background_luigi", "background_luisa", "background_luigi_fase12"), "background_default");
			// The collider is sized to the 768 by 1024 background, so the intro covers the whole
			// view.
			intro.AddComponent<BoxCollider>().size = new Vector2(768, 1024);
			// Play sends "Close" to the orders object and is moved 5 units further along -z.
			TkButton("Play", intro.transform, 0, -400, Collection("buttons", 160, 70, "Play"), "Play", ordersObject, "Close").transform.Translate(0, 0, -5);
			orders.introScreenRecipeCurPos = Obj("IntroDish", intro.transform, 0, 250, -1).transform;
			orders.blocksIntroScreenPos = Obj("IntroIngredients", intro.transform, 0, -50, -1).transform;
			intro.SetActive(false);
			// The cooking block copy is parked far off screen at y -2000, apart from the real
			// prefab built in CookingBlock.
			GameObject cooking = Obj("CookingBlockBounds", null, 0, -2000);
			Sprite(cooking, Collection("cooking", 90, 90, "cooking_block"), "cooking_block");
			orders.cookingBlockPrefab = cooking;
			orders.shelfObject = Obj("ShelfBackground", null, 0, -260, 2);
			orders.bgUpIngredientsRef = Obj("IngredientsBackground", null, 0, 400, 2);
			orders.bgSize1Object = Obj("BackgroundSmall", null, 0, 0, 5);
			orders.bgSize2Object = Obj("BackgroundLarge", null, 0, 0, 5);
			// An empty list at start, so the orders object has a list to fill.
			orders.missingIngredients = new List<string>();
			gm.returnButton = TkButton("ReturnButton", null, -330, 480, Collection("buttons", 160, 70, "Back"), "Back", ordersObject, "Back");

			// The board and tutorials are built after the orders object and the game manager.
			Board();
			Tutorials();

			GameObject sound = Obj("SoundManager");
			SoundManager sm = sound.AddComponent<SoundManager>();
			sm.audioClips = sounds.Select(s => new AudioClip(s, 0.5f)).ToList();
			sm.sourcePrefab = Asset("SoundSource");
			sm.sourcePrefab.AddComponent<AudioSource>();
			Obj("EffectsManager").AddComponent<EffectsManager>().ascendTextPrefab = AscendText("AscendText");
			GATagManager tags = Obj("GATagManager").AddComponent<GATagManager>();
			// The LevelManager component added above is handed over through GetComponent.
			tags.levelManager = level.GetComponent<LevelManager>();
			tags.ingameTag = "/jogo";
			tags.gameOverTag = "/fim";
			tags.instructionsTag = "/instrucoes";
			tags.pauseTag = "/pausa";
			// The combination quantity is set to three.
			Obj("OrganizeManager").AddComponent<OrganizeManager>().ingredientCombinationQuantity = 3;
			Obj("DatabaseManager").AddComponent<DatabaseManager>();
			InGameMenu();

			GameObject achievements = Obj("Achievements");
			AchievmentEnabler enabler = achievements.AddComponent<AchievmentEnabler>();
			GameObject list = Obj("Trophies", achievements.transform);
			enabler.trophies = TrophyList(list.transform);
			// The trophies are built under a hidden list, so none shows in play until enabled.
			list.SetActive(false);
			enabler.achievmentPopUpPrefab = Asset("TrophyPopUp");
			// The pop-up starts on the first trophy's sprite, named as TrophyList names it.
			Sprite(enabler.achievmentPopUpPrefab, Collection("trophies", 120, 120), "trophyfirstdish");
			enabler.achievmentPopUpPrefab.AddComponent<TrophyPopUpEffect>();
			return true;
		}

		/// <summary>The cooking timer of a finished dish: raw, cooked, burnt; a click releases it.</summary>
		static void CookingBlock()
		{
			// If the prefab already loads, it is not built again.
			if (Resources.Load<GameObject>("Prefab/Minigames/Cooking/Cookingblock") != null) return;
			GameObject block = Resources.Prefab("Prefab/Minigames/Cooking/Cookingblock", "Cookingblock");
			Sprite(block, Collection("cooking", 90, 90, "cooking_block"), "cooking_block");
			block.AddComponent<BoxCollider>();
			block.AddComponent<AudioSource>();
			// A click on the block sends "ReleaseItem" to the block itself.
			tk2dButton release = block.AddComponent<tk2dButton>();
			release.targetObject = block;
			release.messageName = "ReleaseItem";
			CookingItem item = block.AddComponent<CookingItem>();
			item.greenSound = new AudioClip("pronto", 1f);
			item.redSoundOven = new AudioClip("queimou", 1f);
			item.redSoundFridge = new AudioClip("congelou", 1f);
			item.ascendEffectPrefab = AscendText("CookFeedback");
			Sprite(Obj("Sprite", block.transform, 0, 0, -1), Collection("cooking", 90, 90, "cooking_item"), "cooking_item");
			// Nests CookingTimer, Quad and Timer under the block, with a MeshRenderer only on the
			// innermost Timer.
			GameObject timer = Obj("Timer", Obj("Quad", Obj("CookingTimer", block.transform, 0, -50, -1).transform).transform);
			timer.AddComponent<MeshRenderer>();
			item.effectsAnimation = Obj("Effects", block.transform, 0, 0, -2);
			item.effectsAnimation.AddComponent<tk2dSpriteAnimator>();
			// The effects child is hidden until an effect plays.
			item.effectsAnimation.SetActive(false);
		}

		static void Board()
		{
			GameObject go = Obj("Board", null, 0, -100, 0);
			Match3Board board = go.AddComponent<Match3Board>();
			// The board component starts disabled.
			board.enabled = false;
			Sound(go, "shuffle", 1f);
			board.usellesIngredients = new List<BlockMatch3>();
			board.currentSortElements = new List<string>();
			board.sortable = new List<string>();

			GameObject tile = Asset("Tile");
			Sprite(tile, Collection("tiles", 60, 60, "tile"), "tile");
			GameObject block = Obj("block", tile.transform, 0, 0, -1);
			// The ingredient child is put on the "Block" layer and gets its own collider and
			// BlockMatch3. Its fire and fire-tile children start hidden.
			block.layer = LayerMask.NameToLayer("Block");
			Sprite(block, Ingredients(), "usellessIngredient");
			block.AddComponent<BoxCollider>();
			BlockMatch3 blockScript = block.AddComponent<BlockMatch3>();
			blockScript.fadeTime = 0.5f;
			blockScript.fireObject = Obj("Fire", block.transform, 0, 0, -1);
			blockScript.fireObject.SetActive(false);
			blockScript.fireTileObject = Obj("FireTile", block.transform, 0, 0, -1);
			blockScript.fireTileObject.SetActive(false);
			board.blockPrefab = tile;

			// The bounds copy at y -3000 uses the plain Block script on its child, not
			// BlockMatch3.
			GameObject bounds = board.blockPrefabForBounds = Obj("BlockBounds", null, 0, -3000);
			Sprite(bounds, Collection("tiles", 60, 60, "tile"), "tile");
			Obj("block", bounds.transform).AddComponent<Block>().fadeTime = 0.5f;
			// Find gets the "block" child created on the line above, by name.
			Sprite(bounds.transform.Find("block").gameObject, Ingredients(), "usellessIngredient");

			board.depthMask = Obj("DepthMask", go.transform, 0, 200, -3);
			Sprite(board.depthMask, Collection("mask", 400, 120, "mask"), "mask");
			board.shelf = Obj("Shelf", go.transform, 0, -160, -1);
			Sprite(board.shelf, Collection("shelf", 400, 60, "shelf", "shelf_4", "shelf_5"), "shelf");
			board.shuffleImg = Obj("Shuffle", go.transform, 0, 0, -20);
			Sprite(board.shuffleImg, Collection("shuffle", 300, 100, "shuffle"), "shuffle");
			// The shuffle image starts hidden.
			board.shuffleImg.SetActive(false);

			GameObject clearShelf = board.usellesIngredientsClearEffectPrefab = Asset("ShelfClearEffect");
			UsellessIngredientsClearEffect shelfEffect = clearShelf.AddComponent<UsellessIngredientsClearEffect>();
			shelfEffect.ascendText = Obj("AscendText", clearShelf.transform);
			shelfEffect.ascendText.AddComponent<TextMesh>();
			shelfEffect.ascendText.AddComponent<TextMeshFade>();

			// The clear effect prefab reuses the ingredient sprites and carries its smoke particle
			// prefab, "VeryGood" text and an animated child.
			GameObject effect = board.clearEffectPrefab = Asset("ClearEffect");
			Sprite(effect, Ingredients(), "usellessIngredient");
			ClearEffectMatch3 clear = effect.AddComponent<ClearEffectMatch3>();
			clear.timeToReach = 0.5f;
			clear.smokeEffect = Asset("Smoke");
			clear.smokeEffect.AddComponent<ParticleSystem>();
			clear.veryGoodTextPrefab = AscendText("VeryGood");
			GameObject anim = Obj("AnimEffect", effect.transform, 0, 0, -1);
			anim.AddComponent<MeshRenderer>();
			anim.AddComponent<tk2dSpriteAnimator>();

			GameObject movement = Obj("Movement");
			movement.AddComponent<Match3Movement>();
		}

		static void Tutorials()
		{
			GameObject go = Obj("Tutorial");
			TutorialController tutorial = go.AddComponent<TutorialController>();
			tutorial.tutorialScreens = new List<GameObject>();
			tutorial.screenHasBeenTriggered = new List<bool>();
			// Builds 17 screens, TutorialScreen1 to TutorialScreen17 with sprites tutorial_1 to
			// tutorial_17. The two lists grow together, so index i of screenHasBeenTriggered,
			// false at start, belongs to tutorialScreens[i].
			for (int i = 0; i < 17; i++)
			{
				GameObject screen = Asset("TutorialScreen" + (i + 1));
				Sprite(screen, Collection("tutorials", 500, 300, "tutorial_" + (i + 1)), "tutorial_" + (i + 1));
				screen.transform.localPosition = new Vector3(0, 0, -60);
				Obj("Animations", screen.transform);
				tutorial.tutorialScreens.Add(screen);
				tutorial.screenHasBeenTriggered.Add(false);
			}
		}

		static void InGameMenu()
		{
			// The menu button opens the pause menu, and it also owns the instructions pages and
			// their open and close messages.
			GameObject button = TkButton("ButtonMenu", null, 330, 400, Collection("buttons", 160, 70, "Menu"), "Menu", null, "MainMenu");
			InGameMenu menu = button.AddComponent<InGameMenu>();
			menu.instructions = Obj("Instructions", null, 0, 0, -80);
			InstructionsNavigation pages = menu.instructions.AddComponent<InstructionsNavigation>();
			pages.sprite = Sprite(menu.instructions, Collection("instructions_pages", 600, 800, "instructions_classic_1", "instructions_classic_2", "instructions_phosphorus", "instructions_match3"), "instructions_classic_1");
			pages.leftArrow = TkButton("InstructionsLeft", menu.instructions.transform, -300, 0, Collection("arrows", 60, 100, "arrow_left", "arrow_right"), "arrow_left", menu.instructions, "Previous");
			pages.rightArrow = TkButton("InstructionsRight", menu.instructions.transform, 300, 0, Collection("arrows", 60, 100, "arrow_left", "arrow_right"), "arrow_right", menu.instructions, "Next");
			// The sprite id array starts empty.
			pages.instructions_spriteID = new int[0];
			TkButton("CloseInstructions", menu.instructions.transform, 250, 350, Collection("buttons", 160, 70, "Close"), "Close", button, "CloseInstructions");
			menu.instructions.SetActive(false);

			// The pause panel prefab carries its own InGameMenu, which its Resume, Lobby and sound
			// buttons target. Help targets the menu button.
			GameObject panel = menu.menuPrefab = Screen("PauseMenu", "pause_menu");
			InGameMenu own = panel.AddComponent<InGameMenu>();
			Text("RecipeName", panel.transform, 0, 350);
			own.stage = Text("StageNumber", panel.transform, 0, 250);
			own.score = Text("BestScore", panel.transform, 0, 180);
			own.time = Text("BestTime", panel.transform, 0, 110);
			TkButton("Resume", panel.transform, 0, -50, Collection("buttons", 160, 70, "Resume"), "Resume", panel, "Resume");
			TkButton("Lobby", panel.transform, 0, -150, Collection("buttons", 160, 70, "Lobby"), "Lobby", panel, "GoToLobby");
			TkButton("Help", panel.transform, 0, -250, Collection("buttons", 160, 70, "Help"), "Help", button, "OpenInstructions");
			GameObject toggle = Obj("Sound", panel.transform, 0, -350, -1);
			Sprite(toggle, Collection("buttons", 160, 70, "Sound"), "Sound");
			toggle.AddComponent<BoxCollider>();
			tk2dUIToggleButton onOff = toggle.AddComponent<tk2dUIToggleButton>();
			onOff.onStateGO = Obj("onState", toggle.transform, 0, 0, -1);
			Sprite(onOff.onStateGO, Collection("buttons", 160, 70, "sound_on"), "sound_on");
			onOff.offStateGO = Obj("offState", toggle.transform, 0, 0, -1);
			Sprite(onOff.offStateGO, Collection("buttons", 160, 70, "sound_off"), "sound_off");
			// The sound toggle starts on, and a click sends "ToggleSound" to the panel.
			onOff.IsOn = true;
			tk2dUIItem item = toggle.AddComponent<tk2dUIItem>();
			item.sendMessageTarget = panel;
			item.SendMessageOnClickMethodName = "ToggleSound";
		}
	}
}
