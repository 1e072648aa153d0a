/*
 * Pages through a set of instruction sprite IDs. Setup stores the set and shows the current page,
 * Next and Previous move within bounds, and Update hides each arrow and its collider at the
 * matching end.
 */
using UnityEngine;

public class InstructionsNavigation : MonoBehaviour {

    public int curSelected = 0;

    public tk2dSprite sprite;

    public GameObject leftArrow;
    public GameObject rightArrow;


    public int[] instructions_spriteID;
    
    public void Setup(params int[] instructions_spriteID) {
        this.instructions_spriteID = instructions_spriteID;

        // With one page, both arrows are deactivated and Update skips its arrow handling.
        if (instructions_spriteID.Length == 1) {
            
            if (leftArrow) {
                leftArrow.SetActive (false);   
            }

            if (rightArrow) {
                rightArrow.SetActive (false);
            }
        }

        // curSelected must be a valid index into the new set. CloseInstructions resets it to 0 for
        // this reason.
        sprite.spriteId = instructions_spriteID [curSelected];
    }

    void Update() {
		
        // Keeping curSelected between 0 and Length - 1 is left to Next and Previous. Update only
        // reflects it in the sprite and the arrows.
        if (instructions_spriteID.Length <= 1)
            return;
        
		sprite.spriteId = instructions_spriteID [curSelected];
			
		if (curSelected == 0) {
			leftArrow.GetComponent<Renderer>().enabled = false;
            leftArrow.GetComponent<Renderer>().GetComponent<Collider>().enabled=false;
		}
		else {
			leftArrow.GetComponent<Renderer>().enabled = true;
            leftArrow.GetComponent<Renderer>().GetComponent<Collider>().enabled=true;
		}

		if (curSelected == instructions_spriteID.Length-1) {
			rightArrow.GetComponent<Renderer>().enabled = false;
			rightArrow.GetComponent<Renderer>().GetComponent<Collider>().enabled=false;
		}
		else {
			rightArrow.GetComponent<Renderer>().enabled = true;
            rightArrow.GetComponent<Renderer>().GetComponent<Collider>().enabled=true;
		}
		

    }

    public void Next() {
        if (curSelected < instructions_spriteID.Length-1) {
            curSelected ++;
        }
    }

    public void Previous() {
        if (curSelected > 0) {
            curSelected --;
        }
    }
}
