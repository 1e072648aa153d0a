/*
 * Keeps the first instance alive across scene loads. Any later copy is marked persistent first and
 * then destroys its own GameObject in Awake.
 */
using UnityEngine;

public class PersistentSoundTheme : MonoBehaviour {

    public static PersistentSoundTheme instance; 

    void Awake() {
        DontDestroyOnLoad(gameObject);
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }
}
