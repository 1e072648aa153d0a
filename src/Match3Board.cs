/*
 * Builds and runs the match-three grid. Start lays out a (rows + 1) by cols array of blocks, where
 * row 0 is the row in which replacement blocks are instantiated and sits above the rows that are
 * scanned. It then gives every cell a sprite from a small rotating batch of the stage's block
 * types, steering away from three in a line. Each frame in the running state, Update refills empty
 * row-0 cells and marks every run of three or more found downward or rightward in rows 1 to rows,
 * extended into L or T shapes. It also tests whether any neighbour swap could still make a run,
 * re-sorts the whole board when none can, and hands the useless ingredients to a clear effect once
 * they cover every column. Matched runs go to OrdersMatch3.SetOrder and to the inherited
 * FillClearEffect, while the board array, the batch lists, firstSort and the useless-block count
 * are shared by all of these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Match3Board : Board
{
	/// <summary>
	/// Sprite name for immobile blocks that SortType places on the stage's blazing-ingredient
	/// cells; a run made only of it is thrown away, but it is pulled into a run of a blazable
	/// ingredient that touches it.
	/// </summary>
	private const string phosphorusAssetName = "phosphorus";

	// Object used to instantiate block
	public GameObject blockPrefab;

	/// <summary>
	/// Set in Awake together with Board.instance, so both statics point at the same object.
	/// </summary>
	public static Match3Board instanceSon;

	// Number of usellesIngredients in the current board
	public int currentUnmatchableElements;

	// Max number of usellesIngredients at game start
	public int maximumUnmatchebleElements = 3;

	/// <summary>
	/// True while Start or ReSortBoard fill the whole board; while it is true,
	/// SortFromAllIngredientsInDish does not offer the useless ingredient to row 0.
	/// </summary>
	public bool firstSort = true;

	/// <summary>
	/// Size of the batch moved from allStageBlockTypes into currentSortElements; with the default 6
	/// and a stage of 10 types, 6 go into the batch and 4 stay in stock.
	/// </summary>
	public int minCurrentSortElements = 6;

	// Mask used to make overlapping blocks look correct (Make them disapear when they enter in the board)
	public GameObject depthMask;

	// board display behind
	public GameObject shelf;

	/// <summary>
	/// When the entries here cover every column, CheckForUsellesIngredientsMatch passes a copy to a
	/// clear effect and empties this list.
	/// </summary>
	public List<BlockMatch3> usellesIngredients;

	public GameObject usellesIngredientsClearEffectPrefab;

	/// <summary>
	/// Candidate sprite names that SortType draws from; GetFirstSortableElementsBatch fills it and
	/// UpdateCurrentSortList swaps single entries in and out.
	/// </summary>
	public List<string> currentSortElements;

	/// <summary>
	/// Rebuilt on every CheckForUsellesIngredientsMatch call, with one flag per column.
	/// </summary>
	public List<bool> colsList;

	/// <summary>
	/// Shown and faded by ShuffleDissapearTime after each ReSortBoard.
	/// </summary>
	public GameObject shuffleImg;

	/// <summary>
	/// Unity runs this before any Start, so Start methods elsewhere can already reach the board
	/// through either static.
	/// </summary>
	private void Awake()
	{
		Board.instance = this;
		Match3Board.instanceSon = this;
	}

	// Use this for initialization
	private void Start()
	{
		// Setting blocks size
		blockWidth = this.blockPrefabForBounds.GetComponent<Renderer>().bounds.size.x;
		// Cell spacing comes from the rendered size of the bounds prefab, not from blockPrefab.
		blockHeight = this.blockPrefabForBounds.GetComponent<Renderer>().bounds.size.y;
		
		// Initializing board with the correct number of columns and rows
		board = new GameObject[rows + 1, cols];
		// One extra row is allocated: row 0 holds the blocks that CheckForNewBlocks instantiates,
		// and the match, fill and move checks only look at rows 1 to rows.
		blockPositions = new Vector3[rows + 1, cols];

		// Setting first block position, this is the top left corner of the board
		Vector2 camCenter = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, 0f));
		// Total width of all columns, used to centre the grid on the camera.
		float amountX = cols * blockWidth;

		// The x of the first column centre is the camera centre minus half the grid width plus
		// half a block, less a fixed 0.7; with cols 5 and blockWidth 10 that is camCenter.x - 25 +
		// 5 - 0.7 = camCenter.x - 20.7. The y starts above the board transform by half the grid
		// height plus one and a half blocks, less a fixed 16.
		initialPosition = new Vector3(camCenter.x - amountX / 2 + blockWidth / 2 - 0.7f, transform.position.y + rows * blockHeight / 2 + blockHeight/2 + blockHeight - 16f, transform.position.z);
		// Stages above 30 start the grid 10 units lower.
		if (Orders.instance.stageDish.stage > 30) {
			initialPosition.y -= 10f;
		}
		
		// Correctly positionate the depth mask gameobject
		float maskHeight = depthMask.GetComponent<Renderer>().bounds.size.y;
		// The mask's centre is placed so that its bottom edge lies at initialPosition.y -
		// blockHeight / 2, the lower edge of row 0, so it covers row 0 and everything above it.
		depthMask.transform.position = new Vector3(initialPosition.x, (initialPosition.y + (maskHeight / 2) - (blockHeight / 2)), depthMask.transform.position.z);

		Vector3 position = initialPosition;

		// Only four- and five-column boards swap the shelf to the sprite named with a "_4" or "_5"
		// suffix; any other width keeps the current shelf sprite.
		if (cols == 4) {
			shelf.GetComponent<tk2dSprite>().SetSprite(shelf.GetComponent<tk2dSprite>().CurrentSprite.name + "_4");
		} else if (cols == 5) {
			shelf.GetComponent<tk2dSprite>().SetSprite(shelf.GetComponent<tk2dSprite>().CurrentSprite.name + "_5");
		}

		// Rows are laid out top down and columns left to right: each cell moves x right by
		// blockWidth, and each new row resets x and moves y down by blockHeight.
		for (int row = 0; row < rows + 1; row++)
		{
			for (int col = 0; col < cols; col++)
			{
				GameObject obj;
				
				// Instantiating block and setting his parent transform
				obj = (GameObject)Instantiate(blockPrefab, position, Quaternion.identity);
				obj.name = "tile" + row + col;
				
				obj.transform.SetParent(transform);


				// The stored position is one unit nearer in z than the tile; CheckForNewBlocks
				// later spawns row-0 tiles at these positions.
				blockPositions[row, col] = new Vector3(position.x, position.y, position.z - 1);
				// The grid keeps the tile's child named "block", not the tile itself, and records
				// its cell so the block can report its own row and column.
				board[row, col] = obj.transform.FindChild("block").gameObject;
				board[row, col].GetComponent<Block>().row = row;
				board[row, col].GetComponent<Block>().col = col;
				// Set new positiona nd instantiate the next block
				position = new Vector3(position.x + blockWidth, position.y, position.z);

				board[row, col].name = "block" + row + col;
				
				// The block is reparented straight to the board, so it no longer follows its
				// tile's transform.
				board[row, col].transform.SetParent(transform);

			}
			// Set new y and x because next row has to reset the x
			position = new Vector3(initialPosition.x, position.y - blockHeight, position.z);
		}

		// Sorting all blocks, without matching blocks in the same orientation.
		GetFirstSortableElementsBatch();

		// Sort tutorial exceptions
		if (LevelManager.StageNumber == 19 || LevelManager.StageNumber == 31) {
			// Stages 19 and 31 get a fixed layout instead of random sorting.
			TutorialManualSort(LevelManager.StageNumber);
		} else {
			// SortType sets sorted on each cell as it goes, so in this row-major pass the run
			// check sees only cells already visited.
			for (int row = 0; row < rows + 1; row++) {
				for (int col = 0; col < cols; col++) {
					SortType(row, col);
				}
			}
		}

		// From here on, row-0 cells refilled during play may also be offered the useless
		// ingredient.
		firstSort = false;

		OrdersMatch3.instanceSon.ShowIntroRecipesScreen();
		blockPrefabForBounds.GetComponentInChildren<Block>().enabled = false;
	}

	/// <summary>
	/// If the stock holds no more types than the batch size, the batch becomes a copy of the whole
	/// stock and the stock is emptied; otherwise minCurrentSortElements random picks are appended
	/// to the existing batch. Each pick is removed from the stock, and List.Remove drops only the
	/// first equal entry, so duplicates in the stock can be picked again.
	/// </summary>
	public void GetFirstSortableElementsBatch()
	{
		// Checks for leftover elements.
		if (minCurrentSortElements >= allStageBlockTypes.Count) {
			// Returns everything
			currentSortElements = new List<string>(allStageBlockTypes);
			allStageBlockTypes.Clear();
			return;
		}

		// Gets N(minCurrentSortElements) random elements.
		for (int i = 0; i < minCurrentSortElements; i++) {
			string value = allStageBlockTypes[UnityEngine.Random.Range(0, allStageBlockTypes.Count)];
			currentSortElements.Add(value);
			allStageBlockTypes.Remove(value);
		}
	}

	/// <summary>
	/// Swaps one found ingredient for the next type in stock. With a batch of {a,b,c,d,e,f} and
	/// stock {g,h}, finding c gives {a,b,d,e,f,g} and stock {h}. If the found name is not in the
	/// batch, Remove does nothing and the batch grows by one.
	/// </summary>
	public void UpdateCurrentSortList(string foundIngredient)
	{
		// If all elements are in the sort list and there isnt any stock left, ignore the batch cycle system.
		if (minCurrentSortElements >= currentSortElements.Count && allStageBlockTypes.Count == 0) {
			return;
		}

		// Removes the found element
		currentSortElements.Remove(foundIngredient);

		// Then replaces it with a new one.
		string value = allStageBlockTypes[0];
		currentSortElements.Add(value);
		allStageBlockTypes.Remove(value);
	}

	#region TutorialManualSort

	/// <summary>
	/// Lays out the tutorial boards by hand: stage 19 fills rows 0 to 4 of four columns and stage
	/// 31 fills rows 0 to 5 of five columns, so the board must be at least that large. Each cell is
	/// marked sorted and gets its sprite id by raw name through board[0, 0]'s sprite collection,
	/// without going through GetBlazableName.
	/// </summary>
	public void TutorialManualSort(int level)
	{
		if (level == 19)
		{
			Debug.Log("Tutorial");
			// Stage 19 marks four cells as useless and unmatchable: (1,1), (2,2), (2,3) and (3,3).
			board[0, 0].GetComponent<Block>().sorted = true;
			board[0, 0].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("banana");
			board[0, 1].GetComponent<Block>().sorted = true;
			board[0, 1].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("banana");
			board[0, 2].GetComponent<Block>().sorted = true;
			board[0, 2].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("oleo_coco");
			board[0, 3].GetComponent<Block>().sorted = true;
			board[0, 3].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("banana");
			board[1, 0].GetComponent<Block>().sorted = true;
			board[1, 0].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("chocolate");
			board[1, 1].GetComponent<Block>().sorted = true;
			board[1, 1].GetComponent<BlockMatch3>().unmatchableBlock = true;
			board[1, 1].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("usellessIngredient");
			board[1, 2].GetComponent<Block>().sorted = true;
			board[1, 2].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("banana");
			board[1, 3].GetComponent<Block>().sorted = true;
			board[1, 3].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("banana");
			board[2, 0].GetComponent<Block>().sorted = true;
			board[2, 0].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("oleo_coco");
			board[2, 1].GetComponent<Block>().sorted = true;
			board[2, 1].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("banana");
			board[2, 2].GetComponent<Block>().sorted = true;
			board[2, 2].GetComponent<BlockMatch3>().unmatchableBlock = true;
			board[2, 2].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("usellessIngredient");
			board[2, 3].GetComponent<Block>().sorted = true;
			board[2, 3].GetComponent<BlockMatch3>().unmatchableBlock = true;
			board[2, 3].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("usellessIngredient");
			board[3, 0].GetComponent<Block>().sorted = true;
			board[3, 0].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("chocolate");
			board[3, 1].GetComponent<Block>().sorted = true;
			board[3, 1].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("chocolate");
			board[3, 2].GetComponent<Block>().sorted = true;
			board[3, 2].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("oleo_coco");
			board[3, 3].GetComponent<Block>().sorted = true;
			board[3, 3].GetComponent<BlockMatch3>().unmatchableBlock = true;
			board[3, 3].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("usellessIngredient");
			board[4, 0].GetComponent<Block>().sorted = true;
			board[4, 0].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("chocolate");
			board[4, 1].GetComponent<Block>().sorted = true;
			board[4, 1].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("banana");
			board[4, 2].GetComponent<Block>().sorted = true;
			board[4, 2].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("oleo_coco");
			board[4, 3].GetComponent<Block>().sorted = true;
			board[4, 3].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("banana");

			// The count is set to the maximum, not to the number of cells placed, so neither
			// SortType nor SortFromAllIngredientsInDish adds any more useless blocks.
			currentUnmatchableElements = maximumUnmatchebleElements;
			return;
		}
		if (level == 31)
		{
			Debug.Log("Tutorial");
			// Stage 31 sets two phosphorus cells, (3,0) and (3,4), which are unmatchable and
			// cannot move.
			board[0, 0].GetComponent<Block>().sorted = true;
			board[0, 0].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("massa_folhada");
			board[0, 1].GetComponent<Block>().sorted = true;
			board[0, 1].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("massa_folhada");
			board[0, 2].GetComponent<Block>().sorted = true;
			board[0, 2].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("gema_ovo");
			board[0, 3].GetComponent<Block>().sorted = true;
			board[0, 3].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("mini_salsicha_blazable");
			board[0, 4].GetComponent<Block>().sorted = true;
			board[0, 4].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("gema_ovo");
			board[1, 0].GetComponent<Block>().sorted = true;
			board[1, 0].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("mini_salsicha_blazable");
			board[1, 1].GetComponent<Block>().sorted = true;
			board[1, 1].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("mini_salsicha_blazable");
			board[1, 2].GetComponent<Block>().sorted = true;
			board[1, 2].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("massa_folhada");
			board[1, 3].GetComponent<Block>().sorted = true;
			board[1, 3].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("mini_salsicha_blazable");
			board[1, 4].GetComponent<Block>().sorted = true;
			board[1, 4].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("gema_ovo");
			board[2, 0].GetComponent<Block>().sorted = true;
			board[2, 0].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("gema_ovo");
			board[2, 1].GetComponent<Block>().sorted = true;
			board[2, 1].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("gema_ovo");
			board[2, 2].GetComponent<Block>().sorted = true;
			board[2, 2].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("massa_folhada");
			board[2, 3].GetComponent<Block>().sorted = true;
			board[2, 3].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("gema_ovo");
			board[2, 4].GetComponent<Block>().sorted = true;
			board[2, 4].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("mini_salsicha_blazable");
			board[3, 0].GetComponent<Block>().sorted = true;
			board[3, 0].GetComponent<BlockMatch3>().unmatchableBlock = true;
			board[3, 0].GetComponent<BlockMatch3>().canMove = false;
			board[3, 0].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName(phosphorusAssetName);
			board[3, 1].GetComponent<Block>().sorted = true;
			board[3, 1].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("massa_folhada");
			board[3, 2].GetComponent<Block>().sorted = true;
			board[3, 2].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("gema_ovo");
			board[3, 3].GetComponent<Block>().sorted = true;
			board[3, 3].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("mini_salsicha_blazable");
			board[3, 4].GetComponent<Block>().sorted = true;
			board[3, 4].GetComponent<BlockMatch3>().unmatchableBlock = true;
			board[3, 4].GetComponent<BlockMatch3>().canMove = false;
			board[3, 4].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName(phosphorusAssetName);
			board[4, 0].GetComponent<Block>().sorted = true;
			board[4, 0].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("massa_folhada");
			board[4, 1].GetComponent<Block>().sorted = true;
			board[4, 1].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("massa_folhada");
			board[4, 2].GetComponent<Block>().sorted = true;
			board[4, 2].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("gema_ovo");
			board[4, 3].GetComponent<Block>().sorted = true;
			board[4, 3].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("mini_salsicha_blazable");
			board[4, 4].GetComponent<Block>().sorted = true;
			board[4, 4].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("massa_folhada");
			board[5, 0].GetComponent<Block>().sorted = true;
			board[5, 0].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("mini_salsicha_blazable");
			board[5, 1].GetComponent<Block>().sorted = true;
			board[5, 1].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("gema_ovo");
			board[5, 2].GetComponent<Block>().sorted = true;
			board[5, 2].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("mini_salsicha_blazable");
			board[5, 3].GetComponent<Block>().sorted = true;
			board[5, 3].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("massa_folhada");
			board[5, 4].GetComponent<Block>().sorted = true;
			board[5, 4].GetComponent<Block>().sprite.spriteId = board[0, 0].GetComponent<Block>().sprite.GetSpriteIdByName("mini_salsicha_blazable");

			currentUnmatchableElements = maximumUnmatchebleElements;
			return;
		}
	}
	#endregion

	/// <summary>
	/// Returns the row-major index i * cols + j; every branch gives the same value, for example
	/// cols 5 gives (0,4) → 4, (2,0) → 10 and (2,3) → 13.
	/// </summary>
	private int GetLinearIndex(int i, int j)
	{
		int linearIndex = 0;

		if (i == 0 && j == 0)
		{
			linearIndex = 0;
		}
		else if (i == 0)
		{
			linearIndex = j;
		}
		else if (j == 0)
		{
			linearIndex = i * cols;
		}
		else
		{
			linearIndex = i * cols + j;
		}

		return linearIndex;
	}

	/// <summary>
	/// Re-sorts every cell in place: the useless count and each cell's unmatchable and sorted flags
	/// are reset, then SortType runs in row-major order, so each new sprite is weighed only against
	/// neighbours already re-sorted in this pass. firstSort is raised during the pass, which keeps
	/// the useless ingredient out of row 0.
	/// </summary>
	public void ReSortBoard()
	{
		GetComponent<AudioSource>().Play();
		firstSort = true;
		currentUnmatchableElements = 0;

		for (int row = 0; row < rows + 1; row++) {
			for (int col = 0; col < cols; col++) {
				board[row, col].GetComponent<BlockMatch3>().unmatchableBlock = false;
				board[row, col].GetComponent<Block>().sorted = false;
				this.SortType(row, col);
			}
		}

		firstSort = false;

		// Stopping by name first restarts a fade that is still running instead of running two at
		// once.
		StopCoroutine("ShuffleDissapearTime");
		StartCoroutine("ShuffleDissapearTime");
	}

	/// <summary>
	/// Fades the shuffle image in over 0.2 s, holds it for 0.5 s, then fades it out over 0.2 s and
	/// leaves it active at alpha 0. With a frame time of 0.05 s, the fade-in alpha goes 0.25, 0.5,
	/// 0.75, 1; Lerp clamps any overshoot.
	/// </summary>
	IEnumerator ShuffleDissapearTime()
	{
		shuffleImg.SetActive(true);
		shuffleImg.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
		
		float timeToFadeIn = .2f;
		float currentFadeTime = 0;
		while (currentFadeTime < timeToFadeIn)
		{
			currentFadeTime += Time.deltaTime;
			shuffleImg.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, Mathf.Lerp(0, 1, currentFadeTime / timeToFadeIn));
			yield return new WaitForEndOfFrame();
		}
		
		shuffleImg.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
		currentFadeTime = 0;
		
		yield return new WaitForSeconds(.5f);
		
		while (currentFadeTime < timeToFadeIn)
		{
			currentFadeTime += Time.deltaTime;
			shuffleImg.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, Mathf.Lerp(1, 0, currentFadeTime / timeToFadeIn));
			yield return new WaitForEndOfFrame();
		}
		
		shuffleImg.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);

	}

	// Sort a single block at the row i and column j
	public void SortType(int i, int j)
	{

		// Picks a random name from the candidates for this cell, then applies overrides in order:
		// phosphorus for a blazing-ingredient cell, then useless. The final id is looked up
		// through GetBlazableName. The inherited sortable field is overwritten on every call.
		Block block = board[i, j].GetComponent<Block>();
		sortable = SortableTypes(i, j);
		block.sorted = true;

		int rand = UnityEngine.Random.Range(0, sortable.Count);

		string spriteName = sortable[rand];

		for (int k = 0; k < Orders.instance.stageDish.blazingIngredient.Length; k++)
		{
			// Define uma ingredient como blazable caso esteja marcada.
			if(Orders.instance.stageDish.blazingIngredient[k].line == i - 1 && Orders.instance.stageDish.blazingIngredient[k].column == j)
			{
				spriteName = phosphorusAssetName;
				block.canMove = false;
			}
		}

		// Define uma ingredient como inútil caso ele esteja na posição certa para ser definido como tal.
		if (i == rows - 1 && cols - j <= maximumUnmatchebleElements && currentUnmatchableElements < maximumUnmatchebleElements)
		{
			// While the quota lasts, cells in row rows - 1 within the last
			// maximumUnmatchebleElements columns are forced to be useless, even over phosphorus.
			// With rows 5, cols 5 and a maximum of 3, that is row 4, columns 2 to 4 (cols - j ≤
			// 3).
			spriteName = SetUnmatchedBlock(i, j, spriteName);
		}
		else if(spriteName == "usellessIngredient")
		{
			// A random pick of the useless ingredient also goes through SetUnmatchedBlock, so the
			// block is flagged and counted.
			spriteName = SetUnmatchedBlock(i, j, spriteName);
		}

		block.sprite.spriteId = block.sprite.GetSpriteIdByName(OrdersMatch3.instanceSon.GetBlazableName(spriteName));
	}

	/// <summary>
	/// Ignores the incoming name and always returns the useless ingredient; each call flags the
	/// block and adds one to the count that caps further useless blocks.
	/// </summary>
	private string SetUnmatchedBlock(int i, int j, string sprite)
	{
		sprite = "usellessIngredient";
		board[i, j].GetComponent<BlockMatch3>().unmatchableBlock = true;
		currentUnmatchableElements++;
		return sprite;
	}

	// Get a list of all sortable types
	public List<string> SortableTypes(int row, int col)
	{
		return SortFromAllIngredientsInDish(row, col);
	}
	
	// Correct ingredient sprite names
	private List<string> SortFromAllIngredientsInDish(int row, int col)
	{
		int initialRow = 0;
		int finalRow = 0;

		List<string> tempSortable = new List<string>(currentSortElements);
		
		if (row + 2 < rows) 
		{
			finalRow = row + 2;
		} else if (row + 1 < rows) 
		{
			finalRow = row + 1;
		} else 
		{
			finalRow = row;
		}
		
		if (row - 2 >= 0) 
		{
			initialRow = row - 2;
		} else if(row - 1 > 0)
		{
			initialRow = row - 1;
		} else 
		{
			initialRow = 0;
		}
		
		string spriteInQuestion = string.Empty;

		// The cell itself is skipped, so a matching pair on both sides of it (row - 1 and row + 1)
		// also counts as a pair. Unsorted or empty cells do not reset the tracked name either, so
		// two equal cells with an unsorted one between them still count.
		for (int r = initialRow; r <= finalRow; r ++) 
		{
			if(r != row && board[r, col])
			{
				Block block = board[r, col].GetComponent<Block>();
				
				if (block.sorted) 
				{
					if(spriteInQuestion == block.sprite.GetCurrentSpriteDef().name)
					{

						if(tempSortable.Count > 3)
						{
							// List.Remove drops a single occurrence, so a name listed twice in the
							// batch stays available.
							tempSortable.Remove(spriteInQuestion);
						}
					}
					else
					{
						spriteInQuestion = block.sprite.GetCurrentSpriteDef().name;
					}
				}
			}
		}

		int initialCol = 0;
		int finalCol = 0;
		
		if (col + 2 < cols) 
		{
			finalCol = col + 2;
		} else if (col + 1 < cols) 
		{
			finalCol = col + 1;
		} else 
		{
			finalCol = col;
		}
		
		if (col - 2 >= 0) 
		{
			initialCol = col - 2;
		} else if(col - 1 >= 0)
		{
			initialCol = col - 1;
		} else 
		{
			initialCol = 0;
		}
		
		// The tracked name is reset so that the vertical scan's last sprite cannot pair with the
		// first sprite of the horizontal scan.
		spriteInQuestion = string.Empty;

		for (int c = initialCol; c <= finalCol; c ++) 
		{
			if(c != col && board[row, c])
			{
				Block block = board[row, c].GetComponent<Block>();
				
				if (block.sorted) 
				{
					if(spriteInQuestion == block.sprite.GetCurrentSpriteDef().name)
					{

						if(tempSortable.Count > 3)
						{
							tempSortable.Remove(spriteInQuestion);
						}
					}
					else
					{
						spriteInQuestion = block.sprite.GetCurrentSpriteDef().name;
					}
				}
			}
		}

		if (currentUnmatchableElements < maximumUnmatchebleElements) 
		{
			// The useless ingredient is a candidate in rows above 0 whenever the quota is not
			// full, and in row 0 only outside a full-board sort.
			if ((row == 0 && !firstSort) || row > 0) 
			{
				tempSortable.Add("usellessIngredient");
			}
		}

		return tempSortable;
	}

	private bool CheckBlazable(string item)
	{
		return item.Contains("_blazable");
	}

	private string RemoveBlazingName(string item)
	{
		return item.Replace("_blazable", string.Empty);
	}

	/// <summary>
	/// Walks down from (row, col) while each cell exists, has the start cell's sprite name and is
	/// not matched, falling or unmatchable, and collects the cells and their coordinates. It runs
	/// only when at least three rows remain from row through rows. The result can be shorter than
	/// three; callers check the count.
	/// </summary>
	private List<GameObject> CheckForVerticalMatches (int row, int col, GameObject[,] thisBoard)
	{
		List<GameObject> matches = new List<GameObject>();
		List<int[,]> accessCoord = new List<int[,]>();
		int vertLenght = -1;
		int vertStart = -1;
		string match = thisBoard[row, col].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
		
		// Vertical match test starts
		if(rows + 1 - row >= 3)
		{
			int v = 0;
			bool cont = true;
			
			while (cont && row + v < rows + 1)
			{
				if(thisBoard[row + v, col]
				   && thisBoard[row + v, col].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name == match
				   && thisBoard[row + v, col].GetComponent<Block>().matched == false
				   && thisBoard[row + v, col].GetComponent<BlockMatch3>().falling == false
				   && thisBoard[row + v, col].GetComponent<BlockMatch3>().unmatchableBlock == false)
				{
					vertStart = vertStart < 0 ? row + v : vertStart;
					vertLenght = row + v;
					matches.Add(thisBoard[row + v, col]);						
					int[,] newValue =  new int[1,2];
					newValue[0,0] = row + v;
					newValue[0,1] = col;						
					accessCoord.Add(newValue);
					
					v ++;
				}
				else
				{

					break;
				}
			}

		}
		
		// If matches have more then 3 blocks and is blazable
		if(matches.Count >= 3 && CheckBlazable(match))
		{
			// A blazable run of three or more also takes in phosphorus blocks that touch any of
			// its cells, and every member, including those phosphorus blocks, gets hasPhosphorus
			// set according to whether any were found.
			List<GameObject> result = CheckAroundPhosphorous(accessCoord, thisBoard);
			matches.AddRange(result.ToArray());
			
			bool hasPhosphorus = result.Count > 0;
			foreach (GameObject matchBlock in matches) {
				matchBlock.GetComponent<BlockMatch3>().hasPhosphorus = hasPhosphorus;
			}
		}

		// If is phosphorous, destroy
		if(matches.Count >= 3 && match == phosphorusAssetName)
		{
			// A run made of phosphorus itself is discarded, so phosphorus never clears on its own.
			matches = new List<GameObject>();
		}

		return matches;
	}
	
	/// <summary>
	/// Same walk as the vertical check, going right from (row, col); it runs only when at least
	/// three columns remain.
	/// </summary>
	private List<GameObject> CheckForHorizontalMatches (int row, int col, GameObject[,] thisBoard)
	{
		List<GameObject> matches = new List<GameObject>();
		List<int[,]> accessCoord = new List<int[,]>();
		int horizLenght = -1;
		int horizStart = -1;
		
		string match = thisBoard[row, col].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
		// Horizontal match test starts
		
		if(cols - col >= 3)
		{
			int h = 0;
			bool cont = true;
			
			while (cont && col + h < cols)
			{
				if (thisBoard[row, col + h]
				    && thisBoard[row, col + h].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name == match
				    && thisBoard[row, col + h].GetComponent<Block>().matched == false
				    && thisBoard[row, col + h].GetComponent<BlockMatch3>().falling == false
				    && thisBoard[row, col + h].GetComponent<BlockMatch3>().unmatchableBlock == false)
				{
					horizStart = horizStart < 0 ? col + h : horizStart;
					horizLenght = col + h;
					// This adds from the member board, not thisBoard, unlike the vertical check.
					// The two differ only when a copied array is passed in.
					matches.Add(board[row, col + h]);
					
					int[,] newValue =  new int[1,2];
					newValue[0,0] = row;
					newValue[0,1] = col + h;		
					accessCoord.Add(newValue);
					
					h ++;
				}
				else
				{
					break;
				}
			}
			
		}

		if(matches.Count >= 3 && CheckBlazable(match))
		{
			List<GameObject> result = CheckAroundPhosphorous(accessCoord, thisBoard);
			matches.AddRange(result.ToArray());
			
			bool hasPhosphorus = result.Count > 0;
			foreach (GameObject matchBlock in matches) {
				matchBlock.GetComponent<BlockMatch3>().hasPhosphorus = hasPhosphorus;
			}
		}
		
		if(matches.Count >= 3 && match == phosphorusAssetName)
		{
			matches = new List<GameObject>();
		}

		return matches;
	}
	
	/// <summary>
	/// For each run coordinate, tests the cells below, above, right and left, and collects those
	/// whose current sprite is phosphorus. Only the upper bound is tested before indexing.
	/// </summary>
	private List<GameObject> CheckAroundPhosphorous(List<int[,]> accessCoord, GameObject[,] thisBoard)
	{
		List<GameObject> matches = new List<GameObject>();
		foreach (int[,] coords in accessCoord)
		{
			// Empty coordinate entries are skipped.
			if(coords == null || coords.Length < 1)
			{
				continue;
			}
			int rowBelow = 0;
			int rowAbove = 0;
			int colLeft = 0;
			int colRight = 0;
			
			rowBelow = coords[0, 0] + 1;
			// Index -1 fails the bounds test below, and the catch logs it.
			rowAbove = coords[0, 0] - 1;
			colLeft = coords[0, 1] - 1;
			colRight = coords[0, 1] + 1;
			
			// If an index throws, the remaining tests for that coordinate are skipped; left is
			// tested last, so at column 0 the other three have already run.
			try
			{
				if(thisBoard.GetLength(0) > rowBelow && thisBoard.GetLength(1) > coords[0, 1] &&
				   thisBoard[rowBelow, coords[0, 1]] != null && thisBoard[rowBelow, coords[0, 1]].GetComponent<tk2dSprite>() != null &&
				   thisBoard[rowBelow, coords[0, 1]].GetComponent<tk2dSprite>().GetCurrentSpriteDef() != null &&
				   thisBoard[rowBelow, coords[0, 1]].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name == phosphorusAssetName)
				{
					matches.Add(thisBoard[rowBelow, coords[0, 1]]);
				}
				if(thisBoard.GetLength(0) > rowAbove && thisBoard.GetLength(1) > coords[0, 1] &&
				   thisBoard[rowAbove, coords[0, 1]] != null && thisBoard[rowAbove, coords[0, 1]].GetComponent<tk2dSprite>() != null &&
				   thisBoard[rowAbove, coords[0, 1]].GetComponent<tk2dSprite>().GetCurrentSpriteDef() != null &&
				   thisBoard[rowAbove, coords[0, 1]].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name == phosphorusAssetName)
				{
					matches.Add(thisBoard[rowAbove, coords[0, 1]]);
				}
				if(thisBoard.GetLength(0) > coords[0, 0] && thisBoard.GetLength(1) > colRight &&
				   thisBoard[coords[0, 0], colRight] != null && thisBoard[coords[0, 0], colRight].GetComponent<tk2dSprite>() != null &&
				   thisBoard[coords[0, 0], colRight].GetComponent<tk2dSprite>().GetCurrentSpriteDef() != null &&
				   thisBoard[coords[0, 0], colRight].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name == phosphorusAssetName)
				{
					matches.Add(thisBoard[coords[0, 0], colRight]);
				}
				if(thisBoard.GetLength(0) > coords[0, 0] && thisBoard.GetLength(1) > colLeft &&
				   thisBoard[coords[0, 0], colLeft] != null && thisBoard[coords[0, 0], colLeft].GetComponent<tk2dSprite>() != null &&
				   thisBoard[coords[0, 0], colLeft].GetComponent<tk2dSprite>().GetCurrentSpriteDef() != null &&
				   thisBoard[coords[0, 0], colLeft].GetComponent<tk2dSprite>().GetCurrentSpriteDef().name == phosphorusAssetName)
				{
					matches.Add(thisBoard[coords[0, 0], colLeft]);
				}
			}
			catch(System.IndexOutOfRangeException error)
			{
				UnityEngine.Debug.LogWarning(error.Message);
			}
		}

		return matches;
	}

	/// <summary>
	/// Finds the runs that start at (row, col), widens a single straight run into an L or T where a
	/// crossing run exists, then marks the blocks, reports the size to the order system and starts
	/// the clear effect. Returns true if any run of three was found. Blocks marked here fail the
	/// matched == false test, so later calls in the same frame do not pick them up again.
	/// </summary>
	private bool MatchCheck(int row, int col, GameObject[,] thisBoard)
	{
		// No matching happens while the current dish component is disabled.
		if (Orders.instance.currentDish.enabled) {
			List<GameObject> verticalMatches = CheckForVerticalMatches(row, col, thisBoard);
			List<GameObject> horizontalMatches = CheckForHorizontalMatches(row, col, thisBoard);

			// L
			if(verticalMatches.Count < 3 || horizontalMatches.Count < 3)
			{
				if(verticalMatches.Count >= 3)
				{
					// For each member of the vertical run, horizontal runs are tried from two
					// columns to the left up to the member's own column. Any run of three or more
					// starting there covers the member's column, so it crosses the vertical run.
					// The first one found stops the search.
					foreach (GameObject vertMatch in verticalMatches) {
						int lowCol = 0;
						// Scans up to two columns to the left of each vertical member, looking for
						// a horizontal run that crosses it.
						if(vertMatch.GetComponent<BlockMatch3>().col - 2 >= 0)
						{
							lowCol = vertMatch.GetComponent<BlockMatch3>().col - 2;
						}
						for(int v = lowCol; v <= vertMatch.GetComponent<BlockMatch3>().col; v ++)
						{
							if(board[vertMatch.GetComponent<BlockMatch3>().row, v])
							{
								horizontalMatches = CheckForHorizontalMatches(vertMatch.GetComponent<BlockMatch3>().row, v, board);
								if(horizontalMatches.Count >= 3)
								{
									break;
								}
							}
						}
						if(horizontalMatches.Count >= 3)
						{
							break;
						}
					}
				}
				else if(horizontalMatches.Count >= 3)
				{
					foreach (GameObject horiMatch in horizontalMatches) {
						// The search starts no higher than row 1, which keeps row 0 out of
						// crossing vertical runs.
						int lowRow = 1;
						if(horiMatch.GetComponent<BlockMatch3>().row - 2 >= 1)
						{
							lowRow = horiMatch.GetComponent<BlockMatch3>().row - 2;
						}
						for(int h = lowRow; h <= horiMatch.GetComponent<BlockMatch3>().row; h ++)
						{
							if(board[h, horiMatch.GetComponent<BlockMatch3>().col])
							{
								verticalMatches = CheckForVerticalMatches(h, horiMatch.GetComponent<BlockMatch3>().col, board);
								if(verticalMatches.Count >= 3)
								{
									break;
								}
							}
						}
						if(verticalMatches.Count >= 3)
						{
							break;
						}
					}
				}
			}

			// When both runs exist, they share one block, so the size is their sum minus one: 3 +
			// 3 gives 5, and 3 + 4 gives 6.
			int matchCount = 0;
			if(verticalMatches.Count >= 3 && horizontalMatches.Count >= 3)
			{
				matchCount = verticalMatches.Count + horizontalMatches.Count - 1;
			}
			else if(verticalMatches.Count >= 3)
			{
				matchCount = verticalMatches.Count;
			}
			else if(horizontalMatches.Count >= 3)
			{
				matchCount = horizontalMatches.Count;
			}
			if(matchCount >= 3)
			{
				OrdersMatch3.instanceSon.SetOrder(matchCount);
			}

			// Setting bounds
			Vector2 min = new Vector2(Mathf.Infinity, Mathf.Infinity);
			Vector2 max = new Vector2(Mathf.NegativeInfinity, Mathf.NegativeInfinity);
			// Filled in by FillClearEffect through its ref parameter.
			Rect matchAnimationCenter = new Rect(0, 0, 0, 0);

			if(verticalMatches.Count >= 3 && horizontalMatches.Count >= 3)
			{
				// Found before the lists are merged; FillClearEffect makes every block converge on
				// it.
				GameObject convergingPoint = GetConvergingPoint(verticalMatches, horizontalMatches);
				
				//Add verticalMatches to horizontalMatches
				foreach (GameObject vertMatches in verticalMatches) {
					// The shared block is appended a second time, so a 3 + 3 shape passes six
					// entries to SetMatchedBlocks, which is enough for the special sound.
					horizontalMatches.Add(vertMatches);
				}
				
				SetMatchedBlocks(horizontalMatches, ref min, ref max);
				FillClearEffect(horizontalMatches, min, max, ref matchAnimationCenter, convergingPoint);
			} else if(verticalMatches.Count >= 3)
			{
				SetMatchedBlocks(verticalMatches, ref min, ref max);
				FillClearEffect(verticalMatches, min, max, ref matchAnimationCenter);
			} else if(horizontalMatches.Count >= 3)
			{
				SetMatchedBlocks(horizontalMatches, ref min, ref max);
				FillClearEffect(horizontalMatches, min, max, ref matchAnimationCenter);
			}
			
			if(verticalMatches.Count >= 3 || horizontalMatches.Count >= 3)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the first block that is in both lists, going through the vertical list in order, or
	/// null when they share none; with null, FillClearEffect uses the centre of the match area
	/// instead.
	/// </summary>
	public GameObject GetConvergingPoint(List<GameObject> verticalMatchList, List<GameObject> horizontalMatchList)
	{
		foreach (GameObject vMatch in verticalMatchList) {
			foreach (GameObject hMatch in horizontalMatchList) {
				if(vMatch == hMatch)
				{
					return hMatch;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Finishes tutorial steps 10 and 13 if either is active and plays the special sound for five
	/// or more entries. Every entry widens min and max to cover its renderer bounds, so starting
	/// from +∞ and −∞ the result is the union box of the match.
	/// </summary>
	private static void SetMatchedBlocks(List<GameObject> matchList, ref Vector2 min, ref Vector2 max)
	{
		if (TutorialController.instance.actualActiveTutorial == 10)
		{
			TutorialController.instance.TutorialDone();
		}
		if (TutorialController.instance.actualActiveTutorial == 13)
		{
			TutorialController.instance.TutorialDone();
		}
		if(matchList.Count >= 5)
		{
			SoundManager.instance.PlaySound("combinacao_especial", 1, -1);
		}
		else
		{
			SoundManager.instance.PlaySound("combinacao", 1, -1);
		}
		//Sets matchs and add the sprites points to determine the area of they
		foreach (GameObject match in matchList) {

			// Phosphorus blocks pulled into a blazable run count toward the area but are never
			// flagged matched.
			if(match.GetComponent<Block>().spriteName != phosphorusAssetName)
			{
				match.GetComponent<Block>().matched = true;
			}
			
			if(match.GetComponent<Renderer>().bounds.min.x < min.x)
			{
				min.x = match.GetComponent<Renderer>().bounds.min.x;
			}
			if(match.GetComponent<Renderer>().bounds.min.y < min.y)
			{
				min.y = match.GetComponent<Renderer>().bounds.min.y;
			}
			if(match.GetComponent<Renderer>().bounds.max.x > max.x)
			{
				max.x = match.GetComponent<Renderer>().bounds.max.x;
			}
			if(match.GetComponent<Renderer>().bounds.max.y > max.y)
			{
				max.y = match.GetComponent<Renderer>().bounds.max.y;
			}
		}
	}

	/// <summary>
	/// Builds the area rectangle locally and points every block at the converging block's position,
	/// or at the rectangle's centre when there is none.
	/// </summary>
	private void SetAnimationCenter(List<GameObject> matchList, Vector2 min, Vector2 max, Rect center, GameObject convergingPoint = null)
	{
		center = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
		
		foreach (GameObject match in matchList) {
			if(convergingPoint)
			{
				match.GetComponent<Block>().currentMatchedCenter = convergingPoint.transform.position;
			} 
			else
			{
				match.GetComponent<Block>().currentMatchedCenter = new Vector2(center.center.x, center.center.y);
			}
		}
	}

	/// <summary>
	/// Runs only in the running state. The order is: refill row 0, mark runs, test for a dead
	/// board, then clear useless ingredients.
	/// </summary>
	void Update()
	{
		// If state playing
		if (GameManager.instance.state == GameManager.State.RUNNING) 
		{
			CheckForNewBlocks();
			CheckBoardForMatches(board);
			CheckForInvalidBoard();
			CheckForUsellesIngredientsMatch();
		}
	}

	// Invalid board check corrector
	private void CheckForInvalidBoard()
	{
		// If whole board is filled
		if (WholeBoardFilled()) 
		{
			// Check for all possible movements with all the board blocks
			for (int i = 1; i < rows + 1; i ++) 
			{
				// The move test starts only once rows 1 to rows are full and still. Each cell is
				// tried against its four neighbours, and the first swap that yields a run ends the
				// test; if no swap does, the board is re-sorted.
				for (int j = 0; j < cols; j ++) 
				{
					// Array.Clone copies only the references, so swapping entries in the copy
					// never moves a real block.
					if(Board.instance.board[i, j])
					{
						// East, West, North, South Checks
						GameObject[,] tempArray = (GameObject[,])board.Clone();
						if(CheckIfMovementHasMatch(i, j, i + 1, j, tempArray))
						{
							return;
						}

						// A fresh copy is needed each time because CheckIfMovementHasMatch swaps
						// in place.
						tempArray = (GameObject[,])board.Clone();
						if(CheckIfMovementHasMatch(i, j, i - 1, j, tempArray))
						{
							return;
						}

						tempArray = (GameObject[,])board.Clone();
						if(CheckIfMovementHasMatch(i, j, i, j + 1, tempArray))
						{
							return;
						}

						tempArray = (GameObject[,])board.Clone();
						if(CheckIfMovementHasMatch(i, j, i, j - 1, tempArray))
						{
							return;
						}
					}
				}
			}
			// If is a invalid board, reset
			ReSortBoard();
		}
	}

	// Wide free board spaces corrector
	public bool WholeColsFilled(int row, int col, int row2, int col2)
	{
		// Returns true only if column col from row down to rows, and column col2 from row2 down,
		// are fully occupied and nothing there is falling, matched or swapping. The second column
		// also fails if row2 is 0 or less or col2 is outside the grid. The printed messages only
		// log why the first column failed.
		for (int i = row; i < rows + 1; i ++) 
		{
			if(!board[i, col])
			{
				print("linha n existe");
				return false;
			}

			if(board[i, col].GetComponent<BlockMatch3>().falling || board[i, col].GetComponent<BlockMatch3>().matched || board[i, col].GetComponent<BlockMatch3>().swaping)
			{
				if(board[i, col].GetComponent<BlockMatch3>().falling)
				{
					print("algm caindo");
				}
				if(board[i, col].GetComponent<BlockMatch3>().matched)
				{
					print("algm em match");
				}
				return false;
			}
		}

		for (int i = row2; i < rows + 1; i ++) 
		{
			if(row2 <= 0 || col2 < 0 || col2 >= cols || !board[i, col2])
			{
				return false;
			}
			
			if(board[i, col2].GetComponent<BlockMatch3>().falling || board[i, col2].GetComponent<BlockMatch3>().matched || board[i, col2].GetComponent<BlockMatch3>().swaping)
			{
				return false;
			}
		}

		return true;
	}

	// Check for board fill status
	public bool WholeBoardFilled()
	{
		// Row 0 is left out, so empty spawn cells do not block the move test.
		for (int i = 1; i < rows + 1; i ++) 
		{
			for (int j = 0; j < cols; j ++) 
			{
				if(!board[i, j])
				{
					return false;
				}
				
				if(board[i, j].GetComponent<BlockMatch3>().falling || board[i, j].GetComponent<BlockMatch3>().matched || board[i, j].GetComponent<BlockMatch3>().swaping)
				{
					return false;
				}
			}
		}

		return true;
	}

	// Check for movement options in a certain board
	private bool CheckIfMovementHasMatch(int i, int j, int i2, int j2, GameObject[,] thisBoard)
	{
		// The target must lie in rows 1 to rows and inside the columns. The swap is made in
		// thisBoard before the immobility test, and a swap involving a block that cannot move
		// counts as no match. The whole copy is then scanned, not just the two swapped cells.
		if(i2 > 0 && i2 < rows + 1 && j2 >= 0 && j2 < cols)
		{
			GameObject objTemp = thisBoard[i, j];
			thisBoard[i, j] = thisBoard[i2, j2];
			thisBoard[i2, j2] = objTemp;
			
			if(thisBoard[i, j].GetComponent<Block>().canMove == false || thisBoard[i2, j2].GetComponent<Block>().canMove == false)
			{
				return false;
			}
			if(CheckBoardForMatchesWithoutChanging(thisBoard))
			{
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Returns true at the first cell in rows 1 to rows that starts a run; nothing is marked.
	/// </summary>
	public bool CheckBoardForMatchesWithoutChanging(GameObject[,] thisBoard)
	{
		for (int i = 1; i < rows + 1; i ++) 
		{
			for (int j = 0; j < cols; j ++) 
			{
				if(thisBoard[i, j])
				{
					if(MatchCheckWithoutChanging(i, j, thisBoard))
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Counts straight runs down and right by Block.spriteName, with the same filters as the
	/// marking checks except that the name comes from spriteName. It finds no L shapes and skips
	/// cells whose own name is phosphorus. With a count of 3 or more in either direction it returns
	/// true.
	/// </summary>
	private bool MatchCheckWithoutChanging(int row, int col, GameObject[,] thisBoard)
	{
		int vertLenght = 0;
		int horizLenght = 0;
		// BELOW CODE IS A COPY OF MATCH CHECK.
		// Vertical
		if(rows + 1 - row >= 3)
		{
			int v = 0;
			bool cont = true;
			
			string match = thisBoard[row, col].GetComponent<Block>().spriteName;
			if(match != phosphorusAssetName)
			{
				while (cont && row + v < rows + 1)
				{

					if(thisBoard[row + v, col] && thisBoard[row + v, col].GetComponent<Block>().spriteName == match
					   && thisBoard[row + v, col].GetComponent<Block>().matched == false
					   && thisBoard[row + v, col].GetComponent<BlockMatch3>().falling == false
					   && thisBoard[row + v, col].GetComponent<BlockMatch3>().unmatchableBlock == false)
					{
						vertLenght ++;
						v ++;
					}
					else
					{
						break;
					}
				}
			}
		}
		// Horizontal
		if(cols - col >= 3)
		{
			int h = 0;
			bool cont = true;
			
			string match = thisBoard[row, col].GetComponent<Block>().spriteName;
			if(match != phosphorusAssetName)
			{
				while (cont && col + h < cols)
				{
					if (thisBoard[row, col + h] && thisBoard[row, col + h].GetComponent<Block>().spriteName == match
					    && thisBoard[row, col + h].GetComponent<Block>().matched == false
					    && thisBoard[row, col + h].GetComponent<BlockMatch3>().falling == false
					    && thisBoard[row, col + h].GetComponent<BlockMatch3>().unmatchableBlock == false)
					{
						horizLenght ++;
						h ++;
					}
					else
					{
						break;
					}
				}
			}
		}
		
		if(vertLenght >= 3 || horizLenght >= 3)
		{
			return true;
		}
		
		return false;
	}
	
	private void CheckForNewBlocks() 
	{
		// Any empty row-0 cell gets a new tile at its stored position, and its block is registered
		// and sorted. Because firstSort is false here, the new block may come up as the useless
		// ingredient.
		for (int i = 0; i < cols; i ++) 
		{
			if(!Board.instance.board[0, i])
			{
				GameObject obj;
				obj = (GameObject)Instantiate(blockPrefab, Board.instance.blockPositions[0, i], Quaternion.identity); 
				obj.name = "tile" + 0 + i; 
				obj.transform.SetParent(transform);
				
				board[0, i] = obj.transform.FindChild("block").gameObject;
				board[0, i].GetComponent<Block>().row = 0;
				board[0, i].GetComponent<Block>().col = i;
				
				board[0, i].transform.SetParent(transform);
				
				SortType(0, i);
			}
		}
	}

	/// <summary>
	/// Calls MatchCheck on every occupied cell in rows 1 to rows even after a hit, so all runs
	/// present this frame are marked; the result is true if any call found one.
	/// </summary>
	public bool CheckBoardForMatches(GameObject[,] thisBoard)
	{
		bool cont = false;
		// Start one row ahead
		for (int i = 1; i < rows + 1; i ++) 
		{
			// Maintaining cols
			for (int j = 0; j < cols; j ++) 
			{
				if(thisBoard[i, j])
				{
					// Set value only in first match check
					if(!cont)
					{
						cont = MatchCheck(i, j, thisBoard);
					}
					else
					{
						MatchCheck(i, j, thisBoard);
					}
				}
			}
		}
		return cont; 
	}

	public void CheckForUsellesIngredientsMatch()
	{
		colsList = new List<bool>();
		for (int i = 0; i < cols; i ++) {
			colsList.Add(false);
		}

		// With cols 4 and useless blocks in columns 0, 1 and 3, column 2 stays false and nothing
		// happens.
		foreach (BlockMatch3 uselessIngredient in usellesIngredients) {
			colsList[uselessIngredient.col] = true;
		}

		foreach (bool isCol in colsList) {
			if(!isCol)
			{
				return;
			}
		}

		// The effect gets its own copy of the list, because the list is cleared right after, and
		// is placed one unit nearer in z than the first useless block.
		GameObject effect = (GameObject)GameObject.Instantiate(usellesIngredientsClearEffectPrefab);
		effect.GetComponent<UsellessIngredientsClearEffect>().blocksToFade = new List<BlockMatch3>(usellesIngredients);
		effect.GetComponent<UsellessIngredientsClearEffect>().zPos = usellesIngredients[0].transform.position.z - 1;
		usellesIngredients.Clear();
	}

	/// <summary>
	/// Plain holder for an ingredient name and a required total, which defaults to 1.
	/// </summary>
	public class RequiredIngredient
	{
		public string ingredient = string.Empty;
		public int total = 1;
	}
}
