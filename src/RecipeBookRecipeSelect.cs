/*
 * Loads the numbered RecipeSelect scene for a chosen index. It stores the first two
 * underscore-separated parts of that list entry as the InitialRange and FinalRange prefs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class RecipeBookRecipeSelect : MonoBehaviour
{
    public List<string> bookStageRangeSelect;

    void Awake()
    {
        Resources.UnloadUnusedAssets();
    }

    public void RecipeSelect(int index)
    {
        Application.LoadLevel("RecipeSelect" + index);
        string[] split = bookStageRangeSelect[index].Split('_');
        PlayerPrefs.SetString("InitialRange", split[0]);
        PlayerPrefs.SetString("FinalRange", split[1]);
    }


}
