/*
 * Runs the pause menu. The menu button's instance spawns the menu prefab, stops time and the
 * Orders music, and saves the game state. Resume, called from the spawned menu, finds that button
 * again to restore them. The spawned menu's own copy shows the saved stage time, the score and the
 * stage count, and opens and closes the instructions panel.
 */
using UnityEngine;

public class InGameMenu : MonoBehaviour {

    public GameObject menuPrefab;
    
    /// <summary>
    /// Only set on the button's instance. The null check in MainMenu stops a second menu from
    /// opening while one is shown.
    /// </summary>
    public GameObject currentMenu;
    
    public GameObject instructions;
    
    public bool playOnResume = false;
    
    public GameManager.State stateOnResume;
    
    public tk2dTextMesh stage;
    public tk2dTextMesh score;
    public tk2dTextMesh time;
    
    public void MainMenu() {
        if (!currentMenu) {
            currentMenu = Instantiate(menuPrefab) as GameObject;
            
            currentMenu.transform.FindChild("RecipeName").GetComponent<tk2dTextMesh>().text = Orders.instance.stageDish.name.Replace("\n", " ");
            currentMenu.transform.FindChild("RecipeName").GetComponent<tk2dTextMesh>().Commit();
            currentMenu.GetComponent<InGameMenu>().PopulateMenu();
            if (Orders.instance.GetComponent<AudioSource>().isPlaying) {
                playOnResume = true;
            } else {
                playOnResume = false;
            }
            
            Orders.instance.GetComponent<AudioSource>().Pause();
            
            // A timeScale of 0 freezes time-based movement and Invokes until Resume or GoToLobby
            // sets it back to 1.
            Time.timeScale = 0;
            // Resume goes back to the state the game was in, lead-in or ended ones included.
            stateOnResume = GameManager.instance.state;
            GameManager.instance.state = GameManager.State.PAUSED;

            GATagManager.instance.PauseCall();
        }
    }
    
    public void PopulateMenu() {

        float totalTime = PlayerPrefs.GetFloat("Stage"+LevelManager.StageNumber+"Time");
		
		// Minutes and Seconds are TimeSpan components, so 125 s shows 02:05 while 3700 s shows
		// 01:40, with the hour dropped.
		System.TimeSpan t = System.TimeSpan.FromSeconds(totalTime);
		
		time.text = ""+string.Format("{0}:{1}",t.Minutes.ToString("00"), t.Seconds.ToString("00"));
		time.Commit();

        score.text = ""+PlayerPrefs.GetInt("Stage"+LevelManager.StageNumber+"Score");
        score.Commit();

        stage.text = LevelManager.StageNumber + "/" + LevelManager.instance.totalStages;
        stage.Commit();

    }
    
    void Start () {
        if (PlayerPrefs.HasKey ("SoundEnabled") && PlayerPrefs.GetInt ("SoundEnabled") == 0) {
            if (GetComponentInChildren <tk2dUIToggleButton> ()) {
                GetComponentInChildren <tk2dUIToggleButton> ().IsOn = false;
            }
        }
    }

    /// <summary>
    /// Flips the global AudioManager flag. The toggle argument is not read.
    /// </summary>
    public void ToggleSound (tk2dUIItem toggle) {
        print ("here");
        AudioManager.isPlaying = !AudioManager.isPlaying;
    }
    
    public void Resume() {
        // The pause data lives on the ButtonMenu instance, not on the spawned menu this method
        // runs in, so that instance is looked up by name.
        InGameMenu menuButton = GameObject.Find("ButtonMenu").GetComponent<InGameMenu>();
        Destroy(menuButton.currentMenu);
        Time.timeScale = 1;
        if (menuButton.playOnResume) {
            Orders.instance.GetComponent<AudioSource>().Play();
        }
        
        GameManager.instance.state = menuButton.stateOnResume;
    }
    
    public void GoToLobby() {
        Time.timeScale = 1;
        Application.LoadLevel("Lobby");
    }
    
    void CloseInstructions() {
        instructions.SetActive(false);
        // Resetting the page matters because Setup reads curSelected the next time the panel
        // opens.
        instructions.GetComponent<InstructionsNavigation>().curSelected = 0;

    }
    
    void OpenInstructions() {

        GATagManager.instance.InstructionsCall();

        instructions.SetActive(true);

        // Books 1 and 2 get a two-page set, and books 3 and 4 get a single page. Any other book
        // keeps the previous setup.
        if (Orders.instance.stageDish.book == 1 || Orders.instance.stageDish.book == 2) {
            instructions.GetComponent<InstructionsNavigation>().Setup(0, 1);
        }
        else if (Orders.instance.stageDish.book == 3) {
            instructions.GetComponent<InstructionsNavigation>().Setup(3);
        }
        else if (Orders.instance.stageDish.book == 4) {
            instructions.GetComponent<InstructionsNavigation>().Setup(2);
        }

    }

}
