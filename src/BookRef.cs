using UnityEngine;
using UnityEngine.UI;

public class BookRef : MonoBehaviour {

	public RecipeBookManager bookManager;
	public Image bookImage;
	public int id;
	public void Select () {
		bookManager.ChooseBook (id);
	}
}
