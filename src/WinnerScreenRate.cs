using UnityEngine;

/// <summary>
/// Rating shown on the winner and game-over screens: the dish, the score and, once the dish's
/// pulse has finished (callPopRate), the stars of this run.
/// </summary>
public class WinnerScreenRate : MonoBehaviour {
	public float score;
	public int curRate;
	public bool callPopRate;

	public void LoadAnimation(string spriteName) {
		throw new System.NotImplementedException();
	}
}
