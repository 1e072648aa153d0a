/*
 * Decides at start whether a trophy's sprite is shown, based on the saved per-stage stars; it only
 * ever turns the renderer on. pos chooses where AchievmentEnabler places this trophy's
 * requirements pop-up.
 */
using UnityEngine;

public class TrophyEnabler : MonoBehaviour {
    public enum PopUpPos { UP, DOWN, RIGHT, LEFT, LEFTFLIP,RIGHT_FAR}
    public tk2dSprite sprite;
    public string trophyName;

    public bool requireStageUnlocked;    
    public int stageNumber;
    internal bool stageRequiredAchieved;

    public bool requireStars;
    public int starsRequired;
    internal bool starsRequiredUnlocked;


    public PopUpPos pos;

    // Use this for initialization
	void Start () {
        int sum = 0;
        for (int i = 0; i < LevelManager.instance.dishManagerOb.GetComponent<DishManager>().allDishes.Count; i++)
        {
            sum += PlayerPrefs.GetInt("Stage" + (i+1) + "Stars");
            // The stage rule holds once any stage at or past stageNumber has a star; for example,
            // stageNumber 3 is met when Stage4Stars is 1.
            if (!stageRequiredAchieved)
            {
                // Stage 1 always counts as reached.
                if (PlayerPrefs.GetInt("Stage" + (i+1) + "Stars") > 0 && i+1 >= stageNumber || stageNumber == 1)
                {
                    stageRequiredAchieved = true;
                }
            }
            // The running sum is checked on each pass; if there are no dishes, neither flag is
            // set.
            if (sum >= starsRequired)
            {
                starsRequiredUnlocked = true;
            }
        }
        if (requireStars && requireStageUnlocked)
        {
            if (starsRequiredUnlocked && stageRequiredAchieved)
            {
                sprite.GetComponent<Renderer>().enabled = true;
            }
        }
        else if (starsRequiredUnlocked && requireStars || stageRequiredAchieved && requireStageUnlocked)
        {
            sprite.GetComponent<Renderer>().enabled = true;
        }
	}
}
