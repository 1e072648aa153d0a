/*
 * Runs one play session of a stage through a per-frame state machine: an ORGANIZE countdown, then
 * the RUNNING round timer, then either an unlocked-stage popup or the end routine directly. Star
 * ratings come from Orders.instance.score, using one threshold rule for the MainScene scene and
 * another for the match-3 scene. The best rating for each stage is kept in PlayerPrefs under
 * "Stage<n>Stars". The end routine saves the rating, builds the winner or game-over screen,
 * reports the score and leaves the state at ENDED. Spawned screens get their buttons' targetObject
 * set to this object.
 */
using System;
using System.Text;
using UnityEngine;

using Telvovo.AntiHack;

public class GameManager : MonoBehaviour 
{ 
  public enum State 
  { 
    RUNNING,
    ENDED,
    ORGANIZE,
    LOADING,
    BUILD,
    PAUSED,
    UNLOCKEDSCREEN
  }
  
  /// <summary>
  /// Counted down only in ORGANIZE. When it reaches zero the state switches to RUNNING, so with the
  /// default of zero the first ORGANIZE frame goes straight to RUNNING.
  /// </summary>
  public AHFloat timePassed = 0f;
  public State state = State.ORGANIZE; 
  
  public tk2dTextMesh timeText;
  
  public GameObject winnerScreenPrefab, gameOverPrefab;
  public static GameManager instance;
  /// <summary>
  /// Despite its name, this holds the round time left, in seconds. It is counted down in RUNNING
  /// and drawn on timeText every frame.
  /// </summary>
  public float currentTimePassed = 0;
  
  /// <summary>
  /// Sets the MainScene star rule: the full count of recipes gives three stars, half gives two and
  /// an eighth gives one. With recipeScoreWorth 100 the thresholds are 500, 250 and 62.5.
  /// </summary>
  public int maxScoreStarRecipesRequired = 5;
  
  public AHInt baseMatch3Score = 1000;
  
  /// <summary>
  /// Per-ingredient bonus over baseMatch3Score. With 4 ingredients, three stars need
  /// 1000+4*130=1520 and two stars need 1000+4*120=1480.
  /// </summary>
  public AHInt StarsMultiplier3 = 130;
  public AHInt StarsMultiplier2 = 120;  

  private int currentSessionStars = 0;
  
  public AudioSource countdownSound;

  
  public GameObject returnButton; 
  
  public bool mayCreateWinnerScreen = false;

  public GameObject unlockedStagePrefab;
  public GameObject currentUnlockedStage;
  public bool unlockedStageScreenActive = false;
  /// <summary>
  /// Counted down only while the popup is active in UNLOCKEDSCREEN, and it is never reset here.
  /// </summary>
  private float currentUnlockedScreenTime = 3;
  
  //-------------------------------------------------
  // Use this for initialization
  void Awake () 
  {
  		// On the first run, this records the key and hides returnButton, so the button shows only
  		// on later runs. returnButton must be assigned.
  		if(!PlayerPrefs.HasKey("FirstTime"))
  		{
  			PlayerPrefs.SetInt("FirstTime",1);
  			returnButton.SetActive(false);
  		}

      // Set in Awake so that other objects can reach it from their own Start.
      instance = this;
  }
  
  public void Start()
  {
    // Expects selectedStage to look like "stage_7", which gives 7. int.Parse throws if the rest is
    // not a number.
    int stage = int.Parse( PlayerPrefs.GetString("selectedStage").Replace( "stage_", string.Empty ) );
    Analytics.changeScreen("/jogar/livro-" + GATagManager.GetBookByStage(stage) + "/receita-" + stage + "/jogo");
  }
  


