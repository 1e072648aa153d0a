/*
 * Fades a splash sprite in, holds it, fades it out, and then loads the Lobby scene. While fading
 * in, the alpha is lerped toward 2, and while fading out toward -1. This makes it cross 1 and 0 in
 * finite time instead of only approaching them.
 */
using UnityEngine;

public class SplashScreenManager : MonoBehaviour
{

    public tk2dSprite splashes;

    public float splashTimeInSeconds = 3;
    public float splashTimer = 0;

    public float fadeStep = 0.5f;
    public float fade = 0.0f;
    bool fadeOut;

	public string levelToLoad = "MainMenu";

    int spriteCount = 0;

    void Awake()
    {
        Color c = splashes.color;
        c.a = 0f;
        splashes.color = c;
    }

    // Update is called once per frame
    void Update()
    {
        // After the first fade-out, spriteCount is 1, so the scene changes on the next frame.
        if (spriteCount == 1) { Application.LoadLevel("Lobby"); }

        if (!fadeOut)
        {
            if (fade < 1f)
            {
                // With fade 0, fadeStep 0.5 and deltaTime 0.02, t is 0.01 and fade becomes 0.02.
                fade = Mathf.Lerp(fade, 2f, fadeStep * Time.deltaTime);
                Color c = splashes.color;
                c.a = fade;
                splashes.color = c;
            }
            else if (fade >= 1.0f)
            {
                // The hold lasts splashTimeInSeconds, counted from when the alpha reaches 1.
                if (splashTimer >= splashTimeInSeconds)
                {
                    splashTimer = 0;

                    fadeOut = !fadeOut;
                }

                splashTimer += 1 * Time.deltaTime;
            }
        }
        else
        {
            if (fade >= 0.0f)
            {
                fade = Mathf.Lerp(fade, -1f, fadeStep * Time.deltaTime);
                Color c = splashes.color;
                c.a = fade;
                splashes.color = c;
            }
            else if (fade <= 0.0f)
            {
                splashTimer = 0;

                fadeOut = !fadeOut;

                // Moves to the next sprite id in the collection before the cycle fades in again.
                spriteCount++;

                splashes.SetSprite(spriteCount);


            }
        }

    }



}
