/*
 * While the game is in the ORGANIZE state, scans the board every frame along each row and then
 * each column, looking for runs of identical ingredient sprites. CheckIngredients carries the run
 * between calls in lastIngredient, matchCount and matchedBlocks, so Update resets them at the end
 * of each line. When a run reaches ingredientCombinationQuantity, ChangeBlock makes its second
 * block a power-up and gives the run's other non-power-up blocks the board's scarce ingredient
 * sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrganizeManager : MonoBehaviour {
    
    public int ingredientCombinationQuantity;
    
    public static OrganizeManager instance;
    
    private int matchCount = 0;
    
    public float minigameTimeInSeconds = 60f;
    public List<IngredientBlock> matchedBlocks = new List<IngredientBlock>();
    
    [System.Serializable]
    public class IngredientBlock {
        public GameObject block;
        public int row;
        public int col;
        public string spriteName;
    }
    
    public IngredientBlock lastIngredient = new IngredientBlock() { spriteName = string.Empty, row = 0, col = 0, block = null };
    
    void Awake () {
        instance = this;
    }
    
	// Use this for initialization
	void Start () {
        
	}
	
    void CheckIngredients(int row, int col) {

		// Nothing is checked while the board is disabled or while the movement manager does not
		// allow matching.
		if(Board.instance.enabled && BlockMovementManager.instance.canCheckForMatch) {

        Block curBlock = Board.instance.board[row, col].GetComponent<Block>();
        
        GameObject curBlockGO = Board.instance.board[row, col];
            // A power-up block is recorded under the name Superblock, so the next block is
            // compared against that name.
            if (!curBlock.powerUp) {
            if (lastIngredient.spriteName != string.Empty) {
                
                if (lastIngredient.spriteName.Equals(curBlock.spriteName)) {
                    matchCount++;
                    matchedBlocks.Add(lastIngredient);
                    
                }
                else {
                    matchedBlocks = new List<IngredientBlock>();
                    matchCount = 0;
                }
				
                // Example with quantity 3: blocks A, A, A raise matchCount to 1 and then 2, the
                // list holds the first two blocks, and the current block is added. The run is then
                // converted and cleared.
                if (matchCount == ingredientCombinationQuantity-1) {
                    matchedBlocks.Add(new IngredientBlock { block = curBlockGO.gameObject, col = col, row = row, spriteName = curBlock.spriteName });
                    
                    ChangeBlock(row, col);
                    matchCount = 0;
                    matchedBlocks = new List<IngredientBlock>();
                }
            }
            
            // The current block becomes the start of the next comparison, even right after a
            // conversion.
            lastIngredient = new IngredientBlock() { spriteName = curBlock.spriteName, block = curBlockGO, col = col, row = row };
            }
            else {  
                lastIngredient = new IngredientBlock() { spriteName = "Superblock", block = curBlockGO, col = col, row = row };
            }
            
        }
    }
    
    void ChangeBlock(int row, int col) {
        // Needs at least two entries. In a three-block run, index 1 is the middle block.
        IngredientBlock healthyIngredient = matchedBlocks[1];
        matchedBlocks.RemoveAt(1);
        healthyIngredient.block.GetComponent<Block>().powerUp=true;
        for (int i = 0; i < matchedBlocks.Count; i++) {
			
            Block curBlock = matchedBlocks[i].block.GetComponent<Block>();
            
            // Blocks that are already power-ups keep their sprite.
            if(!curBlock.powerUp) {
            string scarceIngredient = Board.instance.GetScarceIngredient();
            curBlock.sprite.SetSprite(scarceIngredient);
            }
        }
    }
    
	// Update is called once per frame
	void Update () {
        if (GameManager.instance.state == GameManager.State.ORGANIZE) {
            // Row 0 is the hidden spawn row; the visible rows are 1 to rows.
            for (int row = 1; row <= Board.instance.rows; row++) {
                for (int col = 0; col < Board.instance.cols; col++) {
                    CheckIngredients(row, col);
                }
                
                // Resetting here means a run never continues from the end of one row into the
                // next.
                lastIngredient = new IngredientBlock() { spriteName = string.Empty, row = 0, col = 0, block = null };
				matchCount = 0;
				matchedBlocks = new List<IngredientBlock>();

            }
            
            for (int col = 0; col < Board.instance.cols; col++) {
                for (int row = 1; row <= Board.instance.rows; row++) {
                    CheckIngredients(row, col);    
                }
                
                lastIngredient = new IngredientBlock() { spriteName = string.Empty, row = 0, col = 0, block = null };
				matchCount = 0;
				matchedBlocks = new List<IngredientBlock>();
            }
        }
	}
}
