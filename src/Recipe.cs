/*
 * One dish step: its ingredient sprite names and whether it has been collected.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Recipe
{
    public bool matched;
    public string name = string.Empty;
    public List<string> ingredients = new List<string>();

}
