/*
 * Animates a pop-up: it fades in while rising 30 units over timeToAppear, holds for timeShowing,
 * then runs the same path backwards and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class TrophyPopUpEffect : MonoBehaviour {
    public float currentTime;
    public bool fadeOut;
    public Vector3 initialPos;
    public Vector3 finalPos;
    public float timeShowing = 1;
    public float timeToAppear = 0.5f;
    public bool fadeIn = true;
	// Use this for initialization
	void Start () {
        initialPos = transform.position;
        // Both ends are fixed at Start, so the fade-out ends at the starting point.
        finalPos = new Vector3(transform.position.x, transform.position.y + 30, transform.position.z);
	}

    IEnumerator WaitForFade()
    {
        yield return new WaitForSeconds(timeShowing);
        fadeOut = true;
        fadeIn = false;
    }

	// Update is called once per frame
	void Update () {
        if (fadeIn)
        {
            currentTime += Time.deltaTime;
            // With timeToAppear 0.5, at 0.25 s the alpha is 0.5 and the pop-up is 15 units up;
            // Lerp clamps, so any overshoot stays at full.
            GetComponent<tk2dSprite>().color = new Color(1, 1, 1, Mathf.Lerp(0, 1, currentTime / timeToAppear));
            transform.position = Vector3.Lerp(initialPos, finalPos, currentTime / timeToAppear);
            // Once faded in, the hold starts once and the pop-up stays put until it fades out.
            if (currentTime >= timeToAppear)
            {
                fadeIn = false;
                StartCoroutine(WaitForFade());
            }
        }

        if (fadeOut)
        {
            // Counting currentTime back down reverses the alpha and position together until it
            // reaches zero.
            currentTime -= Time.deltaTime;
            GetComponent<tk2dSprite>().color = new Color(1, 1, 1, Mathf.Lerp(0, 1, currentTime / timeToAppear));
            transform.position = Vector3.Lerp(initialPos, finalPos, currentTime / timeToAppear);
            if (currentTime <= 0)
            {
                Destroy(gameObject);
            }
        }
	}
}
