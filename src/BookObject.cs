/*
 * Defines a book of stages as a Unity asset and works out which book and stage a global stage
 * number belongs to. GetByStage maps a stage number to a book number. Load fetches Books/book_N
 * from Resources and stores it in a shared static. GetStageByIndex turns the same stage number
 * into a slot in that book's stage array. CurrentBook fills the static from
 * LevelManager.StageNumber on first read, and any later Load call replaces what it returns.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu]
public class BookObject : ScriptableObject
{
	public enum Status
	{
		ACTIVE,
		INACTIVE,
		HIDDEN
	}

	[Serializable]
	public class StageData
	{
		public enum CharacterPresentation
		{
			DEFAULT,
			EDU,
			LUIGI,
			LUISA
		}
		public enum GameMode
		{
			CLASSIC,
			MATCH3
		}
		[Serializable]
		public class GridSize
		{
			/// <summary>
			/// Range limits only what the inspector allows, and values set from code are not
			/// clamped; blazing positions use 0–5, the cell indices of the largest 6 by 6 grid.
			/// </summary>
			[Range(1, 6)]
			public int rows = 6;
			[Range(1, 6)]
			public int columns = 6;
		}
		[Serializable]
		public class ConfigurationData
		{
			[Serializable]
			public struct BlazingPosition
			{
				[Range(0, 5)]
				public int row;
				[Range(0, 5)]
				public int column;
			}

			[Range(0, 10)]
			public int maxUnmatchableElements = 0;
			[Range(2, 10)]
			public int maxDifferentElements = 2;
			public int timeSeconds = 60;
			public BlazingPosition[] blazing;
		}
		[Serializable]
		public class CookTimeData
		{
			[Range(0, 60)]
			public float raw;
			[Range(0, 60)]
			public float cooked;
			[Range(0, 60)]
			public float burn;
			[Range(0, 60)]
			public float autoRemove;
		}
		[Serializable]
		public class ScoreData
		{
			public float minOneStar;
			public float minTwoStars;
			public float minThreeStars;
		}
		[SerializeField]
		private Status m_status = Status.ACTIVE;
		[SerializeField]
		private RecipeObject.Recipe m_recipe;
		[SerializeField]
		private GameMode m_gameMode = GameMode.CLASSIC;
		[SerializeField]
		private CharacterPresentation m_characterPresentation;
		[SerializeField]
		private GridSize m_gridSize;
		[SerializeField]
		private ConfigurationData m_configurationData;
		[SerializeField]
		private CookTimeData m_cookTimeData;
		[SerializeField]
		private ScoreData m_scoreData;

		public Status status
		{
			get
			{
				return m_status;
			}
		}
		public RecipeObject recipe
		{
			get
			{
				// Loads the recipe asset from Resources again on every read instead of keeping it.
				return RecipeObject.Load(m_recipe);
			}
		}
		public GameMode mode
		{
			get
			{
				return m_gameMode;
			}
		}
		public CharacterPresentation character
		{
			get
			{
				return m_characterPresentation;
			}
		}
		public GridSize size
		{
			get
			{
				return m_gridSize;
			}
		}
		public ConfigurationData configuration
		{
			get
			{
				return m_configurationData;
			}
		}
		public CookTimeData time
		{
			get
			{
				return m_cookTimeData;
			}
		}
		public ScoreData score
		{
			get
			{
				return m_scoreData;
			}
		}
	}

	private static BookObject _currentBook = null;

	[SerializeField]
	private Status m_status;
	[SerializeField]
	private string m_name;
	[SerializeField]
	private Sprite m_image;
	[SerializeField]
	private StageData[] m_stagesData;
	/// <summary>
	/// Not serialized, so it is set only when the book comes through Load; LoadAll does not set it.
	/// </summary>
	private int myIndex;

	public string Name 
	{
		get
		{
			return m_name;
		}
	}
	public Status status
	{
		get
		{
			return m_status;
		}
	}
	public Sprite image
	{
		get
		{
			return m_image;
		}
	}
	public StageData[] stages
	{
		get
		{
			return m_stagesData;
		}
	}
	public int index
	{
		get
		{
			return myIndex;
		}
	}

	public static BookObject CurrentBook
	{
		get
		{
			if (_currentBook != null)
				return _currentBook;
			
			_currentBook = BookObject.GetByStage(LevelManager.StageNumber);
			return _currentBook;
		}
	}

	public RecipeObject[] GetAllRecipes()
	{
		// One recipe per stage, in stage order, and each entry costs a Resources load.
		RecipeObject[] recipes = new RecipeObject[stages.Length];

		for (int i = 0; i < stages.Length; i++)
			recipes[i] = stages[i].recipe;

		return recipes;
	}
		
	/// <summary>
	/// Converts a global stage number into a slot in this book's stage array, using the same ranges
	/// as GetByStage: stages 1–12, 13–18, 19–30 and 31 onward each start at slot 0. For example,
	/// stage 20 becomes 1, the second stage of book 3. Zero or negative input gives a negative
	/// index and throws.
	/// </summary>
	public StageData GetStageByIndex(int index)
	{
		if (index > 30)
			index -= 31;
		else if (index > 18)
			index -= 19;
		else if (index > 12)
			index -= 13;
		else
			--index;

		return m_stagesData[index];
	}

	/// <summary>
	/// Returns the cached book when its index matches; otherwise it loads Books/book_N and makes
	/// that the cached book, so a later CurrentBook read returns it.
	/// </summary>
	public static BookObject Load(int book)
	{
		if (_currentBook != null && _currentBook.myIndex == book)
			return _currentBook;
		
		_currentBook = Resources.Load<BookObject>("Books/book_" + book);
		_currentBook.myIndex = book;
		return _currentBook;
	}

	public static BookObject[] LoadAll()
	{
		return Resources.LoadAll<BookObject>("Books");
	}

	public static BookObject GetByStage(int stage)
	{
		// Book 1 holds stages 1–12, book 2 holds 13–18, book 3 holds 19–30 and book 4 holds 31–39;
		// the table is rebuilt on each call.
		Dictionary<int, int> index = new Dictionary<int, int>()
		{
			{ 1, 1 },
			{ 2, 1 },
			{ 3, 1 },
			{ 4, 1 },
			{ 5, 1 },
			{ 6, 1 },
			{ 7, 1 },
			{ 8, 1 },
			{ 9, 1 },
			{ 10, 1 },
			{ 11, 1 },
			{ 12, 1 },
			{ 13, 2 },
			{ 14, 2 },
			{ 15, 2 },
			{ 16, 2 },
			{ 17, 2 },
			{ 18, 2 },
			{ 19, 3 },
			{ 20, 3 },
			{ 21, 3 },
			{ 22, 3 },
			{ 23, 3 },
			{ 24, 3 },
			{ 25, 3 },
			{ 26, 3 },
			{ 27, 3 },
			{ 28, 3 },
			{ 29, 3 },
			{ 30, 3 },
			{ 31, 4 },
			{ 32, 4 },
			{ 33, 4 },
			{ 34, 4 },
			{ 35, 4 },
			{ 36, 4 },
			{ 37, 4 },
			{ 38, 4 },
			{ 39, 4 }
		};

		// Any stage outside 1–39 ends here.
		if (!index.ContainsKey(stage))
			throw new UnityException("Invalid book index: " + stage);

		return Load(index[stage]);
	}
}
