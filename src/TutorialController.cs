/*
 * Shows one tutorial screen at a time, each at most once per controller. While no screen is up,
 * Update walks an else-if chain keyed on LevelManager.StageNumber and game state. It instantiates
 * the first screen whose conditions hold, flags it in screenHasBeenTriggered and sets
 * actualActiveTutorial to its index plus one. Some screens close on a full click; TutorialDone
 * closes any of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public List<GameObject> tutorialScreens;
    /// <summary>
    /// Matches tutorialScreens by index and must reach every index the current stage uses, up to 16
    /// on stage 31, or the indexing throws.
    /// </summary>
    public List<bool> screenHasBeenTriggered;
    /// <summary>
    /// 0 while nothing is shown; otherwise the shown screen's index plus one.
    /// </summary>
    public int actualActiveTutorial = 0;
    public bool hasActiveTutorial;
    public GameObject currentTutorial;
    public static TutorialController instance;
    public bool mayTriggerScreen2 = false;
    private bool clickToDone;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if(currentTutorial)
        {
            // The press must begin while a screen is up, so a click already held when the screen
            // appeared does not close it.
            if (Input.GetMouseButtonDown(0))
            {
                clickToDone = true;
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (clickToDone)
                {
                    // Values that close on click. Each maps to the screen one index lower, so 2
                    // closes screen 1 and 17 closes screen 16.
                    if (actualActiveTutorial == 2 || actualActiveTutorial == 4 || actualActiveTutorial == 5 || actualActiveTutorial == 6 || actualActiveTutorial == 9 || actualActiveTutorial == 11 || actualActiveTutorial == 12 || actualActiveTutorial == 14 || actualActiveTutorial == 15 || actualActiveTutorial == 17)
                    {
                        TutorialDone();
                    }
                }
                clickToDone = false;
            }
      
        }

         

        // Runs after the click handling, so once TutorialDone clears currentTutorial, the next
        // screen can open in the same frame: on stage 1, closing screen 1 makes the screen 0
        // branch true at once.
        if(!currentTutorial)
        {
            // Stage 1 shows screen 1 once the intro display is hidden, then screen 0, then screen
            // 2 when mayTriggerScreen2 is set. When several screens are ready, branch order
            // decides which comes first.
            if(LevelManager.StageNumber == 1 && !Orders.instance.introScreenDisplay.activeInHierarchy && !screenHasBeenTriggered[1])
            {
                currentTutorial = Instantiate(tutorialScreens[1]);
                screenHasBeenTriggered[1] = true;
                actualActiveTutorial = 2;
                hasActiveTutorial = true;
              
                
              

            }

            else if (LevelManager.StageNumber == 1 && !screenHasBeenTriggered[0] && screenHasBeenTriggered[1] )
            {
                currentTutorial = Instantiate(tutorialScreens[0]);
                screenHasBeenTriggered[0] = true;
                actualActiveTutorial = 1;
                hasActiveTutorial = true;                
            }
            
            else if(LevelManager.StageNumber == 1 && instance.mayTriggerScreen2 && !screenHasBeenTriggered[2] )
            {
                currentTutorial = Instantiate(tutorialScreens[2]);
                screenHasBeenTriggered[2] = true;
                actualActiveTutorial = 3;
                hasActiveTutorial = true;
            
            }

			else if (LevelManager.StageNumber == 2 && !Orders.instance.introScreenDisplay.activeInHierarchy && !screenHasBeenTriggered[3])
			{
				// Stage 2 shows screen 3 once the intro display is hidden. Stage 13 shows screen 5
				// when currentReceiptStage is 1 and screen 6 once CookingQueue has entries.
				currentTutorial = Instantiate(tutorialScreens[3]);
				screenHasBeenTriggered[3] = true;
				actualActiveTutorial = 4;
				hasActiveTutorial = true;
			}
			else if (LevelManager.StageNumber == 13 && Orders.instance.currentReceiptStage == 1 && !screenHasBeenTriggered[5])
			{
				currentTutorial = Instantiate(tutorialScreens[5]);
				screenHasBeenTriggered[5] = true;
				actualActiveTutorial = 6;
				hasActiveTutorial = true;
			}
			else if (LevelManager.StageNumber == 13 && Orders.instance.CookingQueue.Count > 0 && !screenHasBeenTriggered[6])
			{
				currentTutorial = Instantiate(tutorialScreens[6]);
				screenHasBeenTriggered[6] = true;
				actualActiveTutorial = 7;
				hasActiveTutorial = true;
			}

            else if(LevelManager.StageNumber == 19 && !screenHasBeenTriggered[8] && GameManager.instance.state == GameManager.State.RUNNING)
            {
                // Stage 19 runs screens 8 to 12 in turn. Screen 8 waits for RUNNING and screen 10
                // for OrdersMatch3.instanceSon.FoundAIngredient; each other screen follows the one
                // before.
                hasActiveTutorial = true;
                currentTutorial = Instantiate(tutorialScreens[8]);
                screenHasBeenTriggered[8] = true;
                actualActiveTutorial = 9;
            }

            else if (LevelManager.StageNumber == 19 && !screenHasBeenTriggered[9] &&  screenHasBeenTriggered[8])
            {
                currentTutorial = Instantiate(tutorialScreens[9]);
                screenHasBeenTriggered[9] = true;
                actualActiveTutorial = 10;
                hasActiveTutorial = true;
            }


            else if (LevelManager.StageNumber == 19 && !screenHasBeenTriggered[10] && OrdersMatch3.instanceSon.FoundAIngredient())
            {
                currentTutorial = Instantiate(tutorialScreens[10]);
                screenHasBeenTriggered[10] = true;
                actualActiveTutorial = 11;
                hasActiveTutorial = true;
            }

            else if (LevelManager.StageNumber == 19 && !screenHasBeenTriggered[11] && screenHasBeenTriggered[10])
            {
                currentTutorial = Instantiate(tutorialScreens[11]);
                screenHasBeenTriggered[11] = true;
                actualActiveTutorial = 12;
                hasActiveTutorial = true;
            }


            else if (LevelManager.StageNumber == 19 && !screenHasBeenTriggered[12] && screenHasBeenTriggered[11])
            {


                currentTutorial = Instantiate(tutorialScreens[12]);
                screenHasBeenTriggered[12] = true;
                actualActiveTutorial = 13;
                hasActiveTutorial = true;
            }

            else if(LevelManager.StageNumber == 31)
            {
                // Stage 31 runs screens 13 to 16 the same way: screen 13 waits for RUNNING, and
                // screen 16 also waits for FoundAIngredient.
                if (!screenHasBeenTriggered[13] && GameManager.instance.state == GameManager.State.RUNNING)
                {
                    hasActiveTutorial = true;
                    currentTutorial = Instantiate(tutorialScreens[13]);
                    screenHasBeenTriggered[13] = true;
                    actualActiveTutorial = 14;
                }

                else if (LevelManager.StageNumber == 31 && !screenHasBeenTriggered[14] && screenHasBeenTriggered[13])
                {
                    currentTutorial = Instantiate(tutorialScreens[14]);
                    screenHasBeenTriggered[14] = true;
                    actualActiveTutorial = 15;
                    hasActiveTutorial = true;
                }


                else if (LevelManager.StageNumber == 31 && !screenHasBeenTriggered[15] && screenHasBeenTriggered[14] )
                {
                    currentTutorial = Instantiate(tutorialScreens[15]);
                    screenHasBeenTriggered[15] = true;
                    actualActiveTutorial = 16;
                    hasActiveTutorial = true;
                }
                else if (LevelManager.StageNumber == 31 && !screenHasBeenTriggered[16] && screenHasBeenTriggered[15] && OrdersMatch3.instanceSon.FoundAIngredient())
                {
                    currentTutorial = Instantiate(tutorialScreens[16]);
                    screenHasBeenTriggered[16] = true;
                    actualActiveTutorial = 17;
                    hasActiveTutorial = true;
                }
            }

        }
        
    }

    /// <summary>
    /// DestroyImmediate removes the screen within the current frame, and the reset lets Update's
    /// chain pick the next screen.
    /// </summary>
    internal void TutorialDone()
    {

        print("eita helena: " + actualActiveTutorial);
        DestroyImmediate(currentTutorial);
        currentTutorial = null;        
        actualActiveTutorial = 0;
        hasActiveTutorial = false;
    }

    /// <summary>
    /// Removes the shown screen's Animations child if there is one. A screen must be showing, since
    /// currentTutorial.transform is read first.
    /// </summary>
    internal void DestroyTutorialAnimation()
    {
        if (currentTutorial.transform.Find("Animations"))
            Destroy(currentTutorial.transform.Find("Animations").gameObject);
    }
}
