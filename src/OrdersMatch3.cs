/*
 * Sets up and runs the recipe side of a match-3 stage. StartGame measures the ingredient block
 * prefab, computes recipeScoreWorth and calls BuildBoard. BuildBoard toggles the scenery for
 * stageDish, creates the dish card and ingredient icons for the current recipe, collects the block
 * types, sizes Board, and dims a random set of icons as missing ingredients.
 * CheckIfMatchIsMissingIngredient restores a dimmed icon when given its sprite name, and SetOrder
 * scores a match by its size after the fade delay. Update rebuilds when the state is BUILD; while
 * RUNNING it refreshes the score text, the timer sound and the cooking queue layout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OrdersMatch3 : Orders{


	/// <summary>
	/// Filled by PickMissingIngredients; the icons for these names stay dimmed until a matching
	/// sprite name is reported.
	/// </summary>
	public List<string> missingIngredients;

	/// <summary>
	/// Set in Awake alongside the base-class instance, so callers can reach members that only this
	/// subclass has.
	/// </summary>
	public static OrdersMatch3 instanceSon;

	public GameObject shelfObject;

	public GameObject bgSize1Object;
	public GameObject bgSize2Object;

	public GameObject bgUpIngredientsRef;


	void Awake(){
		instance = this;
		instanceSon = this;

		CreateIndredientsDictionary ();
	}

	void addItens(int qtd) {
		for (int i = 0; i < qtd; i++) {
			// Each new item goes right of those already queued, at queue count * (prefab width +
			// 5). With width 40, the third item lands 90 units right of the anchor.
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Minigames/Cooking/Cookingblock"), CookingMinigameBlocksPosition.position + new Vector3(CookingQueue.Count * (cookingBlockPrefab.GetComponent<Renderer>().bounds.size.x + 5), 0, 0), Quaternion.identity);
			obj.transform.SetParent(scrollableArea);
			CookingQueue.Add(obj);
		}
	}

	public void StartGame(){
		// The block size comes from the prefab renderer's world bounds and drives the icon layout
		// in CreateIngredientBlocks.
		blockWidth = ingredientBlockPrefab.GetComponent<Renderer>().bounds.max.x - ingredientBlockPrefab.GetComponent<Renderer>().bounds.min.x;
		blockHeight = ingredientBlockPrefab.GetComponent<Renderer>().bounds.max.y - ingredientBlockPrefab.GetComponent<Renderer>().bounds.min.y;
		CookingQueue = new List<GameObject>();

		// Must exist before BuildBoard, because RebuildLevelBlocks adds to it.
		Board.instance.allStageBlockTypes = new List<string>();


		int totalCount = 0;
		foreach(Recipe recipe in stageDish.recipes) {
			totalCount += recipe.ingredients.Count;
		}

		// Equals totalCount * stageScoreMultiplier * (1 + recipeScoreMultiplier), cut to an int.
		// For example, 12 ingredients, a multiplier of 2 and a recipe multiplier of 0.5 give 24 +
		// 12 = 36.
		recipeScoreWorth = (int) (totalCount * stageScoreMultiplier + (totalCount * stageScoreMultiplier) * recipeScoreMultiplier);

		BuildBoard ();
	}


	/// <summary>
	/// Optional scene objects are toggled only when they are assigned. The icons are built before
	/// PickMissingIngredients dims some of them, and the board is enabled only after its size and
	/// block types are set.
	/// </summary>
	void BuildBoard(){
		if (shelfObject) {
			shelfObject.SetActive (stageDish.hasShelf);
		}
		if (bgUpIngredientsRef) {
			bgUpIngredientsRef.SetActive (stageDish.hasShelf);
		}

		if (bgSize1Object) {
			bgSize1Object.SetActive(stageDish.bgSize == Dish.BGSize.SIZE_1);
		}
		if (bgSize2Object) {
			bgSize2Object.SetActive(stageDish.bgSize == Dish.BGSize.SIZE_2);
		}

		PopulateInitialDishes ();
		RebuildLevelBlocks ();
		Board.instance.rows = stageDish.stageRows;
		Board.instance.cols = stageDish.stageCols;
		Match3Board.instanceSon.maximumUnmatchebleElements = stageDish.unmatchableBLocks;
		Match3Board.instanceSon.minCurrentSortElements = stageDish.differentIngredientsInBoard;
		Board.instance.enabled = true;
		PickMissingIngredients();
	}

	private void PickMissingIngredients() {
		List<string> currentIngredientsForDish = new List<string> (currentDish.recipe.ingredients);
		// Draws without replacement from a copy of the recipe, stopping at totalMissingIngredients
		// or when the copy runs out. A 4-ingredient recipe with the default of 6 yields all 4
		// names.
		for (int i = 0; i < totalMissingIngredients && currentIngredientsForDish.Count > 0; i++) {
			int currentIndex = UnityEngine.Random.Range (0, currentIngredientsForDish.Count);
			missingIngredients.Add (currentIngredientsForDish[currentIndex]);
			currentIngredientsForDish.RemoveAt (currentIndex);
		}
		foreach (string sprite in missingIngredients) {
			// Only the first icon with that sprite name is set to half alpha; an alpha below 1
			// later marks it as still missing.
			foreach (GameObject go in currentBlocks) {
				if (go.transform.FindChild ("ingredient").GetComponent<tk2dSprite> ().CurrentSprite.name == sprite) {
					go.transform.FindChild ("ingredient").GetComponent<tk2dSprite> ().color = new Color (0, 0, 0, 0.5f);
					break;
				}
			}
		}
	}

	private void RebuildLevelBlocks() {
		// Collects each distinct ingredient across all stage recipes, in first-seen order.
		foreach (Recipe recipe in stageDish.recipes) {
			foreach(string ingredient in recipe.ingredients) {

				if (!Board.instance.allStageBlockTypes.Contains (ingredient)) {
					Board.instance.allStageBlockTypes.Add (ingredient);
				}


			}
			
		}
	}

	public void PopulateInitialDishes(){
		if (currentDish != null) {
			// Destroys the previous dish card before currentDish is replaced.
			Destroy (currentDish.DishBlock);
		}
		currentDish = new Orders.ActiveRecipeStage ();
		currentDish.recipe = stageDish.recipes [currentReceiptStage];
		PopulateActiveDish (blockWidth, blockHeight);

	}


	private void PopulateActiveDish(float blockWidth, float blockHeight) {
		GameObject currentDishBlock = Instantiate (Resources.Load ("Prefab/Core/DishBlock"), initialPosition.position, initialPosition.transform.rotation) as GameObject;
		currentDish.DishBlock = currentDishBlock;
		currentDishBlock.transform.FindChild ("Image").GetComponent<tk2dSprite> ().SetSprite (stageDish.spriteName);
		currentDishBlock.transform.FindChild ("Name").GetComponent<tk2dTextMesh> ().text = stageDish.name;
		currentDishBlock.transform.FindChild ("Name").GetComponent<tk2dTextMesh> ().Commit ();

		if (currentBlocks != null) {
			foreach (GameObject go in currentBlocks)
				Destroy (go);
		}
		currentBlocks = new List<GameObject> ();
		int i = 0;
		int j = 0;

		int columnMax = LevelManager.instance.dishManagerOb.GetComponent<DishManager>().GetCurrentBookSettings().ingameUI_ingredientesMaxColumn;

		// i is the column and j the row. i wraps only after reaching columnMax, so each row holds
		// columnMax + 1 icons: with columnMax 3, icons 0 to 3 fill row 0 and icon 4 starts row 1.
		foreach (string item in currentDish.recipe.ingredients) {
			currentBlocks.Add(CreateIngredientBlocks(blockWidth, blockHeight, i, j, item));
			if ( i >= columnMax) {
				i = 0;
				j++;
			} else {
				i++;
			}
		}

		currentDish.enabled = true;
	}

	private GameObject CreateIngredientBlocks(float blockWidth, float blockHeight, int i, int j, string item) {
	
		Vector2 distanceOffset = LevelManager.instance.dishManagerOb.GetComponent<DishManager> ().GetCurrentBookSettings ().ingameUI_ingredientesDistanceOffset;
		GameObject block = (GameObject)Instantiate (ingredientBlockPrefab, initialRecipeBlockPositionIngame.position, Quaternion.identity);
		block.transform.FindChild ("ingredient").GetComponent<tk2dSprite> ().SetSprite (item);
		// Each step adds the block size, a 2-unit gap and the book offset: x = i * (blockWidth + 2
		// + offset.x) and y = -j * (blockHeight + 2 + offset.y), so rows stack downward.
		block.transform.Translate (blockWidth * i + 2 * i + distanceOffset.x * i, -j * blockHeight + j * -2 - distanceOffset.y * j, 0);
	
		block.name = "ingredient_" + item;
		return block;
	}

	private GameObject CreateIngredientBlocksDisplay(Transform cd, string item, Vector3 position) {

		GameObject block = (GameObject)Instantiate (ingredientBlockDisplayPrefab, position, Quaternion.Euler(0,0,0));
		block.transform.FindChild ("ingredient").GetComponent<tk2dSprite> ().SetSprite (item);
		// Parented under the Recipes child of cd, with its label looked up in ingredientNames by
		// the sprite key.
		block.transform.SetParent (cd.transform.FindChild ("Recipes").transform);
		block.GetComponentInChildren<tk2dTextMesh> ().text = ingredientNames [item];
		block.GetComponentInChildren<tk2dTextMesh> ().Commit ();

		block.name = "ingredient_" + item;
		return block;
	}

	public string GetBlazingName (string item)
	{
		// Replaces a final underscore-separated part "blazable" with "blazing" and rejoins the
		// parts, so meat_blazable becomes meat_blazing; any other name comes back unchanged.
		string[] cutKeys = item.Split ('_');
		
		if (cutKeys.Length > 0 && cutKeys [cutKeys.Length - 1] == "blazable")
		{
			cutKeys [cutKeys.Length - 1] = "blazing";
			item = cutKeys [0];
			for (int i = 1; i < cutKeys.Length; i++) {
				item += "_" + cutKeys [i];
			}
		}
		return item;
	}

	public string GetBlazableName (string item)
	{
		// Does the reverse of GetBlazingName: a final "blazing" part becomes "blazable".
		string[] cutKeys = item.Split ('_');
		
		if (cutKeys.Length > 0 && cutKeys [cutKeys.Length - 1] == "blazing")
		{
			cutKeys [cutKeys.Length - 1] = "blazable";
			item = cutKeys[0];
			for (int i = 1; i < cutKeys.Length; i++) {
				item += "_" + cutKeys[i];
			}
		}
		return item;
	}



	public void SetOrder(int total) {
		// Starts the coroutine by name, so the score is added only after the block fade time has
		// passed.
		StartCoroutine ("WaitToClearMatches", total);
	}

	IEnumerator WaitToClearMatches(int total) {
		yield return new WaitForSeconds (Board.instance.blockPrefabForBounds.GetComponentInChildren<Block> ().fadeTime);

		// Runs of 3 to 6 blocks score their match field; any other total adds nothing.
		switch (total) {
		case 3:
			UpdateScore (match3Score);
			break;
		case 4:
			UpdateScore (match4Score);
			break;
		case 5:
			UpdateScore (match5Score);
			break;
		case 6:
			UpdateScore (match6Score);
			break;
		}

	}


	public void CheckIfMatchIsMissingIngredient(string spriteName) {
		foreach (string sprite in missingIngredients) {
			if (sprite == spriteName) {
				foreach (GameObject go in currentBlocks) {
					// Only the first icon with this sprite counts. The method returns after it
					// whether or not it was dimmed, so a repeat match of an ingredient already
					// restored awards nothing.
					if (go.transform.FindChild ("ingredient").GetComponent<tk2dSprite> ().CurrentSprite.name == spriteName) {

						if (go.transform.FindChild ("ingredient").GetComponent<tk2dSprite> ().color.a < 1) {
							go.transform.FindChild ("ingredient").GetComponent<tk2dSprite> ().color = new Color (1, 1, 1, 1);
							// Restoring full alpha marks the ingredient as found and informs
							// Match3Board before the bonus is added. The completion bonus follows
							// once no dimmed icon remains.
							Match3Board.instanceSon.UpdateCurrentSortList (spriteName);
							UpdateScore (bonus);
							if (FoundAllIngredients ()) {
								UpdateScore (bonusForCompletingMissingIngredients);
							}
						}
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns true when no icon is below full alpha, which includes an empty list.
	/// </summary>
	public bool FoundAllIngredients() {
		foreach (GameObject go in currentBlocks) {
			Color color = go.transform.FindChild ("ingredient").GetComponent<tk2dSprite> ().color;
			if (color.a < 1)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Tests for exactly alpha 1, the value that CheckIfMatchIsMissingIngredient restores.
	/// </summary>
	public bool FoundAIngredient() {
		foreach (GameObject go in currentBlocks) {
			Color color = go.transform.FindChild ("ingredient").GetComponent<tk2dSprite> ().color;
			if (color.a == 1) {
				return true;
			}
		}
		return false;
	}

	public Vector3 GetCurPositionToMoveTo( string spriteT)
	{
		// A name in the blazable form is turned into the blazing form before it is compared with
		// icon sprite names. The fallback reads the first icon, so currentBlocks must not be
		// empty.
		spriteT = GetBlazingName (spriteT);
		foreach(GameObject obj in currentBlocks) {
			if(spriteT == obj.transform.FindChild("ingredient").GetComponent<tk2dSprite>().CurrentSprite.name)
				return obj.transform.position;
		}

		return currentBlocks[0].transform.position;
	}

	private void HideRecipe(Orders.ActiveRecipeStage currentDish){
		// Deactivating first hides the card at once, because Destroy only takes effect at the end
		// of the frame.
		currentDish.DishBlock.SetActive (false);
		Destroy (currentDish.DishBlock);
		currentDish.enabled = false;
	}

	public void CreateNewReceipt(Orders.ActiveRecipeStage cd){
		int i = 0;
		int j = 0;
		// Keeps the dish card and rebuilds only the icons for the recipe at currentReceiptStage;
		// here rows wrap after 8 icons, when i reaches 7.
		currentDish.recipe = stageDish.recipes [currentReceiptStage];
		if (currentBlocks != null) {
			foreach (GameObject go in currentBlocks)
				Destroy (go);
		}
		currentBlocks = new List<GameObject> ();
		foreach (string item in currentDish.recipe.ingredients) {
			currentBlocks.Add(CreateIngredientBlocks(blockWidth, blockHeight, i, j, item));
			if (i >= 7) {
				i = 0;
				j++;
			} else {
				i++;
			}
		}

	}

	void Update(){
		// Switching to LOADING before BuildBoard makes the rebuild run once for each BUILD
		// request.
		if (GameManager.instance.state == GameManager.State.BUILD) {
			GameManager.instance.state = GameManager.State.LOADING;
			BuildBoard ();
		}
		if (GameManager.instance.state == GameManager.State.RUNNING) {
			//Atualizar moedas
			scoreText.text = "" + score;
			scoreText.Commit ();
			bool flagTimer = false;
			foreach (GameObject obj in CookingQueue) {
				if (obj.GetComponent<CookingItem> ().timerColor == Color.yellow) {
					flagTimer = true;
					break;
				}
			}

			// The sound plays while any cooking item's timer is yellow; the isPlaying test stops
			// it from restarting every frame.
			if (flagTimer && !GetComponent<AudioSource> ().isPlaying) {
				GetComponent<AudioSource> ().Play ();
			} else if (!flagTimer) {
				GetComponent<AudioSource> ().Stop ();
			}
			for (int i = 0; i < CookingQueue.Count; i++) {
				float xPos = CookingMinigameBlocksPosition.position.x + (cookingBlockPrefab.GetComponent<Renderer> ().bounds.size.x * i + 5 * i);
				if (CookingQueue [i].transform.position.x != xPos) {
					// Each frame closes 40% of the gap to the item's slot, so a 10-unit gap
					// becomes 6 and then 3.6.
					CookingQueue [i].transform.position = Vector3.Lerp (CookingQueue [i].transform.position, new Vector3 (xPos, CookingMinigameBlocksPosition.position.y, CookingMinigameBlocksPosition.position.z), 0.4f);

				}
			}
		}
	}


	public float bonus = 100;

	public int match3Score = 10;
	public int match4Score = 30;
	public int match5Score = 100;
	public int match6Score = 300;

	public int bonusForCompletingMissingIngredients = 1000;

	/// <summary>
	/// The upper limit on how many recipe ingredients PickMissingIngredients hides.
	/// </summary>
	public int totalMissingIngredients = 6;

	public void Close() {
		introScreenDisplay.SetActive (false);
		GameManager.instance.state = GameManager.State.RUNNING;
		Time.timeScale = 1f;
	}

	public void Back() {
		Application.LoadLevel ("StageSelect");
	}

}
