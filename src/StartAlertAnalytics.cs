using UnityEngine;

/// <summary>
/// Reports screenName to analytics once, when this object starts.
/// </summary>
public class StartAlertAnalytics : MonoBehaviour {

    public string screenName;

	// Use this for initialization
	void Start () {
        Analytics.changeScreen(screenName);
    }
	
	// Update is called once per frame
	void Update () {
	}
}
