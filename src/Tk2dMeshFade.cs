/*
 * After timeShowing seconds, fades this object's tk2dSprite over timeToFade, and every tk2dSprite
 * in its children too when fadeChild is set, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class Tk2dMeshFade : MonoBehaviour 
{
	public bool fadeOut = false;
	
	private float currentTime = 0;
	public bool fadeChild = false;
	
	public float timeShowing = 1f;
	public float timeToFade = 0.5f;
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(WaitForFade());
	}
	
	IEnumerator WaitForFade()
	{
		yield return new WaitForSeconds(timeShowing);
		fadeOut = true;
	}
	
	// Update is called once per frame
	void Update() 
	{
		if(fadeOut)
		{
			currentTime += Time.deltaTime;
			if(GetComponent<tk2dSprite>())
				GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, currentTime/timeToFade));
			if(fadeChild)
			{
				foreach(tk2dSprite sprite in GetComponentsInChildren<tk2dSprite>())
					sprite.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, currentTime/timeToFade));
			}
			
			if(currentTime > timeToFade)
				Destroy(gameObject);							
		}		
	}
}
