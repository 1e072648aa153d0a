/*
 * A sprite-based button driven by Unity's mouse events on a collider. The hover, down and up
 * configurations swap the renderer's sprite and, if chosen, its color. A completed click
 * optionally plays a sound, sends a SendMessage to the target with zero or one typed parameter,
 * and reports an analytics screen. Start records the renderer's original look as the up state, so
 * releasing, exiting or disabling the button restores it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteButton : MonoBehaviour
{
	[Serializable]
	public class Sprites
	{
		[Serializable]
		public class SpriteConfig
		{
			public Sprite sprite;
			public bool useColor;
			public Color color;

			/// <summary>
			/// Changes the renderer only where needed: a null sprite leaves the current sprite in
			/// place, and the color is applied only when useColor is set.
			/// </summary>
			public void Apply (SpriteRenderer currentRenderer)
			{
				if (sprite != null && sprite != currentRenderer.sprite) {
					currentRenderer.sprite = sprite;
				}
				if (useColor) {
					if (!currentRenderer.color.Equals(color) ) {
						currentRenderer.color = color;
					}
				}
			}
		}

		public SpriteConfig up;
		public SpriteConfig down;
		public SpriteConfig hover;
		public SpriteConfig disabled;
	}

	[Serializable]
	public class AnimationElements
	{
		public AnimationStyle onClick;
	}

	[Serializable]
	public enum AnimationStyle
	{
		NONE,
		PUNCH
	}
	
	[Serializable]
	public class ButtonEvent
	{
		[Serializable]
		public class ButtonEventParam
		{
			public enum Type{
				STRING,
				INT,
				FLOAT

			}

			public Type type;
			public string value;

		}

		public GameObject target;
		public string message;
		public List<ButtonEventParam> sendParams;

		public AudioClip sound;
	}

	public Sprites sprites;
	public AnimationElements animations;
	public ButtonEvent onClick;
	public string analyticsAlert;


	public delegate void Callback ();

	private Callback onClickAnimationCallback;

	private SpriteRenderer myRenderer {
		get {
			return GetComponent<SpriteRenderer>();
		}
	}

	public void OnMouseUpAsButton(){
		
		// Without a target, a click changes only the sprite states; no sound, message or analytics
		// call happens.
		if (onClick.target != null) {
			try{
				//fire animation
				if (animations.onClick != AnimationStyle.NONE){
					float animationTime = 0;
					switch (animations.onClick) {
					// PUNCH fires the callback right away, just as NONE does; animationTime is set
					// but never read.
					case AnimationStyle.PUNCH:
						animationTime = 0.4f;
						OnClickAnimationCallbackCall();
						break;
					}

				} else {
					// Send Callback right away
					OnClickAnimationCallbackCall();
				}
			} catch (Exception e){
				// Exceptions from SendMessage, parsing or sound playback end up here and are only
				// logged.
				Debug.Log("Error trying to send message: " + e.Message);
			}
		}
	}
	
	public void OnMouseOver ()
	{
		sprites.hover.Apply (myRenderer);
	}
	
	public void OnMouseDown ()
	{
		sprites.down.Apply (myRenderer);
	}
	
	public void OnMouseUp ()
	{
		sprites.up.Apply (myRenderer);
	}
	
	public void OnMouseExit ()
	{
		sprites.up.Apply (myRenderer);
	}
	public void OnDisable ()
	{
		sprites.up.Apply (myRenderer);
	}

	void OnClickAnimationCallbackCall ()
	{
		if (onClick.sound != null) {
			// The sound is played through an AudioSource on the same GameObject.
			GetComponent<AudioSource>().Stop();
			GetComponent<AudioSource>().clip = onClick.sound;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().Play();
		}

		// Exactly zero or one parameter is supported; a list with two or more matches no case and
		// sends no message.
		switch (onClick.sendParams.Count){
		case 0:
				onClick.target.SendMessage (onClick.message);
				break;
		case 1:
			// The value is kept as text and sent as the type its receiver takes.
			ButtonEvent.ButtonEventParam param = onClick.sendParams[0];
			object value = param.value;
			if (param.type == ButtonEvent.ButtonEventParam.Type.INT) {
				// For example, a parameter with type INT and value "3" is sent as the integer 3;
				// FLOAT is parsed with the invariant culture, so "0.5" works whatever the device
				// locale.
				value = int.Parse(param.value);
			} else if (param.type == ButtonEvent.ButtonEventParam.Type.FLOAT) {
				value = float.Parse(param.value, System.Globalization.CultureInfo.InvariantCulture);
			}
			onClick.target.SendMessage(onClick.message, value);
			break;

		}

		if (!string.IsNullOrEmpty(analyticsAlert)) {
			Analytics.changeScreen(analyticsAlert);
		}
	}

	// Use this for initialization
	public void Start ()
	{
		// Overwrites the configured up sprite and color with the renderer's starting state, so up
		// always returns the button to how it first looked.
		sprites.up.sprite = myRenderer.sprite;
		sprites.up.color = myRenderer.color;
	}

}