  /// <summary>
  /// Returns a rating from 0 to 3. The loaded scene name chooses between the score-only rule and
  /// the match-3 rule, which also needs every ingredient found.
  /// </summary>
  public int GetCurrentStarsGained()
  {
    if( Application.loadedLevelName == "MainScene" )
    {
      if(Orders.instance.score >= (Orders.instance.recipeScoreWorth * this.maxScoreStarRecipesRequired)){
        return 3;
      }
      else if( Orders.instance.score >= (Orders.instance.recipeScoreWorth * (this.maxScoreStarRecipesRequired * 0.5f) ) )
      {
        return 2;
      }
      else if ( Orders.instance.score >= (Orders.instance.recipeScoreWorth * (this.maxScoreStarRecipesRequired * 0.125f) ) ) 
      {
        return 1;
      }
      else return 0;
    }
    else
    {
      // Finishing the recipe guarantees at least one star. Leaving unfinished still earns one star
      // if the score is above 900.
      if( OrdersMatch3.instanceSon.FoundAllIngredients() )
      {
        if(Orders.instance.score >= (this.baseMatch3Score + (OrdersMatch3.instanceSon.stageDish.recipes[0].ingredients.Count*this.StarsMultiplier3) ) ){
          return 3;
        }
        else if(Orders.instance.score >= (this.baseMatch3Score + (OrdersMatch3.instanceSon.stageDish.recipes[0].ingredients.Count*this.StarsMultiplier2) ))
        {
          return 2;
        }
        else 
        {
          return 1;
        }
      }
      else // If the player exits before finishing the recipe. 
      {
        if( Orders.instance.score > 900 )
        {
          return 1;
        }
        return 0;
      }    
    }
  }
  
  /// <summary>
  /// Clears the flag before leaving UNLOCKEDSCREEN, so the Update countdown cannot run
  /// CreateWinRoutine a second time.
  /// </summary>
  public void CloseUnlockedScreen()
  {
    unlockedStageScreenActive = false;
    Destroy (currentUnlockedStage);
    CreateWinRoutine();
    state = State.ENDED;
  }
  
