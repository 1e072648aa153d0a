/*
 * Sets itself as the static instance in Awake, so other scripts can spawn floating text from
 * ascendTextPrefab at a given position with a given colour and text.
 */
using UnityEngine;

public class EffectsManager : MonoBehaviour {

    public static EffectsManager instance;
	public GameObject ascendTextPrefab;

	void Awake () {
        instance = this;
	}
	
    public void CreateAscendTextEffect(Vector3 pos, Color color, string text) {
        GameObject textMesh = (GameObject)Instantiate(ascendTextPrefab, pos, Quaternion.identity);
        textMesh.GetComponent<TextMesh>().color = color;
        textMesh.GetComponent<TextMesh>().text = text;
    }
}
