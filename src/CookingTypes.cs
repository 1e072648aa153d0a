/*
 * Kinds of cooking station, Oven or Fridge; Oven is zero, the default.
 */
using UnityEngine;
public enum CookingTypes {
	Oven,
	Fridge
};
