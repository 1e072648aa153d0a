using UnityEngine;

/// <summary>
/// Reset or fill saved progress when the scene starts.
/// </summary>
public class Debugger : MonoBehaviour {
    [Range(0,40)]
    [SerializeField]
    int stageToUnlock;
    [Range(0, 3)]
    [SerializeField]
    int starsToInsert;
    [SerializeField]
    bool eraseAllData;

	// Use this for initialization
	void Start () {
        // Cleans all data
        if (eraseAllData)
        {
            // Wipes every PlayerPrefs key, including trophy and reveal flags.
            PlayerPrefs.DeleteAll();
        }
        //Insert stars to stages up to stageToUnlock
        if (stageToUnlock > 0)
        {            
            // Stages are numbered from 1, matching the "StageNStars" keys read by the trophies.
            for (int i = 1; i <= stageToUnlock; i++)
            {                
                PlayerPrefs.SetInt("Stage" + i + "Stars", starsToInsert);
            }            
        }
	}	
}
