/*
 * Shows one dish at a time, with its recipes drawn as rows of ingredient blocks. Start records the
 * cursor's starting position, measures one ingredient block from the prefab's renderer bounds,
 * loads a DishManager from Resources and shows currentIndex. ShowRecipe replaces the previous dish
 * block with a new one at the cursor. It then adds one row per recipe, with one block per
 * ingredient. Next and Previous wrap currentIndex around allDishes.
 */
using UnityEngine;

public class RecipesScenesManager : MonoBehaviour
{
    public GameObject ingredientBlockPrefab;
    public GameObject introScreenDisplay;

    /// <summary>
    /// Measured in Start from the prefab's renderer bounds; used as the step between ingredient
    /// blocks.
    /// </summary>
    public float blockWidth, blockHeight;

    public Vector3 startPos;

    public Transform introScreenRecipeCurPos;
    public float currentIntroScreenColumn;
    public float introScreenColumns;
    public float widthDistanceBetweenColumns;

    public DishManager dishManager;

    public int currentIndex;

    /// <summary>
    /// The dish display shown now; it is destroyed and rebuilt on every ShowRecipe.
    /// </summary>
    GameObject DishBlock;

    void Start()
    {
        startPos = introScreenRecipeCurPos.position;

        blockWidth = ingredientBlockPrefab.GetComponent<Renderer>().bounds.max.x - ingredientBlockPrefab.GetComponent<Renderer>().bounds.min.x;
        blockHeight = ingredientBlockPrefab.GetComponent<Renderer>().bounds.max.y - ingredientBlockPrefab.GetComponent<Renderer>().bounds.min.y;

        GameObject dishManagerOb = Instantiate(Resources.Load("DishManager")) as GameObject;

        this.dishManager = dishManagerOb.GetComponent<DishManager>();

        this.ShowRecipe(currentIndex);

    }

    internal void ShowRecipe(int recipeIndex)
    {
        this.introScreenDisplay.SetActive(true);

        // Resetting the cursor first draws every dish at the same spot, whatever column move the
        // previous call made.
        this.introScreenRecipeCurPos.position = startPos;

        int count = 0;
        float newCount = 0;

        if (DishBlock)
        {
            Destroy(DishBlock);
        }

        DishBlock = Instantiate(Resources.Load("Prefab/Core/DishBlockDisplay"), introScreenRecipeCurPos.position, Quaternion.identity) as GameObject;

        DishBlock.transform.FindChild("Image").GetComponent<tk2dSprite>().SetSprite(dishManager.allDishes[recipeIndex].spriteName);
        DishBlock.transform.FindChild("Name").GetComponent<tk2dTextMesh>().text = dishManager.allDishes[recipeIndex].name;
        DishBlock.transform.FindChild("Name").GetComponent<tk2dTextMesh>().Commit();

        DishBlock.transform.parent = introScreenDisplay.transform;

        foreach (Recipe r in dishManager.allDishes[recipeIndex].recipes)
        {
            
            // Column of the ingredient within its row; count is the row, one per recipe.
            int index = 0;
            foreach (string ingredient in r.ingredients)
            {
                if (count > 0)
                {
                    // The row offset is the row number times the block height plus a 5-unit gap
                    // per row; with blockHeight 40, row 2 gives 90. Row 0 keeps an offset of 0.
                    newCount = (count * blockHeight) + (5 * count);
                }

                CreateIngredientBlocksDisplay(blockWidth, blockHeight, DishBlock.transform, count, newCount, index, ingredient);
                index++;
            }

            count++;

        }

        newCount = blockHeight;

        if (count > 0)
        {
            // Total height of the rows just drawn, with a 15-unit gap per row; 3 rows of height 40
            // give 165.
            newCount = (count * blockHeight) + (15 * count);
        }

        // The cursor moves one column right until introScreenColumns is reached; then it moves by
        // newCount + 12 along y and the column count returns to 0.
        if (currentIntroScreenColumn < introScreenColumns)
        {
            this.introScreenRecipeCurPos.Translate(widthDistanceBetweenColumns, 0, 0);
            currentIntroScreenColumn++;
        }
        else
        {
            this.introScreenRecipeCurPos.Translate(0, newCount + 12, 0);
            currentIntroScreenColumn = 0;
        }
    }

    GameObject CreateIngredientBlocksDisplay(float blockWidth, float blockHeight, Transform cd, int row, float blockRow, int i, string item)
    {
        GameObject b = (GameObject)Instantiate(ingredientBlockPrefab, introScreenRecipeCurPos.position, Quaternion.Euler(0, 0, 0));

        b.transform.FindChild("ingredient").GetComponent<tk2dSprite>().SetSprite(item);
        b.transform.parent = cd.transform.FindChild("Recipes").transform;
        // Translate runs after parenting, along the block's own axes: x steps by width plus 5 per
        // ingredient, and y moves down by the row offset.
        b.transform.Translate(blockWidth * i + (5 * i), -blockRow, 0);
        b.name = "ingredient_" + item;
        return b;

        
    }

    public void Next()
    {
        // Wraps from the last dish back to index 0.
        if (currentIndex >= dishManager.allDishes.Count - 1) { currentIndex = 0; }
        else { currentIndex++;}

        this.ShowRecipe(currentIndex);
    }

    public void Previous()
    {
        // From index 0, wraps to the last dish.
        if (currentIndex == 0) { currentIndex = dishManager.allDishes.Count - 1; }
        else { currentIndex--; }

        this.ShowRecipe(currentIndex);
    }

}
