using UnityEngine;

public class Rotationer : MonoBehaviour {
    private float initialZ;
    public float speedScale = 10f;
    public float maxRotation = 15f;

    // Use this for initialization
    void Start() {
        initialZ = transform.rotation.eulerAngles.z;
    }

    // Update is called once per frame
    void Update() {
        // Sways around the starting Z angle by up to ±maxRotation degrees. At speedScale 10 one
        // full swing lasts about 0.63 s.
        transform.rotation = Quaternion.Euler(0, 0, initialZ +  ( Mathf.Sin(Time.time * speedScale)  * maxRotation) );
    }
}
