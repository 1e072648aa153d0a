/*
 * Runs one item in a cooking slot. After a short pop-in pulse it counts cooking time, colours a
 * radial timer, and plays one sound and one effect when the item reaches the cooked state and
 * again at the burnt state. When released, it hands itself to Orders. Start must run first,
 * because it finds the sprite and timer children and builds the white flash copy that Update
 * fades. Update feeds totalTimeCooking into the timer material and the state checks. ReleaseItem
 * reports the current CookState and uses CreateCookFeedback to spawn the floating result text.
 */
using UnityEngine;

public class CookingItem : MonoBehaviour 
{
	/// <summary>
	/// Start sets this to Raw and Update moves it to Cooked or Burnt. ReleaseItem passes whatever
	/// value it holds at that moment to Orders.
	/// </summary>
	public CookingFoodState CookState;
	
	public CookingTypes itemType;
	private GameObject timer;
	public Color timerColor;
	private tk2dSprite itemSprite;
	
	private bool playedGreenSound = false;
	public AudioClip greenSound;
	
	private bool playedRedSound = false;
	public AudioClip redSoundOven;
	public AudioClip redSoundFridge;
	public float rawTime = 3.0f;
	public float cookedTime = 2.0f;	
	public float burntTime = 2.0f;		
	public float autoremoveTime = 10.0f;
	
	public float totalTimeCooking = 0.0f;
	
	public float pulseTotalTime = 0.8f;
	/// <summary>
	/// Makes sure the ChangeSize Invoke is scheduled only on the first frame after the pulse ends.
	/// </summary>
	private bool nextFrame = false;	
	public float currentPulseTime = 0.0f;
	
	public GameObject ascendEffectPrefab;
	
	public GameObject timerWhiteEffect;
	
	public GameObject effectsAnimation;
	
	// Use this for initialization
	void Start () 
	{
		CookState = CookingFoodState.Raw;
		// Both child paths must exist under this object, because Transform.Find returns null when
		// they don't and the GetComponent calls then fail.
		itemSprite = gameObject.transform.Find("Sprite").GetComponent<tk2dSprite>();
		timer = gameObject.transform.Find("CookingTimer/Quad/Timer").gameObject;
		timer.GetComponent<Renderer>().enabled = false;
		
		// The flash is a clone of the item sprite drawn with GUI/Text Shader, so it shows as a
		// flat shape in its sprite colour. Update sets that colour to white and fades its alpha.
		timerWhiteEffect = (GameObject)Instantiate(itemSprite.gameObject, itemSprite.transform.position, Quaternion.identity);		
		timerWhiteEffect.GetComponent<Renderer>().material.shader = Shader.Find("GUI/Text Shader");
		// Moving the clone one unit toward negative z places it in front of the item. Parenting it
		// to the sprite makes it follow the pulse scaling.
		timerWhiteEffect.transform.Translate(0f, 0f, -1f);
		timerWhiteEffect.transform.SetParent(itemSprite.transform);
	}
	
