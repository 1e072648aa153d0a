/*
 * Builds the stage-select grid for the stage range stored in PlayerPrefs, adds up earned and
 * possible stars, and launches a chosen stage. Start places one button per stage and writes the
 * star totals. A button is locked unless the previous stage has stars or it is the first stage of
 * the range. OpenStageScreen stores the stage as "stage_N" under selectedStage and loads the
 * match-3 scene or the normal scene, depending on the stage's dish. A debug OnGUI offers buttons
 * that unlock all stages, lock them, or wipe saved progress.
 */
using UnityEngine;

public class StageSelectManager : MonoBehaviour
{
    private static StageSelectManager _instance;

    public static StageSelectManager instance
    {
        get
        {
            return _instance;
        }
    }

    public float stageButtonMargin = 5;

    public GameObject selectScreen;
    public GameObject rankingScreen;

    public GameObject stageButtonPrefab;
    public GameObject lockedStageButton;

    public int columns = 5;

    public Transform stageButtonsArea;

    public int selectedStage;

    /// <summary>
    /// Possible stars, three per stage in the range; Start adds to it and nothing here resets it.
    /// </summary>
    public int totalStars;
    /// <summary>
    /// Sum of saved stars over the unlocked stages only.
    /// </summary>
    public int myStars;

    public tk2dTextMesh rateTextMine;
    public tk2dTextMesh rateTextTotal;

    public bool debug;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        int eachX = 0;
        int eachY = 0;

        int initialRange = int.Parse(PlayerPrefs.GetString("InitialRange"));
        int finalRange = int.Parse(PlayerPrefs.GetString("FinalRange"));


        int count = 0;

        // i is zero-based; the button stands for stage i + 1, covering initialRange to finalRange.
        for (int i = initialRange - 1; i < finalRange; i++)
        {
            totalStars += 3;
            Dish d = LevelManager.instance.dishManagerOb.GetComponent<DishManager>().GetStageDish(i + 1);

            if (count % columns == 0 && count > 0)
            {
                eachY++;
                eachX = 0;
            }

            GameObject stageButton = null;

            // The unlock check reads the previous stage's key: stage i + 1 opens when stage i has
            // stars. The first stage of the range is always open; with initialRange 4, stage 4 is
            // open and stage 5 needs stars on stage 4.
            if (PlayerPrefs.GetInt("Stage" + i + "Stars") == 0 && i != initialRange - 1)
            {
                stageButton = Instantiate(lockedStageButton) as GameObject;
            }
            else
            {
                stageButton = Instantiate(stageButtonPrefab) as GameObject;

                // The rating sprite name ends with the stage's own star count, for example
                // "block_hats_bg_2" for two stars.
                stageButton.transform.FindChild("StageRate").GetComponent<tk2dSprite>().spriteId = stageButton.transform.FindChild("StageRate").GetComponent<tk2dSprite>().GetSpriteIdByName("block_hats_bg_" + PlayerPrefs.GetInt("Stage" + (i + 1) + "Stars"));

                // An unlocked stage with no stars yet gets the "new" animation trigger.
                if (PlayerPrefs.GetInt("Stage" + (i + 1) + "Stars") == 0)
                {
                    print("'-'''");
                    stageButton.GetComponent<Animator>().SetTrigger("new");
                }

                myStars += PlayerPrefs.GetInt("Stage" + (i + 1) + "Stars");
            }

            float width = stageButton.GetComponent<Renderer>().bounds.size.x;
            // Row height runs from the button's top to the bottom of its StageRate child, so the
            // rating below the button is part of each row step; both prefabs need that child here.
            float height = stageButton.GetComponent<Renderer>().bounds.max.y - stageButton.transform.FindChild("StageRate").GetComponent<Renderer>().bounds.min.y;

            stageButton.transform.position = new Vector3(width * eachX + stageButtonMargin * eachX + stageButtonsArea.position.x, stageButtonsArea.position.y - ((height) * eachY + stageButtonMargin * eachY), stageButtonsArea.position.z);

            stageButton.transform.parent = stageButtonsArea;

            // The id is drawn from 0 to Count - 2, because the int upper bound is excluded.
            stageButton.GetComponent<tk2dSprite>().spriteId = Random.Range(0, stageButton.GetComponent<tk2dSprite>().Collection.Count - 1);

            if (stageButton.transform.FindChild("ButtonBg"))
            {
                // The optional background copies the button's random sprite.
                stageButton.transform.FindChild("ButtonBg").GetComponent<tk2dSprite>().spriteId = stageButton.GetComponent<tk2dSprite>().spriteId;
            }

            // Same unlock test as above; the button's up sprite is set to the random sprite's
            // name, and UpdateSpriteIds refreshes the ids from it.
            if (PlayerPrefs.GetInt("Stage" + i + "Stars") != 0 || i == initialRange - 1)
            {
                stageButton.GetComponent<tk2dButton>().buttonUpSprite = stageButton.GetComponent<tk2dSprite>().CurrentSprite.name;
                stageButton.GetComponent<tk2dButton>().UpdateSpriteIds();
            }

            eachX++;
            if (stageButton.GetComponent<StageButton>())
            {
                StageButton b = stageButton.GetComponent<StageButton>();

                b.stage = i + 1;

                
                b.transform.FindChild("ButtonRecipe").GetComponent<tk2dSprite>().spriteId = b.transform.FindChild("ButtonRecipe").GetComponent<tk2dSprite>().GetSpriteIdByName(d.spriteName);

                

                // The name uses the zero-based i, one less than b.stage.
                stageButton.name = "Stage " + i;

            }

            count++;
        }

