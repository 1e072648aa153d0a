/*
 * A selectable book entry that sends its id to the book manager's ChangeCurrentBook when it is
 * selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class BookRef : MonoBehaviour {

	public RecipeBookStageSelect bookManager;
	public Image bookImage;
	public int id;
	public void Select () {
		bookManager.ChangeCurrentBook (id);
	}
}
