/*
 * Frees unused assets, then asks RecipeSelectManager to open the screen for this button's recipe
 * number.
 */
using UnityEngine;

public class RecipeButton : MonoBehaviour {
    public int recipe;

    public void SetRecipe()
    {
        Resources.UnloadUnusedAssets();
        RecipeSelectManager.instance.OpenRecipeScreen(recipe);
    }
}
