/*
 * Makes the object's scale breathe between minScale and maxScale, but only while GameManager
 * reports the RUNNING state. In any other state the scale holds still.
 */
using UnityEngine;

public class PulseEffectNormalObjects : MonoBehaviour {
    public float maxScale = 1.02f;
    public float minScale = 0.98f;
    public bool increasing = true;
    public float currentScale = 1f;
    public float currentScaleTime;
    public float scaleTime;

    void Awake() {
        transform.localScale = new Vector3(minScale, minScale, 1);
    }

    // Update is called once per frame
    void Update() {
        if (GameManager.instance.state == GameManager.State.RUNNING) {
            currentScaleTime += Time.deltaTime;
            // Each half-cycle lasts scaleTime seconds. With scaleTime 0.5, the scale lerps from
            // 0.98 to 1.02 over half a second and then reverses. scaleTime must be positive, since
            // it divides the elapsed time.
            if (currentScaleTime > scaleTime) {
                increasing = !increasing;
                currentScaleTime = 0;
            }
            
            if (increasing == true)
            {
                currentScale = Mathf.Lerp(minScale, maxScale, currentScaleTime/scaleTime);
            } else {
                currentScale = Mathf.Lerp(maxScale, minScale, currentScaleTime / scaleTime);
            }
            transform.localScale = new Vector3(currentScale, currentScale, 1);
        }
    }
}
