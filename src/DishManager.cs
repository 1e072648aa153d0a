/*
 * Holds the dish list and the per-book layout settings. GetStageDish returns the first dish whose
 * stage matches, and GetCurrentBookSettings picks settings for the current book.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DishManager : MonoBehaviour {
	public tk2dSprite dishCollection;
	public tk2dSprite ingredientCollection;
	
	public List<Dish> allDishes;
	
	[Serializable]
	public class BookSettingData {
		public int bookIndex;
		public int ingameUI_ingredientesMaxColumn;
		public Vector2 ingameUI_ingredientesDistanceOffset = Vector3.zero;
	}
	
	public BookSettingData[] bookSettings;
	
	public Dish GetStageDish(int stageIndex) {
		foreach (Dish d in allDishes) {
			if (d.stage == stageIndex) {
				return d;
			}
		}
		
		// When no dish matches, it logs an error, pauses the editor and returns null, so callers
		// get null back.
		Debug.LogError ("There is no Dish Assigned to stage "+stageIndex+". Game Paused.");
		Debug.Break ();
		return null;
	}
	
	public BookSettingData GetCurrentBookSettings() {
		// The book index is 1-based, so book 1 reads element 0.
		return bookSettings [BookObject.CurrentBook.index -1];
	}
}
