/*
 * Watches star totals during play and raises a one-time pop-up for each trophy whose requirement
 * is met. It also builds a pop-up listing a trophy's requirements when asked. Start sums the saved
 * per-stage stars once. Update runs only in the two main play scenes and tests every trophy not
 * yet recorded under its TrophyAchieved key. Requirement pop-ups are tracked one at a time in
 * currentScreen, which ShowTrophyRequirements replaces and DestroyCurrentPopUp removes.
 */
using UnityEngine;
using System.Collections.Generic;
public class AchievmentEnabler : MonoBehaviour {

    public GameObject achievmentPopUpPrefab;
    public List<TrophyEnabler> trophies;

    /// <summary>
    /// Sum of the saved stars for stages 1 to N, where N is the dish count; it is fixed after
    /// Start.
    /// </summary>
    public int myStars;
    /// <summary>
    /// Stars saved for the stage being played, already counted in myStars.
    /// </summary>
    int stageStars;
    GameObject currentScreen;

	// Use this for initialization
	void Start () {
        // Stage keys are one-based, so dish index 0 reads Stage1Stars, and a missing key reads as
        // 0.
        for (int i = 0; i < LevelManager.instance.dishManagerOb.GetComponent<DishManager>().allDishes.Count; i++)
        {
            myStars += PlayerPrefs.GetInt("Stage" + (i+1) + "Stars");
        }
        stageStars = PlayerPrefs.GetInt("Stage" + LevelManager.StageNumber + "Stars");
	}
	
	// Update is called once per frame
	void Update () {
        if (Application.loadedLevelName == "MainScene" || Application.loadedLevelName == "MainSceneMatch3")
        {
            // Stars gained in the current stage beyond its saved ones are added to the saved total,
            // so a trophy can be reached before they are saved.
            int stars = GameManager.instance.GetCurrentStarsGained();
            // For example, with myStars 10, stageStars 2 and stars 3, the total is 10 + 1 = 11; if
            // stars is 1, Max keeps the extra at 0, so a lower replay never lowers the total.
            int totalStars = myStars + Mathf.Max(0, stars - stageStars);
            foreach (TrophyEnabler trophy in trophies)
            {
                // While this saved key exists, the trophy is skipped, so it fires at most once
                // across frames and sessions.
                if (!PlayerPrefs.HasKey("TrophyAchieved" + trophy.name))
                {
                    // When both flags are set, the star count must be reached and the trophy must
                    // belong to the stage now being played.
                    if (trophy.requireStars && trophy.requireStageUnlocked)
                    {
                        if (trophy.starsRequired <= totalStars)
                        {
                            if (trophy.stageNumber == LevelManager.StageNumber)
                            {
                                CreatePopUp(trophy);
                                PlayerPrefs.SetInt("TrophyAchieved" + trophy.name, 1);
                            }
                        }
                    }
                    else if (trophy.requireStars && trophy.starsRequired <= totalStars || trophy.requireStageUnlocked && (trophy.stageNumber == LevelManager.StageNumber && stars > 0))
                    {
                        // Reached when only the star rule is met, or when only the stage rule is
                        // met by gaining at least one star in the trophy's own stage; a trophy
                        // with neither flag never fires.
                        CreatePopUp(trophy);
                        PlayerPrefs.SetInt("TrophyAchieved" + trophy.name, 1);
                    }                    
                }
            }
        }
	}

    void CreatePopUp(TrophyEnabler trophy)
    {
        // The prefab keeps its default position; only its sprite changes, copied by name from the
        // trophy's current sprite.
        GameObject baloon = Instantiate(achievmentPopUpPrefab) as GameObject;
        baloon.GetComponent<tk2dSprite>().SetSprite(trophy.sprite.GetCurrentSpriteDef().name);
    }

    void CreatePopUpTrophyRequirements(TrophyEnabler trophy, Vector3 pos)
    {
        currentScreen = Instantiate(achievmentPopUpPrefab) as GameObject;
        currentScreen.transform.position = pos;
        // Each case shifts the pop-up away from the trophy. DOWN turns the Baloon child 180
        // degrees about z, and LEFTFLIP mirrors it about y. Content is moved on its own and is
        // never rotated.
        switch (trophy.pos)
        {
            case TrophyEnabler.PopUpPos.DOWN:
                currentScreen.transform.Translate(5, -30, 0);                
                currentScreen.transform.Find("Baloon").Rotate(0, 0, 180);
                currentScreen.transform.FindChild("Content").Translate(2, -5,0);
                break;

            case TrophyEnabler.PopUpPos.UP:
                currentScreen.transform.Translate(-7, 5, 0);                
                currentScreen.transform.FindChild("Content").Translate(2, 0, 0);
                break;

            case TrophyEnabler.PopUpPos.LEFT:
                currentScreen.transform.Translate(-15, 5, 0);                
                currentScreen.transform.FindChild("Content").Translate(2, 0, 0);
                break;

            case TrophyEnabler.PopUpPos.RIGHT:
                currentScreen.transform.Translate(4, 5, 0);                
                currentScreen.transform.FindChild("Content").Translate(2, 0, 0);
                break;


            case TrophyEnabler.PopUpPos.LEFTFLIP:
                currentScreen.transform.Translate(7, 5, 0);
                currentScreen.transform.Find("Baloon").Rotate(0, 180, 0);               
                currentScreen.transform.FindChild("Content").Translate(4, 0, 0);
                break;

            case TrophyEnabler.PopUpPos.RIGHT_FAR:
                currentScreen.transform.Translate(12, 5, 0);                
                currentScreen.transform.FindChild("Content").Translate(2, 0, 0);
                break;
        }

        // The case offsets leave z unchanged, so depth is then forced to -50 whatever the trophy's
        // depth.
        currentScreen.transform.position = new Vector3(currentScreen.transform.position.x, currentScreen.transform.position.y , -50);
        // Buttons inside the pop-up target this object, which holds DestroyCurrentPopUp and
        // ShowTrophyRequirements.
        foreach (tk2dButton button in currentScreen.GetComponentsInChildren<tk2dButton>())
        {
            button.targetObject = this.gameObject;
        }

        // The text is cleared and then built up; for 12 stars and stage 5 it reads "12 x", then a
        // new line, then "Fase 5 desbloqueada".
        currentScreen.transform.FindChild("Content").FindChild("TrophyRequirements").GetComponent<TextMesh>().text = string.Empty;
        if (trophy.requireStars)
        {
            currentScreen.transform.FindChild("Content").FindChild("TrophyRequirements").GetComponent<TextMesh>().text = string.Empty + trophy.starsRequired + " x";
        }
        if (trophy.requireStageUnlocked)
        {
            if (trophy.requireStars)
            {
                currentScreen.transform.FindChild("Content").FindChild("TrophyRequirements").GetComponent<TextMesh>().text += "\n";
            }
            currentScreen.transform.FindChild("Content").FindChild("TrophyRequirements").GetComponent<TextMesh>().text += "Fase " + trophy.stageNumber + " desbloqueada";
        }
    }

    public void DestroyCurrentPopUp()
    {
        Destroy(currentScreen);
    }

    public void ShowTrophyRequirements(GameObject trophy)
    {
        // The previous pop-up is destroyed before the new one is stored, so at most one is
        // tracked.
        Destroy(currentScreen);
        CreatePopUpTrophyRequirements(trophy.GetComponent<TrophyEnabler>(), trophy.transform.position);
    }
}
