/*
 * Sets the image's sprite, keeping the current one when given null.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecipeViewer : MonoBehaviour {

	public Image image;

	public void Setup(Sprite viewSprite = null){
		if(viewSprite != null){
			image.sprite = viewSprite;
		}
	}
}
