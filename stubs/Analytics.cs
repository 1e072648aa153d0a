// Stand-in for the analytics service: there is none; each screen the game reports is logged.
using UnityEngine;

public static class Analytics
{
	public static void changeScreen(string screenName) { Debug.Log("Analytics screen: " + screenName); }
}
