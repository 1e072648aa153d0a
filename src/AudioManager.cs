/*
 * Keeps the sound on/off choice in PlayerPrefs under "SoundEnabled" and applies it by setting the
 * global AudioListener volume to 1 or 0.
 */
using UnityEngine;

public class AudioManager
{
	public static bool isPlaying {
		get {
			// A missing key counts as enabled and is written as 1, so the first read also saves
			// the default.
			if (!PlayerPrefs.HasKey ("SoundEnabled")) {
				PlayerPrefs.SetInt ("SoundEnabled", 1);
				return true;
			}
			if (PlayerPrefs.GetInt ("SoundEnabled") == 0) {
				return false;
			}
			return true;
		}
		set {
			var valueToSet = value ? 1 : 0;
			PlayerPrefs.SetInt ("SoundEnabled", valueToSet);
			ToggleSound (valueToSet);
		}
	}

	public static void UpdateSound ()
	{
		var valueToSet = isPlaying ? 1 : 0;
		ToggleSound (valueToSet);

	}
	public static void ToggleSound (int volume)
	{
		AudioListener.volume = volume;
		Debug.Log (AudioListener.volume);
	}
}
