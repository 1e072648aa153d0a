// Stand-in for the 2D Toolkit plug-in (tk2d*): sprites that hold a sprite id in a collection of
// named blank sprites, text meshes, buttons and UI items that send their messages on a click of
// their collider, toggle buttons, scrollable areas and a sprite animator. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public Vector2 size = new Vector2(100, 100);
}

/// <summary>A list of named sprites; each is blank art of one size.</summary>
public class tk2dSpriteCollectionData : Object
{
	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

	public tk2dSpriteCollectionData(string name) { this.name = name; }

	public int Count { get { return spriteDefinitions.Count; } }

	/// <summary>The id of a named sprite, or -1.</summary>
	public int GetSpriteIdByName(string spriteName) { return spriteDefinitions.FindIndex(d => d.name == spriteName); }
}

/// <summary>The editor's source of a sprite collection; the game only keeps references to them.</summary>
public class tk2dSpriteCollection : Object { }

public class tk2dBaseSprite : MonoBehaviour, ISized
{
	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Color color = Color.white;

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return Collection != null && spriteId >= 0 && spriteId < Collection.Count ? Collection.spriteDefinitions[spriteId] : null; }
	}
	public tk2dSpriteDefinition GetCurrentSpriteDef() { return CurrentSprite; }

	/// <summary>The id of a named sprite; like the plug-in, an unknown name logs an error and gives 0.</summary>
	public int GetSpriteIdByName(string name)
	{
		int id = Collection == null ? -1 : Collection.GetSpriteIdByName(name);
		if (id >= 0) return id;
		Debug.LogError("SpriteId '" + name + "' not found in collection " + (Collection == null ? "(none)" : Collection.name));
		return 0;
	}

	public void SetSprite(string name) { spriteId = GetSpriteIdByName(name); }
	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }

	public Vector2 Size { get { return CurrentSprite == null ? Vector2.zero : CurrentSprite.size; } }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	/// <summary>The text as last committed, which is what a player sees.</summary>
	public string shownText = "";
	public void Commit() { shownText = text; }
}

/// <summary>On a click of its collider sends messageName to targetObject, with the button's object.</summary>
public class tk2dButton : MonoBehaviour
{
	public GameObject targetObject;
	public string messageName = "";
	public string analyticsAlert;
	public string buttonUpSprite, buttonDownSprite;
	int buttonUpSpriteId = -1, buttonDownSpriteId = -1;

	void Start() { UpdateSpriteIds(); }

	/// <summary>Looks up the ids of the named state sprites in the object's collection.</summary>
	public void UpdateSpriteIds()
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite == null || sprite.Collection == null) return;
		buttonUpSpriteId = string.IsNullOrEmpty(buttonUpSprite) ? -1 : sprite.Collection.GetSpriteIdByName(buttonUpSprite);
		buttonDownSpriteId = string.IsNullOrEmpty(buttonDownSprite) ? -1 : sprite.Collection.GetSpriteIdByName(buttonDownSprite);
	}

	void OnMouseDown()
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null && buttonDownSpriteId >= 0) sprite.spriteId = buttonDownSpriteId;
	}

	void OnMouseUp()
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null && buttonUpSpriteId >= 0) sprite.spriteId = buttonUpSpriteId;
	}

	void OnMouseUpAsButton()
	{
		if (targetObject != null && !string.IsNullOrEmpty(messageName)) targetObject.SendMessage(messageName, gameObject);
		if (!string.IsNullOrEmpty(analyticsAlert)) Analytics.changeScreen(analyticsAlert);
	}
}

/// <summary>On a click sends its message to its target with its parameter, or with itself.</summary>
public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";
	public object parameter;

	void OnMouseUpAsButton()
	{
		tk2dUIToggleButton toggle = GetComponent<tk2dUIToggleButton>();
		if (toggle != null) toggle.IsOn = !toggle.IsOn;
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, parameter ?? this);
	}
}

/// <summary>A two-state button: its onState child shows when on, its offState child when off.</summary>
public class tk2dUIToggleButton : MonoBehaviour
{
	public GameObject onStateGO, offStateGO;
	bool isOn;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			isOn = value;
			if (onStateGO != null) onStateGO.SetActive(isOn);
			if (offStateGO != null) offStateGO.SetActive(!isOn);
		}
	}
}

/// <summary>A scrolled view: Value is the scroll position from 0 (top) to 1 (end).</summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
	public float Value;
	public float ContentLength;
	public void SetScrollPercentWithoutEvent(float percent) { Value = Mathf.Clamp01(percent); }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public string playingClip;
	public void Play(string clipName) { playingClip = clipName; }
}
