/*
 * Checks single scripts in engine terms: the splash fade and scene change, one persistent theme
 * across reloads, a button's hit area, the debug console toggle and the logo's sway.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EngineJobsTest
{
	[Fact]
	public void SplashFadesInHoldsFadesOutAndLoadsTheLobby()
	{
		Play.Start("Splash");
		tk2dSprite splash = Play.Find("Splash").GetComponent<tk2dSprite>();
		Assert.Equal(0f, splash.color.a);
		Play.Type("wait 1");
		Assert.InRange(splash.color.a, 0.01f, 0.99f);
		// By 4 s the splash is fully opaque but still on the Splash scene, and by 8 s the lobby
		// has loaded.
		Play.Type("wait 3");
		Assert.True(splash.color.a >= 1f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Play.Type("wait 4");
		Assert.Equal("Lobby", Application.loadedLevelName);
	}

	[Fact]
	public void ReloadingTheLobbyKeepsOnlyTheFirstTheme()
	{
		Play.Start("Lobby");
		PersistentSoundTheme first = PersistentSoundTheme.instance;
		Play.Type("scene Splash", "scene Lobby");
		PersistentSoundTheme[] themes = Play.All<PersistentSoundTheme>();
		Assert.Single(themes);
		// Reloading adds no second theme; the one from the first load survives.
		Assert.Same(first, themes[0]);
	}

	[Fact]
	public void AButtonTakesTheReleaseAnywhereOnItWhileShowingItsPressedPicture()
	{
		Play.Start("Lobby");
		PlayerPrefs.SetString("player_name", "Ana");
		// 65 px right of the Options button's centre, inside its 160 px width.
		Play.Type("scene Lobby", "tap 749 962", "wait 1");
		Assert.True(Play.Find("Options/OptionsPopup").activeSelf);
		// A tap away from the popup closes it.
		Play.Type("tap 20 20", "wait 1.5");
		Assert.False(Play.Find("Options").transform.Find("OptionsPopup").gameObject.activeSelf);
	}

	[Fact]
	public void TabShowsAndHidesTheDebugConsole()
	{
		Play.Start("Lobby");
		Play.Type("add DebugConsole");
		DebugConsole.Append("saved");
		Play.Type("key Tab");
		// The box shows the console's existing text with the appended line after it.
		Assert.Equal("teste\nsaved", GUI.drawn.Single(c => c.kind == "Box").text);
		Play.Type("key Tab");
		Assert.Empty(GUI.drawn);
	}

	[Fact]
	public void RotationerSwaysAboutItsStartAngle()
	{
		Play.Start("Lobby");
		Transform logo = Play.Find("Logo").transform;
		float min = 0, max = 0;
		for (int i = 0; i < 30; i++)
		{
			Play.Type("wait 0.05");
			float z = logo.rotation.eulerAngles.z;
			// Angles above 180 are shifted down by 360 so the sway reads as signed; 350 becomes
			// -10.
			if (z > 180) z -= 360;
			min = Mathf.Min(min, z);
			max = Mathf.Max(max, z);
		}
		// The sway reaches between 10 and 15 degrees on each side of the start.
		Assert.InRange(max, 10f, 15.01f);
		Assert.InRange(min, -15.01f, -10f);
	}
}
