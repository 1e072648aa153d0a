using UnityEngine;
using System.Collections.Generic;


public partial class Board : MonoBehaviour
{
	// Singleton
	public static Board instance;

	// Block Prefab
	public GameObject blockPrefabForBounds;

	// Bounds of the board
	public BoxCollider2D boardCollider;

	/// <summary>
	/// World position for each cell, set at start and used to spawn tiles in row 0.
	/// </summary>
	public Vector3[,] blockPositions;

	// Board matrix (Lines + 1, Columns)
	public GameObject [,] board;
	
	// Initial Position for block instantiation 
	public Vector3 initialPosition;
	
	// Rows and columns of the board
	public int rows;
	public int cols;
	
	// Board medium size
	public float width;
	public float height;
	public float left;
	public float right;
	public float top;
	public float bottom;

	public float blockWidth;
	public float blockHeight;
	
	// Game size
	public float gameWidth;
	public float gameHeight;

	// Block size
	public float blockSize;

	// Number of columns(?)
	public int columns;
	
	// Number of lines
	public int lines;

	// Number of blocks in the highest line(?)
	public int blocksOnTop;

	// Array of all possible sortables sprites
	public List<string> sortable;

	/// <summary>
	/// The shuffle below works on sortable only.
	/// </summary>
	public List<string> allSortable;

	int sortTries = 0;

	public List<string> allStageBlockTypes;

	public bool lastSort = false;

	// Flies a matched ingredient to the recipe bar (ClearEffectMatch3).
	public GameObject clearEffectPrefab;

	/// <summary>
	/// Shuffle the sortable array.
	/// </summary>
	private void Shuffle() {
		// Fisher-Yates shuffle. The upper bound of Random.Range with integers is exclusive, so
		// every position, j included, can be picked.
		for (int j = 0; j < sortable.Count; j ++) {
			int rand = Random.Range(j, sortable.Count); 
			
			string t = sortable[rand];
			
			sortable[rand] = sortable[j];
			sortable[j] = t;
		}
	}

	/// <summary>
	/// The stage ingredient the board now holds fewest of, other than that of the run that
	/// OrganizeManager is breaking up.
	/// </summary>
	public string GetScarceIngredient() {
		string scarce = null;
		int fewest = int.MaxValue;
		foreach (Recipe recipe in Orders.instance.stageDish.recipes) {
			foreach (string ingredient in recipe.ingredients) {
				// Blazing ingredients sit on the board under their blazable sprite.
				string sprite = OrdersMatch3.instanceSon.GetBlazableName(ingredient);
				if (sprite == OrganizeManager.instance.lastIngredient.spriteName) {
					continue;
				}
				int count = 0;
				foreach (GameObject block in board) {
					if (block && block.GetComponent<Block>().sprite.GetCurrentSpriteDef().name == sprite) {
						count++;
					}
				}
				if (count < fewest) {
					fewest = count;
					scarce = sprite;
				}
			}
		}
		return scarce;
	}

	/// <summary>
	/// Sets each matched block's converging centre and makes the clear effect of the run's
	/// ingredient, which flies to that ingredient's slot on the recipe bar.
	/// </summary>
	public void FillClearEffect(List<GameObject> matches, Vector2 min, Vector2 max, ref Rect center, GameObject convergingPoint = null) {
		center = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
		// An L or T converges on the shared block, a straight run on the middle of its area.
		Vector2 point = convergingPoint ? (Vector2)convergingPoint.transform.position : center.center;
		foreach (GameObject match in matches) {
			match.GetComponent<Block>().currentMatchedCenter = point;
		}

		string ingredient = matches[0].GetComponent<Block>().sprite.GetCurrentSpriteDef().name;
		if (ingredient == "phosphorus") {
			return;
		}
		// The classic stages score the recipe steps and the cooked dishes, not the lines: the line
		// points that the match started are dropped, and the match collects the ingredients of the
		// current recipe step.
		if (!LevelManager.instance.match3Game) {
			OrdersMatch3.instanceSon.StopCoroutine("WaitToClearMatches");
			Orders.instance.CollectIngredient(OrdersMatch3.instanceSon.GetBlazingName(ingredient));
		}
		GameObject effect = (GameObject)Instantiate(clearEffectPrefab, new Vector3(point.x, point.y, transform.position.z - 10), Quaternion.identity);
		effect.GetComponent<tk2dSprite>().SetSprite(OrdersMatch3.instanceSon.GetBlazingName(ingredient));
		effect.GetComponent<ClearEffectMatch3>().destination = OrdersMatch3.instanceSon.GetCurPositionToMoveTo(ingredient);
	}
}
