/*
 * Builds analytics screen paths from the current stage and reports them through
 * Analytics.changeScreen, with one call for each game screen whose tag is set in the inspector.
 */
using UnityEngine;

public class GATagManager : MonoBehaviour
{

	public LevelManager levelManager;

	public static GATagManager instance;

	private string baseTag{
		get{
			// For stage 15 this gives "/jogar/livro-2/receita-15"; each call then adds its own tag
			// after it.
			return "/jogar/livro-" + GetBookByStage(LevelManager.StageNumber) + "/receita-" + LevelManager.StageNumber;
		}
	}
	public string ingameTag;
	public string gameOverTag;
	public string instructionsTag;
	public string pauseTag;

	public void Awake ()
	{
		instance = this;
	}

	// Use this for initialization
	public void Start ()
	{
		
	}

	public void IngameCall ()
	{
		Analytics.changeScreen (baseTag + ingameTag);
	}

	public void GameOverCall ()
	{
		Analytics.changeScreen (baseTag + gameOverTag);
	}

	public void InstructionsCall ()
	{
		Analytics.changeScreen (baseTag + instructionsTag);
	}

	public void PauseCall ()
	{
		Analytics.changeScreen (baseTag + pauseTag);
	}
	/// <summary>
	/// Stages up to 12 map to book 1, 13–18 to book 2, 19–30 to book 3, and anything above to book
	/// 4; zero or negative stages fall into book 1.
	/// </summary>
	public static int GetBookByStage(int stage){
		var book = 0;
		if (stage <= 12) {
			book = 1;
		} else if (stage <= 18){
			book = 2;
		} else if (stage <= 30){
			book = 3;
		} else {
			book = 4;
		}

		return book;
	}
}
