using UnityEngine;

/// <summary>
/// Rating shown on the winner and game-over screens: the dish, the score and, once the dish's
/// pulse has finished (callPopRate), the stars of this run.
/// </summary>
public class WinnerScreenRate : MonoBehaviour {
	public float score;
	public int curRate;
	public bool callPopRate;

	// The dish image; its PulseEffect sets callPopRate when it has popped in.
	public tk2dSprite dish;
	// Only the winner screen shows the score.
	public tk2dTextMesh scoreText;
	public GameObject[] stars;

	public void LoadAnimation(string spriteName) {
		dish.SetSprite(spriteName);
	}

	void Update() {
		if (scoreText != null) {
			scoreText.text = "" + score;
			scoreText.Commit();
		}
		if (callPopRate) {
			for (int i = 0; i < stars.Length; i++) {
				stars[i].SetActive(i < curRate);
			}
		}
	}
}
