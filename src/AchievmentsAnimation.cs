/*
 * Reveals achieved trophies on the trophy screen. Trophies whose animation has already played are
 * shown at once in Start. After one second, the rest pulse, play their sound and are marked in
 * PlayerPrefs, so each animation plays only once.
 */
using UnityEngine;
using System.Collections;

public class AchievmentsAnimation : MonoBehaviour {

    public AchievmentEnabler achievmentEnabler;

	// Use this for initialization
	void Start () {
        foreach (TrophyEnabler achievment in achievmentEnabler.trophies)
        {
            if (PlayerPrefs.HasKey("TrophyAchieved" + achievment.name))
            {
                if (PlayerPrefs.HasKey("TrophyAnimationPlayed" + achievment.name))
                {
                    // Opaque white restores the sprite's normal look, and enabling the button lets
                    // the trophy be tapped.
                    achievment.GetComponent<Renderer>().enabled = true;
                    achievment.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                    achievment.GetComponent<tk2dButton>().enabled = true;
                }
            }
        }
        StartCoroutine(PlayTrophyAnimations());
	}

    IEnumerator PlayTrophyAnimations()
    {
        yield return new WaitForSeconds(1);
        foreach (TrophyEnabler achievment in achievmentEnabler.trophies)
        {
            if (PlayerPrefs.HasKey("TrophyAchieved" + achievment.name))
            {
                if (!PlayerPrefs.HasKey("TrophyAnimationPlayed" + achievment.name))
                {
                    achievment.gameObject.GetComponent<PulseEffectCommon>().enabled = true;
                    achievment.GetComponent<Renderer>().enabled = true;
                    achievment.GetComponent<AudioSource>().Play();
                    PlayerPrefs.SetInt("TrophyAnimationPlayed" + achievment.name, 1);
                    achievment.GetComponent<tk2dButton>().enabled = true;
                    // The half-second pause staggers newly animated trophies; trophies already
                    // animated are skipped without waiting.
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }
    }
}
