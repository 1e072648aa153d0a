/*
 * Animates a cleared-match marker. Start hides it, adds a white overlay copy and waits for the
 * blocks' fade to end. Then a feedback text appears, and Update moves the marker to destination
 * over timeToReach while it pulses. On arrival it spawns smoke, passes its sprite name to
 * OrdersMatch3.instanceSon.CheckIfMatchIsMissingIngredient and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClearEffectMatch3 : MonoBehaviour
{
    public Vector3 destination;
    private Vector3 initalPos;
    public float timeToReach;
    public float currentTime;
    public GameObject smokeEffect;
    private float blockFadeTime;
    public bool doEffect;
    public GameObject whiteFadeEffect;
    public GameObject veryGoodTextPrefab;
    public string feedbackText = "Muito Bom!";

    void Start()
    {
        initalPos = transform.position;
        GetComponent<Renderer>().enabled = false;
        GetComponentInChildren<tk2dSpriteAnimator>().GetComponent<Renderer>().enabled = false;
        // The copy's component is disabled before its first frame, so its Start never runs and it
        // does not clone itself in turn. It starts with the renderers that were hidden just above,
        // and its AnimEffect child is removed.
        whiteFadeEffect = (GameObject)Instantiate(gameObject, transform.position, Quaternion.identity);
        whiteFadeEffect.GetComponent<ClearEffectMatch3>().enabled = false;
        whiteFadeEffect.transform.SetParent(transform);
        whiteFadeEffect.GetComponent<Renderer>().material.shader = Shader.Find("GUI/Text Shader");
        whiteFadeEffect.transform.Translate(0, 0, -1);

        Destroy(whiteFadeEffect.transform.Find("AnimEffect").gameObject);
        StartCoroutine(WaitTillBlocksEffectsIsDonw());
        
       
    
    }

    IEnumerator WaitTillBlocksEffectsIsDonw()
    {
        // Waits the block prefab's fadeTime, so the marker appears as the matched blocks finish
        // fading.
        yield return new WaitForSeconds(Board.instance.blockPrefabForBounds.GetComponentInChildren<Block>().fadeTime);
        GameObject feedback = (GameObject)Instantiate(veryGoodTextPrefab, transform.position, Quaternion.identity);
        feedback.GetComponent<TextMesh>().text = feedbackText;

        doEffect = true;
        GetComponent<Renderer>().enabled = true;
        GetComponentInChildren<tk2dSpriteAnimator>().GetComponent<Renderer>().enabled = true;

    }
    void Update()
    {
        if (doEffect)
        {
            
            currentTime += Time.deltaTime;
            if (currentTime > timeToReach)
            {
                currentTime = timeToReach;
                GameObject smoke = (GameObject)Instantiate(smokeEffect, transform.position, Quaternion.identity);
                OrdersMatch3.instanceSon.CheckIfMatchIsMissingIngredient(GetComponent<tk2dSprite>().CurrentSprite.name);
                Destroy(smoke, 1);
                Destroy(gameObject);
            }
            else
            {
                // Vector2.Lerp drops z, so the next line sets z to 10 less than the board's.
                transform.position = Vector2.Lerp(initalPos, destination, currentTime / timeToReach);
                transform.position = new Vector3(transform.position.x, transform.position.y, Board.instance.transform.position.z - 10);
                float fadeTime = 0.6f;
                // Over the first 0.3 seconds, the marker grows from 1 to 1.4 while the overlay
                // fades out; at 0.15 seconds, scale is 1.2 and alpha 0.5. It then shrinks back
                // with the overlay hidden. Mathf.Lerp clamps, so the scale stays 1 after 0.6
                // seconds.
                if (currentTime < fadeTime / 2)
                {
                    whiteFadeEffect.GetComponent<Renderer>().enabled = true;

                    float objScale = Mathf.Lerp(1.0f, 1.4f, currentTime / (fadeTime / 2));
                    transform.localScale = new Vector3(objScale, objScale, 1);
                    whiteFadeEffect.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, Mathf.Lerp(1, 0, currentTime / (fadeTime / 2)));

                }
                else
                {
                    float objScale = Mathf.Lerp(1.4f, 1.0f, (currentTime - (fadeTime / 2)) / (fadeTime / 2));
                    transform.localScale = new Vector3(objScale, objScale, 1);
                    whiteFadeEffect.GetComponent<Renderer>().enabled = false;

                }
            }
        }
    }
}
