/*
 * Pulses the GameObject's scale. Each frame currentAlpha rises toward one; when pulse is set, the
 * scale climbs to maxScale, then falls to minScale, and reaching maxScale activates shineToActive
 * if it is set. With onlyOnce, reaching minScale after alpha is full ends the effect: recipe
 * animations enable myAnimator and set callPopRate on the parent's WinnerScreenRate, while other
 * uses only disable this component. Reset stops the pulse and restores unit scale.
 */
using UnityEngine;

public class PulseEffect : MonoBehaviour {
    public GameObject shineToActive;
    public Animator myAnimator;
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

    // Use this for initialization
    void Start() {
        if (isRecipeAnim) {
            try {
            } catch (UnityEngine.UnityException e) {
                Debug.LogError(e.Message);
            }
        }
    }

    // Update is called once per frame
    void Update() {
        if (popEffectEnded == false)
        {
            if (currentAlpha < 1f)
            {
                // At alphaSpeed 3, alpha reaches one after about 0.33 s. It is clamped to exactly
                // one so the equality check further down can pass.
                currentAlpha += Time.deltaTime * alphaSpeed;
                if (currentAlpha >= 1)
                {
                    currentAlpha = 1;
                }
            }

            if (pulse == true)
            {
                if (increasing == true)
                {
                    currentScale += Time.deltaTime * scaleSpeed;
                    // At scaleSpeed 0.1, the climb from 1 to 1.02 takes 0.2 s and each fall to
                    // 0.98 takes 0.4 s. Increasing is never set back to true, so the pulse happens
                    // once.
                    if (currentScale >= maxScale)
                    {
                        currentScale = maxScale;
                        increasing = false;
                        if (shineToActive != null)
                        {
                            shineToActive.SetActive(true);
                        }
                    }
                } else {
                    currentScale -= Time.deltaTime * scaleSpeed;
                    if (currentScale <= minScale)
                    {
                        currentScale = minScale;
                        if (onlyOnce == true && currentAlpha == 1f)
                        {
                            if (isRecipeAnim)
                            {
                                if (myAnimator)
                                {
                                    myAnimator.enabled = true;
                                }
                                popEffectEnded = true;
                            }
                            else
                            {
                                this.enabled = false;
                            }
                        }
                    }
                }
                transform.localScale = new Vector3(currentScale, currentScale, 1);
            }
        }
        if (popEffectEnded)
        {
            // The parent must carry a WinnerScreenRate component. The flag is set only once,
            // because this component disables itself right after.
            this.transform.parent.GetComponent<WinnerScreenRate>().callPopRate = true;
            this.enabled = false;
        }
    }

    internal void Reset() {
        pulse = false;
        transform.localScale = new Vector3(1, 1, 1);
    }
}
