/*
 * Adds scoreBonus once on start and shows it as "+N" text at the shelf's centre, moved 5 units
 * along negative z. Each frame it fades every listed block from full alpha to zero over timeToFade
 * seconds, holding them at zPos, then destroys them and itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class UsellessIngredientsClearEffect : MonoBehaviour {
	public float timeToFade = 1;
	public float currentTimeToFade = 0;
	public List<BlockMatch3> blocksToFade;
	public float zPos;
	public GameObject ascendText;

	public int scoreBonus = 100;

	// Use this for initialization
	void Start () {
		OrdersMatch3.instanceSon.UpdateScore (scoreBonus);
		ascendText.GetComponent<TextMesh> ().text = "+" + scoreBonus;
		ascendText.transform.position = Match3Board.instanceSon.shelf.GetComponent<Renderer> ().bounds.center;
		ascendText.transform.Translate(0,0, -5);
	}
	
	// Update is called once per frame
	void Update () {
		if (currentTimeToFade < timeToFade) {
			currentTimeToFade += Time.deltaTime;

			// With timeToFade 1, alpha is 0.75 after 0.25 s.
			float alphaValue = Mathf.Lerp (1f, 0f, currentTimeToFade/timeToFade);
			foreach(BlockMatch3 block in blocksToFade) {
				block.GetComponent<tk2dSprite>().color = new Color (1,1,1,alphaValue);
				block.transform.position =  new Vector3 (block.transform.position.x,block.transform.position.y, zPos);
			}
		} else {
			for (int i = 0; i < blocksToFade.Count; i++) {
				Destroy (blocksToFade [i].gameObject);
			}
			Destroy (gameObject);
		}
			
	}
}
