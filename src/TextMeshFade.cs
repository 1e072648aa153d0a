/*
 * When translate is set, floats a TextMesh upward at speed units per second. After timeShowing
 * seconds it fades the alpha to zero over timeToFade and then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class TextMeshFade : MonoBehaviour 
{
	public bool fadeOut = false;
	
	private float currentTime = 0;
	public float timeShowing = 1f;
	public float timeToFade = 0.5f;
	
	public float speed = 10;
	
	public bool translate = true;
	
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
		if(translate) {
			transform.Translate(0f, Time.deltaTime * speed, 0);
		}
		
		if(fadeOut)
		{
			currentTime += Time.deltaTime;
			// Keeps the current RGB. For example, 0.25 s into a 0.5 s fade the alpha is 0.5.
			GetComponent<TextMesh>().color = new Color(GetComponent<TextMesh>().color.r, GetComponent<TextMesh>().color.g, GetComponent<TextMesh>().color.b, Mathf.Lerp(1f, 0f, currentTime/timeToFade));			
			if(currentTime > timeToFade)
				Destroy(gameObject);				
		}	
	}
}
