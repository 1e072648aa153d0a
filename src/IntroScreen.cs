/*
 * On start, loads the recipe and book data for LevelManager.StageNumber and shows the recipe image
 * and name. It then picks one of four serialized character presets to set the portrait and
 * introduction text. Finally it clones ingredientBlock once for each ingredient of the recipe's
 * first step, under ingredientParent.
 */
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;


public class IntroScreen : MonoBehaviour {
	
	[System.Serializable]
	public struct Character {
		public Sprite image;
		[Multiline]
		public string introduction;
	}

	RecipeObject stage;
	BookObject book;

	[SerializeField]
	public Image recipeImage;
	[SerializeField]
	public Text recipeName;
	[SerializeField]
	public Text recipeIntro;

	[SerializeField]
	public Image charImage;
	[SerializeField]
	public Character charDefault;
	[SerializeField]
	public Character charEdu;
	[SerializeField]
	public Character charLuigi;
	[SerializeField]
	public Character charLuisa;
	
	[SerializeField]
	private GameObject ingredientBlock;

	[SerializeField]
	private Transform ingredientParent;


	void Start(){
		stage = RecipeObject.Load(LevelManager.StageNumber);
		book = BookObject.GetByStage(LevelManager.StageNumber);

		recipeImage.sprite = stage.image;
		recipeName.text = stage.Name;

		Character character;
		// Any presentation value other than EDU, LUIGI or LUISA falls back to charDefault.
		switch(book.GetStageByIndex(LevelManager.StageNumber).character){
		case BookObject.StageData.CharacterPresentation.EDU:
			character = charEdu;
			break;
		case BookObject.StageData.CharacterPresentation.LUIGI:
			character = charLuigi;
			break;
		case BookObject.StageData.CharacterPresentation.LUISA:
			character = charLuisa;
			break;
		default:
			character = charDefault;
			break;
		}
		charImage.sprite = character.image;
		recipeIntro.text = character.introduction;

		// Only step 0's ingredients are listed; later steps are ignored here.
		for (int i = 0; i < stage.steps[0].ingredients.Length; i++) {
			// Two empty RectTransform children are added before the eleventh tile, so tiles from
			// index 10 on sit two slots later in the parent's child order.
			if(i == 10){
				new GameObject("Dummy Game Object").AddComponent<RectTransform>().transform.SetParent(ingredientParent);
				new GameObject("Dummy Game Object").AddComponent<RectTransform>().transform.SetParent(ingredientParent);
			}
			IngredientObject ingredient = IngredientObject.Load(stage.steps[0].ingredients[i]);
			GameObject ingredientInstance = (GameObject)Instantiate(ingredientBlock);
			ingredientInstance.transform.SetParent(ingredientParent);
			ingredientInstance.transform.localScale = Vector3.one * 0.75f;
			if(ingredient == null){
				Debug.Log("Ingredient not found: " + stage.steps[0].ingredients[i].ToString());
				// Debug.Break pauses the editor so the missing id can be inspected.
				Debug.Break();
			}
			// The clone must have Background/Image and Background/Name children, or FindChild
			// returns null here.
			ingredientInstance.transform.FindChild("Background").FindChild("Image").GetComponent<Image>().sprite = ingredient.image.regular;
			ingredientInstance.transform.FindChild("Background").FindChild("Name").GetComponent<Text>().text = ingredient.Name;
			ingredientInstance.SetActive(true);

		}
	}
}
