/*
 * Keeps a single game-wide cheat flag and provides value wrappers that check themselves against
 * it. The static constructor creates a persistent TimerCheck object and picks a random multiplier.
 * TimerCheck flags TIMEHACK when the system clock drifts away from accumulated frame time. AHInt
 * and AHFloat store each value together with a string of the value times the multiplier, and flag
 * CHEATENGINE when a read finds that the two no longer match.
 */
using UnityEngine;

namespace Telvovo.AntiHack {
		public static class AntiHackManager
		{
				public static float multiplier;

				static AntiHackManager ()
				{
		
						// The timer object is made only when the game is actually running, meaning
						// in a build or in play mode inside the editor.
						if (!Application.isEditor || Application.isPlaying) {
								var gameObject = new GameObject ();
								gameObject.name = "[Anti Hack Time Check]";
								gameObject.transform.SetParent (null);
								gameObject.AddComponent<TimerCheck> ();
								GameObject.DontDestroyOnLoad (gameObject);
						}
						multiplier = Random.Range (0f, 1f);


				}

				[System.Serializable]
				public enum Flags
				{
						NONE,
						TIMEHACK,
						CHEATENGINE
				}

				static Flags _flag;


				public static string flag {
						get {
								// Gives the flag name in lowercase, such as "timehack" or "none".
								return _flag.ToString().ToLower ();
						}
				}
				public static bool isHacker{
						get{
								return _flag != Flags.NONE;
						}
				}

				public static void SetFlag (Flags flagToSet)
				{
						// Each call replaces the previous flag, so a later flag overwrites an
						// earlier one.
						_flag = flagToSet;
				}



				[System.Serializable]
				public class TimerCheck : MonoBehaviour
				{
						public float maxDiference=10f;
						public System.DateTime internalTime;

						public void Update ()
						{
								
								// Compares the real clock with a clock that advances only by
								// unscaled frame time. If the system time jumps ahead by more than
								// maxDiference seconds (10 by default), the gap exceeds the limit
								// and TIMEHACK is set.
								if (Mathf.Abs ((float)System.DateTime.Now.Subtract (internalTime).TotalSeconds) > maxDiference) {
										SetFlag (Flags.TIMEHACK);
								}

								internalTime = internalTime.AddSeconds (Time.unscaledDeltaTime);
								
						}	

						public void Start ()
						{
								// Starts the internal clock at the current system time, so drift
								// is measured from the first frame.
								internalTime = System.DateTime.Now;
						}
				}
		}

		[System.Serializable]
		public class AHInt
		{
				public int current;
				string converted;

				public AHInt (int valueToSet)
				{
						value = valueToSet;
				}

				public int value {
						get {
								if (converted != null) {
										// A change made to current without going through the
										// setter leaves converted stale. For example, with a
										// multiplier of 0.5 and a stored value of 12, converted is
										// "6", and a current of 99 produces "49.5", which no
										// longer matches.
										if (((float)current * AntiHackManager.multiplier).ToString () != converted) {
												AntiHackManager.SetFlag (AntiHackManager.Flags.CHEATENGINE);
										}
								}
								return current;
						}		
						set {
								current = value;
								// Every assignment refreshes the shadow string, so changes made
								// through value are never flagged.
								converted = ((float)value * AntiHackManager.multiplier).ToString ();
						}
				}

				public static implicit operator int (AHInt myAhInt)
				{
						return myAhInt.value;
				}

				public static implicit operator AHInt (int myInt)
				{
						return new AHInt (myInt);
				}

				public static AHInt operator + (AHInt left, int right)
				{
						// The arithmetic operators read value, which runs the check, and return a
						// new wrapper rather than changing the left operand.
						return new AHInt (left.value + right);
				}

				public static AHInt operator - (AHInt left, int right)
				{
						return new AHInt (left.value - right);
				}
		
		}

		[System.Serializable]
		public class AHFloat
		{
				public float current;
				string converted;
		
				public AHFloat (float valueToSet)
				{
						value = valueToSet;
				}
		
				public float value {
						get {
								if (converted != null) {
										// Works like AHInt: the scaled float's string is compared
										// with the one saved by the setter.
										if ((current * AntiHackManager.multiplier).ToString () != converted) {
												AntiHackManager.SetFlag (AntiHackManager.Flags.CHEATENGINE);
										}
								}
								return current;
						}		
						set {
								current = value;
								converted = (current * AntiHackManager.multiplier).ToString ();
						}
				}
		
				public static implicit operator float (AHFloat myAhFloat)
				{
						return myAhFloat.value;
				}

				public static implicit operator AHFloat (float myFloat)
				{
						return new AHFloat (myFloat);
				}
		}
}