  //-------------------------------------------------
  // Update is called once per frame
  void Update () 
  {
    switch ( state )
    {
      
      case State.RUNNING:
        
        // The clock stands still while a tutorial is active. On stage 1 it also waits until
        // screenHasBeenTriggered[2] is set.
        if(!TutorialController.instance.hasActiveTutorial  //Only pass when there's no tutorial
         )
        {
            if( (LevelManager.StageNumber == 1 && TutorialController.instance.screenHasBeenTriggered[2]) ||   //Don`t start until the first tutorial is shown
                 LevelManager.StageNumber != 1
              )
               currentTimePassed -= Time.deltaTime;
        }
        // The isPlaying check keeps the countdown sound from restarting each frame once the last
        // ten seconds begin.
        if(currentTimePassed <= 10 && !countdownSound.isPlaying)
        {
          timeText.GetComponent<PulseEffectNormalObjects>().enabled = true;     
          countdownSound.Play();   
        }
        


        // Time is up. The timer is clamped to zero, and the popup is shown only when this run
        // earns a star and the stage has no saved stars yet. Both branches leave RUNNING
        // (CreateWinRoutine sets ENDED), so this block runs once.
        if(currentTimePassed <= 0) 
        {
        	countdownSound.Stop();
			Orders.instance.GetComponent<AudioSource>().Stop();
        	Orders.instance.ClearCookingQueue();
        
        	currentTimePassed = 0;         	  

            if((GetCurrentStarsGained() > 0 && PlayerPrefs.GetInt("Stage"+LevelManager.StageNumber+"Stars") == 0)){
                state = State.UNLOCKEDSCREEN;
                CreateUnlockedStage();
            }else{
                CreateWinRoutine();                
            }
        }
      
        break;
        
      case State.ORGANIZE:
        timePassed -= Time.deltaTime;
        if(timePassed <= 0) 
        {
          timePassed = 0;
          state = State.RUNNING;
        }
     
        break;

        // No case advances the clock here, so it stays frozen; only the countdown sound is paused.
        case GameManager.State.PAUSED:
        countdownSound.Pause();
        break;

        // The popup closes itself when its time runs out, taking the same steps as
        // CloseUnlockedScreen.
        case State.UNLOCKEDSCREEN:
        if(unlockedStageScreenActive){
            currentUnlockedScreenTime-= Time.deltaTime;
            if(currentUnlockedScreenTime <= 0){
                Destroy (currentUnlockedStage);
                CreateWinRoutine();
                unlockedStageScreenActive = false;
                state = State.ENDED;
            }
        }
      break;      
    }
    
    
    // TimeSpan.Minutes drops whole hours, so 75.4 seconds shows as "01:15".
    TimeSpan t = TimeSpan.FromSeconds(currentTimePassed);
    
    timeText.text = "" + string.Format(
                    "{0}:{1}",
                    t.Minutes.ToString("00"),
                    t.Seconds.ToString("00")
                   );
	timeText.Commit();
  }
  
/// <summary>
/// The saved rating only ever rises: 3 is always written, 2 unless 3 is saved, and 1 unless 2 or 3
/// is saved. This saving must happen before CreateWinnerScreen, which reads currentSessionStars and
/// the saved stars.
/// </summary>
public void CreateWinRoutine()
{
    if(GetCurrentStarsGained() == 3){
       currentSessionStars = 3;
       PlayerPrefs.SetInt("Stage"+LevelManager.StageNumber+"Stars",3);
    }else if(GetCurrentStarsGained() == 2){
            currentSessionStars = 2;
            if(PlayerPrefs.GetInt("Stage"+LevelManager.StageNumber+"Stars") != 3){
                PlayerPrefs.SetInt("Stage"+LevelManager.StageNumber+"Stars",2);
            }
    }else if(GetCurrentStarsGained() == 1){
            currentSessionStars = 1;
            if(PlayerPrefs.GetInt("Stage"+LevelManager.StageNumber+"Stars") != 3 && 
                PlayerPrefs.GetInt("Stage"+LevelManager.StageNumber+"Stars") != 2){
                PlayerPrefs.SetInt("Stage"+LevelManager.StageNumber+"Stars",1);
            }
    }else{
            currentSessionStars = 0;
    }


    CreateWinnerScreen();

    GATagManager.instance.GameOverCall();

    
  	// The score is rounded to an integer for both the local save and the persisted one. When the
  	// timer ran out, currentTimePassed is 0 here.
  	Orders.instance.SaveLocalScore(Mathf.RoundToInt(Orders.instance.score), currentTimePassed);
  	DatabaseManager.instance.PersistScore(Mathf.RoundToInt(Orders.instance.score).ToString(), currentSessionStars.ToString());

  	instance.state = State.ENDED;

}

  private void CreateUnlockedStage()
  {
     // The popup shows the name and sprite of allDishes[StageNumber-1], so StageNumber is treated
     // as 1-based here.
     currentUnlockedStage = Instantiate( unlockedStagePrefab ) as GameObject;
     
     //This looks for the button and sets the gameObject that will receive the method trigger. 
     currentUnlockedStage.transform.Find("Fade").GetComponent<tk2dButton>().targetObject = gameObject;     

     string recipeName = LevelManager.instance.dishManagerOb.GetComponent<DishManager>().allDishes[LevelManager.StageNumber-1].name;
     string recipeImageSprite = LevelManager.instance.dishManagerOb.GetComponent<DishManager>().allDishes[LevelManager.StageNumber-1].spriteName;
     
     currentUnlockedStage.transform.Find("RecipeName").GetComponent<tk2dTextMesh>().text = recipeName;
     currentUnlockedStage.transform.Find("RecipeName").GetComponent<tk2dTextMesh>().Commit();
     currentUnlockedStage.transform.Find("RecipeImage").GetComponent<tk2dSprite>().SetSprite(recipeImageSprite);
     unlockedStageScreenActive = true;
  }
  
