/*
 * Fades a tk2dSprite in from transparent while optionally pulsing its scale up to maxScale and
 * back to minScale. Awake starts it at minScale, fully transparent and disabled, so other code has
 * to enable it to play. Each frame currentAlpha is written into the sprite colour. With onlyOnce,
 * the component disables itself at minScale once the fade is complete, and Reset stops pulsing and
 * restores unit scale.
 */
using UnityEngine;

public class PulseEffectCommon : MonoBehaviour {

    public bool pulse;
    public float maxScale = 1.02f;
    public float minScale = 0.98f;
    public bool increasing = true;
    public float currentScale = 1f;
    public float currentAlpha = 0f;
    public float scaleSpeed = 0.1f;
    bool popEffectEnded;
    public bool onlyOnce = true;
    public bool isRecipeAnim;
    private float alphaSpeed = 3f;
    
    void Awake() {
        // When pulse is on, the first Update replaces this scale with currentScale, which defaults
        // to 1.
        this.transform.localScale = new Vector3(minScale, minScale, 1);
        this.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
        this.enabled = false;
    }

    // Update is called once per frame
    void Update() {
        if (popEffectEnded == false)
        {
            if (currentAlpha < 1f)
            {
                currentAlpha += Time.deltaTime * alphaSpeed;
                if (currentAlpha >= 1)
                {
                    currentAlpha = 1;
                }

                this.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, currentAlpha);

            }

            if (pulse == true)
            {
                if (increasing == true)
                {
                    currentScale += Time.deltaTime * scaleSpeed;
                    if (currentScale >= maxScale)
                    {
                        currentScale = maxScale;
                        increasing = false;
                        
                    }
                } else {
                    currentScale -= Time.deltaTime * scaleSpeed;
                    if (currentScale <= minScale)
                    {
                        currentScale = minScale;
                        // If the fade is unfinished, the scale stays clamped at minScale until
                        // alpha reaches one, because increasing is never set back to true.
                        if (onlyOnce == true && currentAlpha == 1f)
                        {
                            this.enabled = false;
                        }
                    }
                }
                transform.localScale = new Vector3(currentScale, currentScale, 1);
            }
        }
    }

    internal void Reset() {
        pulse = false;
        transform.localScale = new Vector3(1, 1, 1);
    }
}
