// The host's scenes that choose a stage or show recipes: the book carousels, stage select, the
// recipe book and browser, the stage intro; and the DishManager prefab, filled from the game's
// dish list (src/Resources/Data/dishes.json).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The four stage ranges, one per book, in carousel order. Each string is also a book
		/// sprite name, and the count sets how many page sprites, book-reference buttons and
		/// recipe-book buttons are built. Each carousel gets its own copy of the list, so a change
		/// made through one carousel's list leaves this field as it is.
		/// </summary>
		static readonly List<string> bookRanges = new List<string> { "1_12", "13_18", "19_30", "31_39" };

		/// <summary>The DishManager prefab that Resources.Load("DishManager") gives, its dish list read from the data file.</summary>
		static DishManager DishManagerPrefab()
		{
			// When Resources.Load already finds a DishManager prefab, its component is returned as
			// it is and the data file is not read again. Otherwise a new prefab is made, a
			// DishManager is added, and that component is filled from the dish file.
			GameObject prefab = Resources.Load<GameObject>("DishManager");
			if (prefab != null) return prefab.GetComponent<DishManager>();
			prefab = Resources.Prefab("DishManager", "DishManager");
			DishManager manager = prefab.AddComponent<DishManager>();
			// A missing file, or a document whose top level is not a JSON object, throws here
			// before anything is returned. File.ReadAllText and JObject.Parse both throw in those
			// cases.
			Resources.Fill(JObject.Parse(File.ReadAllText(Path.Combine(Resources.Folder, "Data", "dishes.json"))), manager);
			return manager;
		}

		/// <summary>The dishes' art: one sprite a dish, and the locked recipe's.</summary>
		public static tk2dSpriteCollectionData Dishes()
		{
			// There is one 200 by 200 sprite per dish, in allDishes order, with "blockedRecipe"
			// always last. For two dishes whose sprite names are a and b, the names are a, b,
			// blockedRecipe, so the locked sprite exists even when the list is empty. RecipeSelect
			// reuses this name list for its instruction and infograph collections.
			return Collection("dishes", 200, 200, DishManagerPrefab().allDishes.Select(d => d.spriteName).Concat(new[] { "blockedRecipe" }).ToArray());
		}

		/// <summary>The ingredients' art: each ingredient of a recipe (blazing ones also as blazable), and the board's own pieces.</summary>
		public static tk2dSpriteCollectionData Ingredients()
		{
			// The query is lazy. Distinct runs over every ingredient of every recipe of every dish
			// and keeps each name once, in first-seen order. Nothing is evaluated until ToArray
			// below, and that call enumerates this sequence twice, once for the next line's
			// filter.
			IEnumerable<string> names = DishManagerPrefab().allDishes.SelectMany(d => d.recipes).SelectMany(r => r.ingredients).Distinct();
			// Each blazing ingredient gets a blazable counterpart, appended after all the plain
			// names. For ingredients a, b_blazing, a, the list becomes a, b_blazing, b_blazable.
			names = names.Concat(names.Where(n => n.EndsWith("_blazing")).Select(n => n.Replace("_blazing", "_blazable")));
			// Three board sprites that no recipe lists are appended last, so each exists in the 60
			// by 60 collection whatever the dish file holds.
			return Collection("ingredients", 60, 60, names.Concat(new[] { "usellessIngredient", "usellessIngredientResting", "phosphorus" }).ToArray());
		}

		/// <summary>
		/// DishManagerPrefab is called first, so the DishManager prefab exists before the
		/// LevelManager component is added. Its return value is not kept.
		/// </summary>
		static void LevelManager()
		{
			DishManagerPrefab();
			Obj("LevelManager").AddComponent<LevelManager>();
		}

		/// <summary>The carousel of books with one page button each; a click on a book sends bookMessage.</summary>
		static RecipeBookStageSelect Carousel(string bookMessage, string analytics)
		{
			// Builds the carousel object at the origin and wires its fields. The books are placed
			// under "Books", the page buttons under "Pages", and the text "MyRate" sits above
			// them.
			GameObject go = Obj("Carousel", null, 0, 0, 0);
			RecipeBookStageSelect carousel = go.AddComponent<RecipeBookStageSelect>();
			carousel.bookStageRangeSelect = new List<string>(bookRanges);
			carousel.buttons = new List<tk2dUIToggleButton>();
			carousel.analyticsBasicCall = analytics;
			carousel.maxTime = 1f;
			carousel.bg = Obj("BookBackground", go.transform, 0, -20, 10);
			Sprite(carousel.bg, Collection("carousel", 600, 700, "book_background"), "book_background");
			carousel.rotationer = Obj("Books", go.transform).transform;
			carousel.rotationerButtons = Obj("Pages", go.transform, 0, -420, -5).transform;
			// Both arrows build the same two-sprite "arrows" collection, and the sprite name picks
			// the direction. Their last two arguments pass the carousel's own object and the
			// message name.
			carousel.leftArrow = TkButton("LeftArrow", go.transform, -330, -20, Collection("arrows", 60, 100, "arrow_left", "arrow_right"), "arrow_left", go, "Previous");
			carousel.rightArrow = TkButton("RightArrow", go.transform, 330, -20, Collection("arrows", 60, 100, "arrow_left", "arrow_right"), "arrow_right", go, "Next");
			carousel.myRate = Text("MyRate", go.transform, 0, 380);

			// The book prefab uses a collection with one sprite per range and starts on the first
			// range's sprite. Its collider lets the tk2dButton receive clicks, and the button's
			// message is whatever the caller passes: "StageSelect" from the lobby, "RecipeSelect"
			// from the recipe books.
			GameObject book = Asset("Book");
			Sprite(book, Collection("books", 400, 520, bookRanges.ToArray()), "1_12");
			book.AddComponent<BoxCollider>();
			book.AddComponent<tk2dButton>().messageName = bookMessage;
			// Each book carries a lock child with its own sprite, unlock sound and a "Sparks"
			// particle object.
			GameObject lockObject = Obj("Lock", book.transform, 0, 0, -1);
			Sprite(lockObject, Collection("lock", 120, 120, "lock"), "lock");
			lockObject.AddComponent<AudioSource>().clip = new AudioClip("unlock", 1f);
			Obj("Sparks", lockObject.transform).AddComponent<ParticleSystem>();
			carousel.bookPrefab = book;

			// The index i, not the range string, names the sprites. For four ranges this gives
			// pageselect_1 to pageselect_4, then pageselect_1_selected to pageselect_4_selected,
			// eight sprites in all.
			tk2dSpriteCollectionData pages = Collection("pages", 80, 80, bookRanges.Select((r, i) => "pageselect_" + (i + 1)).Concat(bookRanges.Select((r, i) => "pageselect_" + (i + 1) + "_selected")).ToArray());
			// A separate copy with the page button's first sprite, kept apart from the real button
			// prefab and parked well below the books at y -600.
			carousel.buttonPrefabToCalculateBounds = Obj("PageBounds", go.transform, 0, -600);
			Sprite(carousel.buttonPrefabToCalculateBounds, pages, "pageselect_1");
			// The page button prefab is a toggle with two sprite children for its on and off
			// states. A click sends "ChangeCurrentBook" to the carousel's object.
			GameObject page = carousel.buttonPrefab = Obj("Page", go.transform, 0, -600);
			Sprite(page, pages, "pageselect_1");
			page.AddComponent<BoxCollider>();
			tk2dUIToggleButton toggle = page.AddComponent<tk2dUIToggleButton>();
			toggle.onStateGO = Obj("onState", page.transform, 0, 0, -1);
			Sprite(toggle.onStateGO, pages, "pageselect_1");
			toggle.offStateGO = Obj("offState", page.transform, 0, 0, -1);
			Sprite(toggle.offStateGO, pages, "pageselect_1_selected");
			tk2dUIItem item = page.AddComponent<tk2dUIItem>();
			item.sendMessageTarget = go;
			item.SendMessageOnClickMethodName = "ChangeCurrentBook";
			return carousel;
		}

		/// <summary>
		/// Builds the lobby: the level manager, the stage-select carousel, and a row of book
		/// reference buttons below it.
		/// </summary>
		static bool LobbyBooks()
		{
			LevelManager();
			RecipeBookStageSelect carousel = Carousel("StageSelect", "/jogar/livro-");
			for (int i = 0; i < bookRanges.Count; i++)
			{
				// x = -150 + 100 * i gives -150, -50, 50 and 150 for the four books, a row centred
				// on 0.
				GameObject go = TkButton("BookRef" + (i + 1), null, -150 + 100 * i, -480, Collection("bookrefs", 80, 40, "bookref"), "bookref", null, "Select");
				BookRef bookRef = go.AddComponent<BookRef>();
				bookRef.bookManager = carousel;
				bookRef.bookImage = go.AddComponent<Image>();
				// The id is zero-based, so id i matches the index of bookRanges[i].
				bookRef.id = i;
			}
			return true;
		}

		/// <summary>
		/// Builds the stage grid scene, with a select screen and a ranking screen under one
		/// StageSelectManager.
		/// </summary>
		static bool StageSelect()
		{
			Camera();
			LevelManager();
			GameObject go = Obj("StageSelect");
			StageSelectManager manager = go.AddComponent<StageSelectManager>();
			// The scene's debug setting: GAME_DEBUG=1 draws the buttons that unlock, lock or erase.
			manager.debug = System.Environment.GetEnvironmentVariable("GAME_DEBUG") == "1";
			manager.selectScreen = Obj("SelectScreen", go.transform);
			manager.rankingScreen = Obj("RankingScreen", go.transform);
			Text("Title", manager.rankingScreen.transform, 0, 400);
			// The ranking screen is built with its title and then hidden, so only the select
			// screen shows at start.
			manager.rankingScreen.SetActive(false);
			manager.stageButtonsArea = Obj("Stages", manager.selectScreen.transform, -280, 300).transform;
			manager.rateTextMine = Text("RateMine", manager.selectScreen.transform, -40, 450);
			manager.rateTextTotal = Text("RateTotal", manager.selectScreen.transform, 40, 450);

			tk2dSpriteCollectionData buttons = Collection("stage_buttons", 130, 130, "stage_button_1", "stage_button_2", "stage_button_3", "stage_button_4");
			tk2dSpriteCollectionData hats = Collection("hats", 130, 40, "block_hats_bg_0", "block_hats_bg_1", "block_hats_bg_2", "block_hats_bg_3");
			// The open-stage button prefab sends "SetStage" when clicked. Its three children are
			// the rating hat 85 units below, the dish image in front, and a background behind at z
			// 1.
			GameObject open = manager.stageButtonPrefab = TkButton(Asset("StageButton"), buttons, "stage_button_1", null, "SetStage");
			open.AddComponent<StageButton>();
			open.AddComponent<Animator>();
			Sprite(Obj("StageRate", open.transform, 0, -85, -1), hats, "block_hats_bg_0");
			Sprite(Obj("ButtonRecipe", open.transform, 0, 0, -1), Dishes(), "blockedRecipe");
			Sprite(Obj("ButtonBg", open.transform, 0, 0, 1), buttons, "stage_button_1");

			// The locked button is built without TkButton, so it sends no click message. Its lock
			// sprite sits on a child with the same "StageRate" name as the open button's hat
			// child.
			GameObject locked = manager.lockedStageButton = Asset("LockedStageButton");
			Sprite(locked, buttons, "stage_button_1");
			Sprite(Obj("StageRate", locked.transform, 0, -85, -1), Collection("lock", 120, 120, "lock"), "lock");
			return true;
		}

		/// <summary>
		/// Unlike LobbyBooks, this builds no level manager. The carousel's books send
		/// "RecipeSelect", and the carousel is not kept here.
		/// </summary>
		static bool RecipesBookSelect()
		{
			Camera();
			Carousel("RecipeSelect", "/receitas/livro-");
			GameObject go = Obj("RecipeBooks");
			go.AddComponent<RecipeBookRecipeSelect>().bookStageRangeSelect = new List<string>(bookRanges);
			for (int i = 0; i < bookRanges.Count; i++)
			{
				// The same -150 + 100 * i spacing as the lobby row, but at the top of the screen
				// (y 450).
				GameObject button = Obj("RecipeBook" + (i + 1), go.transform, -150 + 100 * i, 450, -1);
				Sprite(button, Collection("bookrefs", 80, 40, "bookref"), "bookref");
				button.AddComponent<BoxCollider>();
				tk2dUIItem item = button.AddComponent<tk2dUIItem>();
				item.sendMessageTarget = go;
				item.SendMessageOnClickMethodName = "RecipeSelect";
				// The zero-based book index goes with the "RecipeSelect" message sent to the
				// RecipeBooks object.
				item.parameter = i;
			}
			return true;
		}

		/// <summary>
		/// Builds the recipe grid and a single recipe screen. The screen starts hidden under the
		/// RecipeSelectManager and is opened from the grid.
		/// </summary>
		static bool RecipeSelect()
		{
			Camera();
			LevelManager();
			GameObject go = Obj("RecipeSelect");
			RecipeSelectManager manager = go.AddComponent<RecipeSelectManager>();
			manager.prefixAlertGA = "/receitas";
			manager.stageButtonsArea = Obj("Recipes", go.transform, -280, 300).transform;
			tk2dSpriteCollectionData frames = Collection("recipe_buttons", 130, 130, "recipe_button_1", "recipe_button_2", "recipe_button_3");
			GameObject open = manager.recipeButtonPrefab = TkButton(Asset("RecipeButton"), frames, "recipe_button_1", null, "SetRecipe");
			open.AddComponent<RecipeButton>();
			Sprite(Obj("ButtonRecipe", open.transform, 0, 0, -1), Dishes(), "blockedRecipe");
			Text("RecipeName", open.transform, 0, -80);
			// The locked recipe button has no click message, only the frame and a lock child.
			GameObject locked = manager.lockedRecipeButton = Asset("LockedRecipeButton");
			Sprite(locked, frames, "recipe_button_1");
			Sprite(Obj("Lock", locked.transform, 0, 0, -1), Collection("lock", 120, 120, "lock"), "lock");

			// The single-recipe screen is built at z -50 and hidden at the end of setup.
			GameObject screen = manager.individualRecipeScreen = Obj("RecipeScreen", go.transform, 0, 0, -50);
			CurrentRecipeInfoScreen info = screen.AddComponent<CurrentRecipeInfoScreen>();
			info.tittle = Sprite(Obj("Title", screen.transform, 0, 400, -1), Dishes(), "blockedRecipe");
			// The instruction and infograph collections take their sprite names from the dish
			// collection: every dish sprite plus blockedRecipe. So each dish has an instruction
			// sprite and an infograph sprite under its own name.
			info.instruction = Sprite(Obj("Instruction", screen.transform, 0, -100, -1), Collection("instructions", 600, 700, Dishes().spriteDefinitions.Select(d => d.name).ToArray()), "blockedRecipe");
			info.image = Sprite(Obj("Image", screen.transform, 0, 200, -1), Dishes(), "blockedRecipe");
			info.infoGraph = Sprite(Obj("InfoGraph", screen.transform, 0, 0, -5), Collection("infographs", 700, 900, Dishes().spriteDefinitions.Select(d => d.name).ToArray()), "blockedRecipe");
			// A collider on the infograph lets it take clicks.
			info.infoGraph.gameObject.AddComponent<BoxCollider>();
			// The close button is pushed a further 10 units along -z after it is built.
			TkButton("CloseRecipe", screen.transform, 300, 450, Collection("arrows", 60, 100, "arrow_left", "arrow_right"), "arrow_left", screen, "Close").transform.Translate(0, 0, -10);
			TkButton("ShowInfoGraph", screen.transform, 250, 200, Collection("recipe_buttons", 130, 130, "recipe_button_2"), "recipe_button_2", go, "ShowInfoGraph");
			manager.leftArrow = TkButton("PreviousRecipe", screen.transform, -330, 0, Collection("arrows", 60, 100, "arrow_left", "arrow_right"), "arrow_left", go, "Previous");
			manager.rightArrow = TkButton("NextRecipe", screen.transform, 330, 0, Collection("arrows", 60, 100, "arrow_left", "arrow_right"), "arrow_right", go, "Next");
			// Two scroll areas are built, but only A is handed to the info screen. B is known only
			// to the manager.
			manager.scrollAreaA = Obj("ScrollA", screen.transform);
			info.scrollArea = manager.scrollAreaA.AddComponent<tk2dUIScrollableArea>();
			manager.scrollAreaB = Obj("ScrollB", screen.transform);
			manager.scrollAreaB.AddComponent<tk2dUIScrollableArea>();
			// The same dish image sprite is shared by the manager, the info screen and the
			// SaveImageManager.
			manager.infoImage = info.image;
			screen.AddComponent<SaveImageManager>().sprite = info.image;
			screen.SetActive(false);
			TkButton("BackToBooks", go.transform, -330, 450, Collection("arrows", 60, 100, "arrow_left", "arrow_right"), "arrow_left", go, "GoToRecipesBookSelect");
			Obj("DebugConsole").AddComponent<DebugConsole>();
			return true;
		}

		/// <summary>An ingredient block: a frame with the ingredient's sprite and its name.</summary>
		static GameObject IngredientBlock(string path)
		{
			GameObject block = Resources.Prefab(path, "IngredientBlock");
			Sprite(block, Collection("frames", 70, 70, "ingredient_frame"), "ingredient_frame");
			Sprite(Obj("ingredient", block.transform, 0, 0, -1), Ingredients(), "usellessIngredient");
			Text("Name", block.transform, 0, -40);
			return block;
		}

		/// <summary>The dish blocks: of the recipe screens (the dish's image, its name, and a row of ingredients a
		/// step), and of the recipe bar in play (image, name and step counter).</summary>
		static void DishBlockDisplay()
		{
			// Only the DishBlockDisplay prefab is checked. Both prefabs are built in the same
			// call, so when it loads, DishBlock is taken to exist too and neither is built again.
			// Recipes and GameScene both call this.
			if (Resources.Load<GameObject>("Prefab/Core/DishBlockDisplay") != null) return;
			GameObject block = Resources.Prefab("Prefab/Core/DishBlockDisplay", "DishBlockDisplay");
			Sprite(Obj("Image", block.transform, -150, 0, -1), Dishes(), "blockedRecipe");
			Text("Name", block.transform, -150, -120);
			// An empty container at x 0, right of the image and name, that the recipe screens fill
			// with ingredient rows.
			Obj("Recipes", block.transform, 0, 0, -1);
			block = Resources.Prefab("Prefab/Core/DishBlock", "DishBlock");
			Sprite(Obj("Image", block.transform, 0, 0, -1), Dishes(), "blockedRecipe");
			Text("Name", block.transform, 0, -80);
			// The step counter text gets a MeshRenderer added to its object.
			Text("RecipeStage", block.transform, 0, -110).gameObject.AddComponent<MeshRenderer>();
		}

		/// <summary>
		/// The dish data and the dish block prefabs are made ready before the manager that uses
		/// them is added.
		/// </summary>
		static bool Recipes()
		{
			Camera();
			DishManagerPrefab();
			DishBlockDisplay();
			GameObject go = Obj("Recipes");
			RecipesScenesManager manager = go.AddComponent<RecipesScenesManager>();
			manager.ingredientBlockPrefab = IngredientBlock(null);
			manager.introScreenDisplay = Obj("RecipeDisplay", go.transform);
			manager.introScreenRecipeCurPos = Obj("RecipePosition", go.transform, -50, 100, -2).transform;
			// One column, so the recipe rows stack under RecipePosition.
			manager.introScreenColumns = 1;
			TkButton("PreviousDish", go.transform, -330, -400, Collection("arrows", 60, 100, "arrow_left", "arrow_right"), "arrow_left", go, "Previous");
			TkButton("NextDish", go.transform, 330, -400, Collection("arrows", 60, 100, "arrow_left", "arrow_right"), "arrow_right", go, "Next");
			return true;
		}

		/// <summary>
		/// Pairs a character's sprite, made from its name, with the line the intro shows for that
		/// character.
		/// </summary>
		static IntroScreen.Character Character(string name, string introduction)
		{
			return new IntroScreen.Character { image = new UnityEngine.Sprite(name), introduction = introduction };
		}

		/// <summary>
		/// The intro uses UnityEngine.UI Image and Text components, not the tk2d sprites the other
		/// scenes use.
		/// </summary>
		static bool Intro()
		{
			Camera();
			GameObject go = Obj("Intro");
			IntroScreen intro = go.AddComponent<IntroScreen>();
			intro.recipeImage = Obj("RecipeImage", go.transform, 0, 300).AddComponent<Image>();
			intro.recipeName = Obj("RecipeName", go.transform, 0, 150).AddComponent<UnityEngine.UI.Text>();
			intro.recipeIntro = Obj("Introduction", go.transform, 0, 50).AddComponent<UnityEngine.UI.Text>();
			intro.charImage = Obj("Character", go.transform, -250, 50).AddComponent<Image>();
			intro.charDefault = Character("character_default", "Vamos cozinhar!");
			intro.charEdu = Character("character_edu", "Oi, eu sou o Edu! Vamos preparar esta receita juntos.");
			intro.charLuigi = Character("character_luigi", "Ciao! Eu sou o Luigi. Hoje a cozinha é nossa.");
			intro.charLuisa = Character("character_luisa", "Olá, eu sou a Luisa! Separe os ingredientes.");
			GameObject block = Obj("IngredientTemplate", go.transform);
			GameObject background = Obj("Background", block.transform);
			Obj("Image", background.transform).AddComponent<Image>();
			Obj("Name", background.transform).AddComponent<UnityEngine.UI.Text>();
			// The ingredient template is hidden, with an image and a name under its background.
			block.SetActive(false);
			// The two members are set by name, in name-value pairs: the hidden template and the
			// "Ingredients" parent at y -200.
			Fields.Set(intro, "ingredientBlock", block, "ingredientParent", Obj("Ingredients", go.transform, 0, -200).transform);
			return true;
		}
	}
}