  private void CreateLoserScreen()
  {
    // Loads the screen from Resources and points each of its buttons at this object.
    GameObject loserScreen = Instantiate( Resources.Load( "Prefab/interface/LoserScreen" ) ) as GameObject;
    
    tk2dButton[] tks = loserScreen.GetComponentsInChildren<tk2dButton>();
    foreach(tk2dButton tk in tks)
    {
      tk.targetObject = this.gameObject;
    }
    
    state = State.ENDED;
  }
  
  public void CreateWinnerScreen()
  {
  
    GameObject endScreen = null;
    // Any star gives the winner prefab with plate count and score; otherwise the game-over prefab
    // is used. Both prefabs need WinnerScreenRate and RecipeName and NextStage children.
    if(GetCurrentStarsGained() > 0){
        endScreen =  Instantiate( winnerScreenPrefab ) as GameObject;
        
        endScreen.transform.FindChild("PlateNumber").GetComponent<tk2dTextMesh>().text = "" + Orders.instance.totalDishesCompleted;
        endScreen.transform.FindChild("PlateNumber").GetComponent<tk2dTextMesh>().Commit();
        
        endScreen.GetComponent<WinnerScreenRate>().score = Orders.instance.score;
    }else{
        endScreen =  Instantiate( gameOverPrefab ) as GameObject;
    }
    
    endScreen.GetComponent<WinnerScreenRate>().curRate = currentSessionStars;
    endScreen.GetComponent<WinnerScreenRate>().LoadAnimation(Orders.instance.stageDish.spriteName);
    
    endScreen.transform.FindChild("RecipeName").GetComponent<tk2dTextMesh>().text = Orders.instance.stageDish.name.Replace("\n", " ");
    endScreen.transform.FindChild("RecipeName").GetComponent<tk2dTextMesh>().Commit();
    // Next stage is dimmed and disabled when this run earned no stars and this stage has no saved
    // stars yet, so the next stage is still locked.
    if (GetCurrentStarsGained() == 0 && PlayerPrefs.GetInt("Stage" + LevelManager.StageNumber + "Stars" ) == 0) {
        endScreen.transform.FindChild("NextStage").GetComponent<tk2dSprite>().color = new Color(1,1,1,0.5f);
        endScreen.transform.FindChild( "NextStage" ).GetComponent<tk2dButton>().enabled = false;
    }

    
    
    // On the last stage, NextStage is hidden and the Buttons group is shifted 11 units along x.
    if(LevelManager.StageNumber == LevelManager.instance.totalStages)
    {
      endScreen.transform.FindChild("NextStage").gameObject.SetActive(false);
      endScreen.transform.FindChild("Buttons").Translate(11, 0f, 0f);
    }
    
    state = GameManager.State.ENDED;
  }
  
  public void NextStage()
  {
    // The stage advances before the scene name is chosen, so StageScene picks the scene for the
    // new stage.
    LevelManager.instance.AdvanceStage();
    Time.timeScale = 1;
    Application.LoadLevel(StageScene());
  }
  
  public void  Restart()
  {
    // Restores normal time scale before reloading the current stage's scene.
    Time.timeScale = 1;
    Application.LoadLevel(StageScene());
  }

  /// <summary>
  /// Match-3 dishes play in their own scene, as StageSelectManager.OpenStageScreen loads them.
  /// </summary>
  string StageScene()
  {
    // Looked up through GetStageDish by the 1-based StageNumber.
    return LevelManager.instance.dishManagerOb.GetComponent<DishManager>().GetStageDish(LevelManager.StageNumber).match3 ? "MainSceneMatch3" : "MainScene";
  }
  
  public void  GoToLobby()
  {
    Time.timeScale = 1;
    // Restores normal time scale before loading the lobby.
    Application.LoadLevel("Lobby");
  }


}
