/*
 * Drives the options panel: a dimmed background fade, the options popup scaling in and out, the
 * erase-data confirmation, the name-change popup and the sound toggle. Background fades run
 * through iTween.ValueTo, which calls ChangeBackground on each update and NotAnimatingAnymore at
 * the end. While a fade runs, the animatingBackground flag makes ShowBackground and HideBackground
 * ignore further calls. Closing happens in two steps: a 0.5 s shrink starts at once, and
 * RealyCloseOptions runs afterwards to restore the scale and deactivate the panel. Sound state
 * lives in the static AudioManager.isPlaying, and TurnSoundOn and TurnSoundOff keep the button
 * sprites in step with it.
 */
using UnityEngine;

public class OptionsPopup : MonoBehaviour
{

    public GameObject background;
    public GameObject optionsPopup;

    public GameObject confirmErasePopup;

    public GameObject tooltip;

    public NamePopup namePopup;

    public GameObject soundButton;

    /// <summary>
    /// Sprite pairs for the sound button; the up and down sprites of soundOn or soundOff are copied
    /// onto the button whenever the state changes.
    /// </summary>
    public SoundSprites soundSprites;

    public TextMesh playerName;

    [System.Serializable]
    public class SoundSprites {

        [System.Serializable]
        public class Sprites {
            public Sprite up;
            public Sprite down;
        }

        public Sprites soundOn;
        public Sprites soundOff;

    }

    /// <summary>
    /// True from the start of a background fade until its oncomplete callback; while it is set,
    /// ShowBackground and HideBackground return without doing anything.
    /// </summary>
    bool animatingBackground;
    public void Awake()
    {
        // Only the muted case is applied here, so the button keeps its scene sprites when sound is
        // already playing.
        if(!AudioManager.isPlaying)
        {
            TurnSoundOff();
        }
    }

    public void GoToOptions()
    {
		// The label is optional; the name shown comes from NamePopup.playerpref.
		if(playerName)
			playerName.text = "Jogador: " + NamePopup.playerpref;

        ShowBackground();

        optionsPopup.SetActive(true);
        // This second call returns at once, because the first one has already set
        // animatingBackground.
        ShowBackground();

        iTween.ScaleFrom(optionsPopup, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f));
    }

    public void CloseOptions()
    {
        iTween.ScaleTo(optionsPopup, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f));
        // Deactivation waits for the 0.5 s shrink to finish; RealyCloseOptions also resets the
        // scale so the next ScaleFrom starts from full size.
        Invoke("RealyCloseOptions", 0.5f);
        // If the background is still fading in, this call is ignored; RealyCloseOptions calls
        // HideBackground again 0.5 s later.
        HideBackground();
        namePopup.ClosePopup();
    }

    public void CloseCurrentPopup()
    {
        if (optionsPopup.activeSelf)
        {
            CloseOptions();
        }

        // The tooltip is closed at once, with no scale animation, before the background fades out.
        if (tooltip.activeSelf)
        {
            tooltip.SetActive(false);
            HideBackground();
        }

        if(namePopup.gameObject.activeSelf)
        {
            namePopup.ClosePopup();
        }
    }

    public void ShowBackground()
    {
        if (animatingBackground)
            return;

        animatingBackground = true;
        background.SetActive(true);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.6f, "time", 0.5f, "onupdate", "ChangeBackground", "oncomplete", "NotAnimatingAnymore"));
    }

    public void HideBackground()
    {
        if (animatingBackground)
            return;

        animatingBackground = true;
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.6f, "to", 0f, "time", 0.5f, "onupdate", "ChangeBackground", "oncomplete", "NotAnimatingAnymore"));
        // The alpha reaches 0 at the same 0.5 s mark, and then the background object is switched
        // off.
        Invoke("RealyHideBackground", 0.5f);
    }

    public void NotAnimatingAnymore()
    {
        animatingBackground = false;
    }

    public void RealyHideBackground()
    {
        background.SetActive(false);
    }

    /// <summary>
    /// Target of the iTween onupdate callback; receives the tweened alpha, from 0 to 0.6, and
    /// paints the background black at that opacity.
    /// </summary>
    public void ChangeBackground(float currentAlpha)
    {
        background.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, currentAlpha);
    }

    public void RealyCloseOptions()
    {
        HideBackground();
        optionsPopup.transform.localScale = new Vector3(1, 1, 1);
        optionsPopup.SetActive(false);
    }

    public void ChangeName()
    {
        iTween.ScaleTo(namePopup.myPopup, new Vector3(1, 1, 1), 0.25f);
        namePopup.myPopup.SetActive(true);
        namePopup.OpenKeyboard();

    }

    public void EraseData(){
        iTween.ScaleTo(confirmErasePopup, new Vector3(1, 1, 1), 0.25f);
        confirmErasePopup.SetActive(true);
    }

    public void EraseConfirmNo()
    {
        iTween.ScaleTo(confirmErasePopup, new Vector3(0, 0, 0), 0.25f);
    }

    public void EraseConfirmYes(){
        bool soundWasDisabled = false;
        // Read before DeleteAll, which wipes this key along with all the others, so that a muted
        // setting can be reapplied afterwards.
        if (PlayerPrefs.HasKey("SoundEnabled") &&  PlayerPrefs.GetInt("SoundEnabled") == 0)
        {
            soundWasDisabled = true;
        }

        PlayerPrefs.DeleteAll ();

        if (soundWasDisabled)
             TurnSoundOff(); 
        EraseConfirmNo ();
        RealyCloseOptions ();
        // With all prefs wiped, the name popup opens its keyboard so that a new player name can be
        // entered.
        namePopup.OpenKeyboard ();
    }

    public void ToggleSound()
    {
        if (AudioManager.isPlaying)
            TurnSoundOff();
        else
            TurnSoundOn();
    }

    public void TurnSoundOn()
    {
        AudioManager.isPlaying = true;
        
        // Both the rendered sprite and the SpriteButton's up and down sprites are replaced, so the
        // pressed and released looks match the new state.
        soundButton.GetComponent<SpriteRenderer>().sprite = soundSprites.soundOn.up;
        SpriteButton spriteBtn = soundButton.GetComponent<SpriteButton>();
        spriteBtn.sprites.up.sprite = soundSprites.soundOn.up;
        spriteBtn.sprites.down.sprite = soundSprites.soundOn.down;
    }

    public void TurnSoundOff()
    {
        AudioManager.isPlaying = false;
        soundButton.GetComponent<SpriteRenderer>().sprite = soundSprites.soundOff.up;
        SpriteButton spriteBtn = soundButton.GetComponent<SpriteButton>();
        spriteBtn.sprites.up.sprite = soundSprites.soundOff.up;
        spriteBtn.sprites.down.sprite = soundSprites.soundOff.down;
    }
}
