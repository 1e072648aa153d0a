/*
 * Holds the current stage number in PlayerPrefs and sets up each scene from it. In the two game
 * scenes, Start writes the stage label, loads the stage's Dish into Orders through LoadStageDish,
 * and then starts either the match-3 or the plain order flow. In other scenes it only spawns the
 * DishManager prefab. AdvanceStage moves the saved progress forward and picks which book pages the
 * next stage belongs to.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {

    public const string stage_playerprefs_key = "current_stage_number";

    /// <summary>
    /// Set in Awake, so it is null for any script that reads it before this component has awoken.
    /// </summary>
    public static LevelManager instance {
        get {
            return _Instance;
        }
    }
    private static LevelManager _Instance = null;

    /// <summary>
    /// Reading the value on a fresh install stores 1 first, so stage numbering starts at 1 and the
    /// key always exists after the first read.
    /// </summary>
    public static int StageNumber {
        get {
            if (!PlayerPrefs.HasKey(stage_playerprefs_key)) {
                PlayerPrefs.SetInt(stage_playerprefs_key, 1);
            }
            return PlayerPrefs.GetInt(stage_playerprefs_key);
        }
        set {
            PlayerPrefs.SetInt(stage_playerprefs_key, value);
        }
    }

    public string stageIdentifier;
    public string stageFriendlyName;
    public GameObject dishManagerOb;
    public bool match3Game;
    public int totalStages = 1;

    void Awake() {
        _Instance = this;
    }

    void Start() {
        // "stage_1" is the fallback when no stage was chosen before this scene loaded.
        stageIdentifier = PlayerPrefs.GetString("selectedStage", "stage_1");
        stageFriendlyName = "Stage " + StageNumber;
        if (Application.loadedLevelName == "MainScene" || Application.loadedLevelName == "MainSceneMatch3") {
            GameObject.Find("Stage").GetComponent<tk2dTextMesh>().text = stageFriendlyName;
            GameObject.Find("Stage").GetComponent<tk2dTextMesh>().Commit();

            // This must run before StartGame, because StartGame reads Orders.stageDish and its
            // recipes, which this call fills in.
            LoadStageDish();
            if (match3Game) {
                OrdersMatch3.instanceSon.StartGame();
            } else {
                Orders.instance.StartGame();
            }
        } else {
            dishManagerOb = Instantiate(Resources.Load("DishManager")) as GameObject;
        }
    }

    /// <summary>
    /// lastStage is written before the increment, so it names the stage just finished;
    /// selectedStage then names the new one.
    /// </summary>
    public void AdvanceStage() {
        PlayerPrefs.SetString("lastStage", "stage_" + StageNumber);
        StageNumber = StageNumber + 1;

        PlayerPrefs.SetString("selectedStage", "stage_" + StageNumber);

        // Picks the book page range for the new stage.
        if (StageNumber >= 1 && StageNumber <= 12) {

            //alterando a pagina do Book
            PlayerPrefs.SetString("InitialRange", "1");
            // The ranges are saved as strings, and CurrentBook is a zero-based index.
            PlayerPrefs.SetString("FinalRange", "12");
            PlayerPrefs.SetInt("CurrentBook", 0);
        } else if (StageNumber >= 13 && StageNumber <= 18) {

            //alterando a pagina do Book
            PlayerPrefs.SetString("InitialRange", "13");
            // For example, finishing stage 12 makes StageNumber 13, which selects pages 13–18 and
            // book index 1.
            PlayerPrefs.SetString("FinalRange", "18");
            PlayerPrefs.SetInt("CurrentBook", 1);
        } else if (StageNumber >= 19 && StageNumber <= 30) {
            //alterando a pagina do Book
            PlayerPrefs.SetString("InitialRange", "19");
            PlayerPrefs.SetString("FinalRange", "30");
            PlayerPrefs.SetInt("CurrentBook", 2);
        } else if (StageNumber >= 31 && StageNumber <= 39) {
            //alterando a pagina do Book
            PlayerPrefs.SetString("InitialRange", "31");
            PlayerPrefs.SetString("FinalRange", "39");
            // A stage above 39 matches no branch, so the range and book keys keep their previous
            // values.
            PlayerPrefs.SetInt("CurrentBook", 3);
        }
    }

    /// <summary>
    /// Each call spawns a new DishManager, and dishManagerOb is pointed at it.
    /// </summary>
    public void LoadStageDish() {
        dishManagerOb = Instantiate(Resources.Load("DishManager")) as GameObject;
        DishManager dishMan = dishManagerOb.GetComponent<DishManager>();
        // Orders.instance must already be set by its own Awake.
        Orders.instance.stageDish = dishMan.GetStageDish(StageNumber);
        // totalStages counts every dish the DishManager holds, not only the stages played so far.
        totalStages = dishMan.allDishes.Count;
        // The game clock begins at the dish's full totalTime.
        GameManager.instance.currentTimePassed = Orders.instance.stageDish.totalTime;
    }
}
