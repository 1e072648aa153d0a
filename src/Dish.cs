/*
 * Serializable data for one stage's dish: the recipe steps to collect, board size and ingredient
 * variety, the cooking timers and the scene's look.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using JsonFx.Json;

/// <summary>
/// Instances are edited in the Inspector and handed to Orders, which copies the timers into each
/// cooking bar.
/// </summary>
[Serializable]
public class Dish {

    public enum BGSize {
        SIZE_1, 
        SIZE_2
    }

    public bool match3;
    public bool hasBlazingIngredient;
    public BlazingData[] blazingIngredient;

    [Serializable]
    public class BlazingData {
        /// <summary>
        /// The Inspector clamps both coordinates to 0–5.
        /// </summary>
        [Range(0,5)]
        public int line = 1;
        [Range(0, 5)]
        public int column = 1;
    }

    [Multiline]
    public string name = "RecipeName";
    public string spriteName = string.Empty;
    public List<Recipe> recipes = new List<Recipe>();
    public float totalTime = 50f;
    public int stage = 1;
	public int book = 1;

    public int stageRows = 5;
    public int stageCols = 6;
    public int differentIngredientsInBoard = 6;
    public int unmatchableBLocks;

    public Characters stageCharacter;
    public CookingTypes cookingType;
    public BGSize bgSize;

    /// <summary>
    /// The defaults rise in order (5, 10, 15, 20), and each is copied unchanged onto a CookingItem
    /// when the dish reaches the cooking queue.
    /// </summary>
    public int rawTime = 5;
    public int cookedTime = 10;
    public int burnedTime = 15;
    public int autoremoveTime = 20;

    public bool hasShelf = true;
}
