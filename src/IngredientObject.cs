/*
 * Defines one ingredient as a Unity asset holding its name, its kind and a regular and a blazing
 * sprite, and loads such assets from Resources. Both Load overloads end in GetResource, which
 * reads Ingredients/<name>/data. The enum overload lowercases the member name first, so ABACAXI
 * reads Ingredients/abacaxi/data, while the string overload uses its argument unchanged.
 */
using UnityEngine;
using System;

[CreateAssetMenu]
public class IngredientObject : ScriptableObject
{
	/// <summary>
	/// Unity stores enum fields by number, so inserting or reordering members shifts every later
	/// value and changes what saved assets refer to. Members without an explicit value count on
	/// from the one before, so AGUA = 5 makes AVEIA_FLOCOS_BLAZING 6.
	/// </summary>
	[Serializable]
	public enum Ingredient
	{
		ABACAXI,
		ACUCAR,
		ACELGA_TIRAS,
		AGRIAO,
		AGUA = 5,
		AVEIA_FLOCOS_BLAZING,
		ALFACE,
		ALFACE_LISA,
		ALHO,
		ALHO_PICADO,
		ALHO_BLAZING,
		AMENDOIM,
		AMENDOIM_TORRADO_BLAZING,
		AMIDO_DE_MILHO,
		AMORAS,
		AZEITE,
		BANANA_TIJELA,
		BANANA,
		BATATA,
		BATATA_PALHA,
		BAUNILHA,
		BISCOITO_QUEIJO,
		BISCOITO_MAIZENA_BLAZING,
		BROTO_FEIJAO,
		BROCOLIS_CORTADO,
		CANELA,
		CARNE_MOIDA,
		CARNE_SECA,
		CEBOLA,
		CEBOLINHA,
		CEBOLA_PICADA_BLAZING,
		CENOURA,
		CENOURA_CORTADA,
		CENOURA_BLAZING,
		CENOURA_RALADA,
		CHOCOLATE_EM_PO,
		CHOCOLATE,
		COCO_RALADO,
		CONFEITO,
		CONFEITOS,
		CREAM_CHEESE,
		CREME_DE_LEITE,
		CREME_DE_LEITE_BLAZING,
		DOCE_DE_LEITE,
		ERVAS_FINAS,
		ESPINAFRE,
		FARINHA,
		FARINHAS,
		FARINHA_INTEGRAL,
		FATIAS_DE_PAO,
		FERMENTO,
		FONDUE,
		FRAMBOESA,
		FRUTA_SORTIDA,
		FUBA,
		GELATINA_SEM_SABOR,
		GELATINA,
		GELEIA,
		GELEIA_MORANGO,
		GELEIA_AMORA,
		GEMA_OVO,
		GOMA_TAPIOCA,
		GOIABADA_CASCAO,
		GUARANA,
		HAMBURGUER,
		HORTELA,
		IOGURTE,
		KIWI,
		LARANJA,
		LEITE_CONDENSADO,
		LEITE_DE_COCO,
		LEITE_DE_COCO_BLAZING,
		LEITE,
		LIMAO_RASPA,
		LIMAO,
		MACA,
		MACA_VERDE,
		MACA_PICADA_BLAZING,
		MACARRAO,
		MACARRAO_YAKISOBA_BLAZING,
		MACARRAO_ARROZ_BLAZING,
		MACARRAO_ARROZ_PADTHAI_BLAZING,
		MANGA,
		MANTEIGA,
		MANTEIGA_SEM_SAL,
		MANTEIGA_DERRETIDA_BLAZING,
		MARACUJA,
		MASSA_FOLHADA,
		MASSA_FOLHADA_BLAZING,
		MELANCIA,
		MINI_SALSICHA_BLAZING,
		MILHO_VERDE,
		MOLHO_SHOYU,
		MOLHO_TAMARINDO,
		MOLHO_PEIXE,
		MORANGO,
		MUSSARELA_BUFALA,
		NOZ_MOSCADA,
		NOZES,
		OREGANO,
		OLEO,
		OLEO_COCO = 150,
		/// <summary>
		/// Numbering continues from here rather than from OLEO_COCO = 150, so OVOS is 103; likewise
		/// PASTA_RICOTA = 123 makes the next member 124.
		/// </summary>
		OVO_CODORNA = 102,
		OVOS,
		PAO_FACIL,
		PAO_HAMBURGUER,
		PAO_SURPRESA,
		PAO,
		PARMESAO_RALADO,
		PASTA_AZEITONA,
		PASTA_SALMAO,
		PASTA_BETERRABA,
		PASTA_DE_OVO,
		PASTA_RICOTA = 123,
		PEITO_DE_FRANGO_DESFIADO_BLAZING,
		PEITO_DE_FRANGO_CUBOS,
		PRESUNTO,
		QUEIJO_COALHO,
		QUEIJO_MINAS,
		QUEIJO_PRATO,
		QUEIJO_RALADO,
		QUEIJO,
		QUICHE,
		RADICHE,
		RICOTA,
		SACOLE,
		SALSINHA,
		SAL,
		SALMAO,
		SALPICAO_FRANGO,
		SUCO_LIMAO,
		TABULEIRO_BOLO_BRANCO,
		TANGERINA,
		TAPIOCA,
		TOMATE_CEREJA,
		TOMATE,
		UVA_VERDE,
		UVA_PASSA_PRETA,
		VAGEM_CORTADA,
		MISSINGNO
	}

	[Serializable]
	public struct Images
	{
		public Sprite regular;
		public Sprite blazing;
	}

	[Serializable]
	public enum Type
	{
		REGULAR,
		BLAZING
	}

	[SerializeField]
	private Ingredient m_ingredient;
	[SerializeField]
	private Type m_type;
	[SerializeField]
	private string m_name = string.Empty;
	[SerializeField]
	private Images m_image = new Images();

	public Ingredient ingredient
	{
		get
		{
			return m_ingredient;
		}
	}
	public string Name 
	{
		get { return m_name; }
	}

	public Images image 
	{ 
		get { return m_image; } 
	}

	public Type type 
	{ 
		get { return m_type; } 
	}

	/// <summary>
	/// The string is used as given, so it must match the folder name exactly, including lowercase,
	/// to find what the enum overload would find.
	/// </summary>
	public static IngredientObject Load(string ingredient)
	{
		return GetResource(ingredient);
	}

	public static IngredientObject Load(Ingredient ingredient)
	{
		return GetResource(ingredient.ToString().ToLower());
	}

	private static IngredientObject GetResource(string ingredient)
	{
		// Resources.Load returns null when no asset exists at the path.
		return Resources.Load<IngredientObject>("Ingredients/" + ingredient + "/data");
	}
}