	// Update is called once per frame
	void Update () 
	{
		currentPulseTime+=Time.deltaTime;
		
		// First half of the pulse: the sprite scales from 1 to 1.4 while the flash fades.
		if(currentPulseTime < (pulseTotalTime/2f))
		{
			// Example with pulseTotalTime 0.8: at 0.2 s the fraction is 0.5, so the scale is 1.2
			// and the flash alpha is 0.5.
			float newScale = Mathf.Lerp(1f, 1.4f, currentPulseTime/(pulseTotalTime/2f));
			
			itemSprite.transform.localScale = new Vector3(newScale, newScale, 1f);
			timerWhiteEffect.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, currentPulseTime/(pulseTotalTime/2f)));			
		}
		else if(currentPulseTime < pulseTotalTime)
		{
			// Second half shrinks from 1.4 back to 1.
			float newScale = Mathf.Lerp(1.4f, 1f, (currentPulseTime - pulseTotalTime/2f)/(pulseTotalTime/2f));
			// At 0.6 s the fraction is (0.6 - 0.4) / 0.4 = 0.5, which gives scale 1.2 again on the
			// way down.
			itemSprite.transform.localScale = new Vector3(newScale, newScale, 1f);			
		}
		else
		{
			// Once the pulse is over, the sprite stays at normal size, the flash is hidden, and
			// every later frame runs the cooking logic below.
			itemSprite.transform.localScale = new Vector3(1f, 1f, 1f);
			timerWhiteEffect.GetComponent<Renderer>().enabled = false;
			
			// This is recomputed every frame, so any value set on the public field is replaced.
			// With the defaults it is 3 + 2 + 2 = 7 seconds.
			autoremoveTime = rawTime + cookedTime + burntTime;
			// Only the first true condition runs. The sound blocks inside are guarded by their
			// flags, so each plays at most once per item.
			if(totalTimeCooking <= rawTime) {
				timerColor = Color.yellow;
			} else if(totalTimeCooking <= cookedTime) {
				if (!playedGreenSound) {
					playedGreenSound = true;
					GetComponent<AudioSource>().clip = greenSound;
					GetComponent<AudioSource>().Play();
					effectsAnimation.SetActive(true);
				}
				
				timerColor = Color.green;			
				CookState = CookingFoodState.Cooked;
			} else if(totalTimeCooking <= burntTime) {
				if (!playedRedSound) {
					playedRedSound = true;
					
					switch(itemType) {
						case CookingTypes.Oven:
							GetComponent<AudioSource>().clip = redSoundOven;
							effectsAnimation.GetComponent<tk2dSpriteAnimator>().Play("BurnedFire");
						break;
						case CookingTypes.Fridge:
							GetComponent<AudioSource>().clip = redSoundFridge;
							effectsAnimation.GetComponent<tk2dSpriteAnimator>().Play("BurnedIce");
						break;
					}
					GetComponent<AudioSource>().Play();
				}
				
				timerColor = Color.red;
				CookState = CookingFoodState.Burnt;
			} else if(totalTimeCooking>=autoremoveTime) {
				ReleaseItem();
			}
			
			// During an active tutorial on stage 1, time only advances once tutorial screen 2 has
			// been triggered. On other stages, and when no tutorial is active, it always advances.
			if(TutorialController.instance.hasActiveTutorial) {
				if(LevelManager.StageNumber == 1 && TutorialController.instance.screenHasBeenTriggered[2]) {
					totalTimeCooking+=Time.deltaTime;
				} else if(LevelManager.StageNumber != 1)
					totalTimeCooking+=Time.deltaTime;
			} else
				totalTimeCooking+=Time.deltaTime;
			// The timer fill is totalTimeCooking as a fraction of autoremoveTime. For example, 3.5
			// of 7 seconds gives a _Cutoff of 0.5.
			timer.GetComponent<Renderer>().material.SetFloat("_Cutoff", Mathf.InverseLerp(0, autoremoveTime, totalTimeCooking));
			timer.GetComponent<Renderer>().material.SetColor("_Emission", timerColor);
			
			// ChangeSize reveals the timer 0.2 s later. Invoke runs on scaled time, so a zero
			// timeScale holds it back.
			if(!nextFrame)
				Invoke("ChangeSize", 0.2f);
			nextFrame = true;
		}
	}
	
	public void ChangeSize() {
		timer.GetComponent<Renderer>().enabled = true;
		timer.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
	}
	
	/// <summary>
	/// Reports CookState as it stands at release, so an item released before cooking is passed as
	/// Raw. While tutorial 3 or 7 is active, releasing any item completes it.
	/// </summary>
	public void ReleaseItem() {
		Orders.instance.ReleaseCookedItem(gameObject, CookState);
		
		CreateCookFeedback();
		
		if(TutorialController.instance.actualActiveTutorial == 3 || TutorialController.instance.actualActiveTutorial == 7) {
			TutorialController.instance.TutorialDone();
		}
	}

	private void CreateCookFeedback() {	
		// The text defaults to white, and only a burnt oven item turns it red. Any state value
		// outside the three cases leaves the text empty.
		string txt = string.Empty;
		Color txtColor = new Color(1f, 1f, 1f, 1f);
		switch(CookState) {
			case CookingFoodState.Cooked:
				txt = "Receita pronta!";
				break;
			case CookingFoodState.Burnt:
				if (itemType == CookingTypes.Fridge) {
					txt = "Congelou!";	
					txtColor = Color.white;
				}
				else {
					txt = "Queimou!";
					txtColor = Color.red;
				}
				break;
			case CookingFoodState.Raw:
				txt = "Não está pronto!";
				break;
		}
			
		// The prefab must carry a TextMesh. It is spawned one unit in front of the item.
		GameObject go = (GameObject)Instantiate (ascendEffectPrefab, transform.position, Quaternion.identity);
		go.transform.Translate (0f,0f,-1f);
		go.GetComponent<TextMesh> ().text = txt;
		go.GetComponent<TextMesh> ().color = txtColor;

	
	}

}
