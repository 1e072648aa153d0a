/*
 * Food cooking states in order Raw, Cooked, Burnt; unset fields start Raw.
 */
using UnityEngine;
public enum CookingFoodState {
	Raw,
	Cooked,
	Burnt
};
