/*
 * Defines a recipe as a Unity asset: its name, its information text and infographic, and the steps
 * that list ingredients and whether each step uses the oven or the fridge. The Load overloads
 * resolve an enum value, an integer or a lowercase name to Recipes/<name>/data. The enum overload
 * writes the recipe value onto the loaded asset because that field is not serialized, so recipe
 * reads the default until Load has run.
 */
using UnityEngine;
using System;

[Serializable, CreateAssetMenu]
public class RecipeObject : ScriptableObject
{
	[Serializable]
	public enum Recipe
	{
		/// <summary>
		/// Numbering starts at 1, so Load(int) with 1 gives FONDUE, and no member has the value 0.
		/// </summary>
		FONDUE = 1,
		SORVETE_MARAVILHA,
		MACARRAO_SENSAZIONALE,
		CAKE_POP,
		SALADA_BOLINHA,
		BISCOITO_AMANTEIGADO,
		BROWNIE,
		MOUSSE_MANGA,
		BATATA_ROSTIE,
		MINI_OMELETE,
		RABANADA_FORNO,
		PIZZA,
		BISCOITO_QUEIJO,
		PAO_DE_QUEIJO,
		PAOFACIL,
		DOCINHO,
		ESFIRRA,
		QUICHE,
		SORVETE_BANANA,
		BISCOITO_AMENDOIM,
		TAPIOCA,
		SUCO,
		SACOLE,
		PASTEL,

		MADELEINES,
		BOLO_CENOURA_GANACHE,
		MUFFIN_SALGADO,
		TORTA_DE_MACA,
		HAMBURGUER,
		PAOSURPRESA,
		CACHORRO_QUENTE_FOLHADO,
		CUSCUZ_TAPIOCA,
		SALPICAO_FRANGO,
		FOLHADO_MACA,
		YAKISOBA,
		BOLINHO_MILHO_GOIABADA,
		CHEESECAKE_BAUNILHA,
		ROLINHOS_VIETNAMITAS,
		PAD_THAI
	}

	[Serializable]
	public class Information
	{
		public Sprite infographicImage;

		[Multiline]
		public string ingredients;
		[Multiline]
		public string prepareMode;
	}

	[Serializable]
	public class Step
	{
		public enum LocalPrepare
		{
			OVEN,
			FRIDGE
		}

		public LocalPrepare localPrepare = LocalPrepare.OVEN;
		public IngredientObject.Ingredient[] ingredients;
	}

	private Recipe m_recipe;
	private Sprite m_image;
	private Sprite m_icon;
	private Animator m_animation;

	[SerializeField]
	private string m_name;
	[SerializeField]
	private Information m_infosData;
	[SerializeField]
	private Step[] m_stepsData;

	public Recipe recipe 
	{ 
		get
		{
			return m_recipe;
		}
	}

	public string Name 
	{
		get
		{
			return m_name;
		}
	}
	
	public Sprite image
	{
		get
		{
			// Loaded lazily on the first read; Unity's object test also treats a destroyed sprite
			// as missing.
			if (!m_image)
				LoadImage();

			return m_image;
		}
	}

	public Information information
	{
		get
		{
			return m_infosData;
		}
	}

	public Step[] steps
	{
		get
		{
			return m_stepsData;
		}
	}

	public void LoadImage()
	{
		// Uses the enum name as written, for example Recipes/PIZZA/image, while Load uses the
		// lowercased name.
		m_image = Resources.Load<Sprite>("Recipes/" + recipe + "/image");
	}

	public static RecipeObject Load(int recipe)
	{
		return Load((Recipe)recipe);
	}

	public static RecipeObject Load(Recipe recipe)
	{
		var data = Resources.Load<RecipeObject>("Recipes/" + recipe.ToString().ToLower() + "/data");
		data.m_recipe = recipe;

		return data;
	}

	public static RecipeObject Load(string recipe)
	{
		// Matches only the lowercase enum name: "pizza" finds PIZZA, while "Pizza" throws.
		Recipe? r = null;

		foreach (Recipe rec in Enum.GetValues(typeof(Recipe)))
		{
			if (recipe == rec.ToString().ToLower())
			{
				r = rec;
				break;
			}
		}

		if (!r.HasValue)
			throw new UnityException("Trying to load an invalid recipe: " + recipe);

		return Load(r.Value);
	}
}