        // With five stages and 7 earned stars, this shows "7" and "/15".
        this.rateTextMine.text = "" + myStars;
        this.rateTextTotal.text = "/" + totalStars;

        this.rateTextTotal.Commit();
        this.rateTextMine.Commit();
        
        
    }

    void Update()
    {
    }

    internal void StartGame()
    {
        // Uses selectedStage as set elsewhere, not a parameter.
        PlayerPrefs.SetString("selectedStage", "stage_" + this.selectedStage.ToString());
        Application.LoadLevel("MainScene");
    }

    internal void OpenStageScreen(int stage)
    {
        PlayerPrefs.SetString("selectedStage", "stage_" + stage);

        // A dish flagged match3 loads a different scene for the same stored stage.
        if (LevelManager.instance.dishManagerOb.GetComponent<DishManager>().GetStageDish(stage).match3)
        {
            Application.LoadLevel("MainSceneMatch3");
        }
        else
        {
            Application.LoadLevel("MainScene");
        }
    }

    void OnGUI()
    {
        if(debug)
        {
            if(GUI.Button(new Rect(150, 0, 300, 30), "Desbloquear Todas"))
            {
                // Covers stage numbers 1 to 30 only, whatever range is stored.
                for(int i = 1; i < 31; i ++)
                {
                    PlayerPrefs.SetInt("Stage" + i + "Stars", 3);
                }
            }

            if (GUI.Button(new Rect(150, 35, 300, 30), "Bloquear Todas"))
            {
                for (int i = 1; i < 31; i++)
                {
                    PlayerPrefs.SetInt("Stage" + i + "Stars", 0);
                }
            }

            if (GUI.Button(new Rect(150, 70, 300, 30), "Deletar Player Prefs"))
            {
                PlayerPrefs.DeleteAll();
            }
        }
    }

    internal void OpenRankingScreen()
    {
        rankingScreen.SetActive(true);

        tk2dTextMesh title = rankingScreen.transform.FindChild("Title").GetComponent<tk2dTextMesh>();

        title.text = "Ranking Fase " + selectedStage;
        title.Commit();
    }
}
