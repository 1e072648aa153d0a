/*
 * Closes the recipe info screen in two steps: the first Close only clears the manager's
 * infoGraphOpen flag, and a later Close hides the screen.
 */
using UnityEngine;

public class CurrentRecipeInfoScreen : MonoBehaviour {
	public tk2dSprite tittle;
	public tk2dSprite instruction;
	public tk2dSprite image;
	public tk2dSprite infoGraph;
	
	public tk2dUIScrollableArea scrollArea;
	
	public void Close() {
		if (RecipeSelectManager.instance.infoGraphOpen) {
			RecipeSelectManager.instance.infoGraphOpen = false;
		} else {
			gameObject.SetActive (false);
		}
		
		if (scrollArea != null) {
			scrollArea.Value = 0;
		}
	}
}
