/*
 * Checks the start flow and the Lobby options. The Ads scene moves on to Splash sooner or later
 * depending on PING_LOCAL_HOSTS. The tests also cover the options popup and its dimmed background,
 * the sound setting kept across runs, naming on first launch with the score server, and erasing
 * data. Environment variables set by a test are cleared in a finally block, so later tests start
 * from the default.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartFlowTest
{
	[Fact]
	public void WithoutInternetTheAdSceneMovesOnAtHalfItsWait()
	{
		// With no ping host set, Ads is still loaded at 3.5 s and Splash is loaded by 4.5 s.
		Environment.SetEnvironmentVariable("PING_LOCAL_HOSTS", null);
		Play.Start("Ads");
		Play.Type("wait 3.5");
		Assert.Equal("Ads", Application.loadedLevelName);
		Play.Type("wait 1");
		Assert.Equal("Splash", Application.loadedLevelName);
	}

	[Fact]
	public void WhenThePingReachesThisMachineTheAdShowsAndClosesBeforeTheSplash()
	{
		// With a ping host set, Splash is already loaded after 0.5 s.
		Environment.SetEnvironmentVariable("PING_LOCAL_HOSTS", "google.com");
		try
		{
			Play.Start("Ads");
			Play.Type("wait 0.5");
			Assert.Equal("Splash", Application.loadedLevelName);
		}
		finally { Environment.SetEnvironmentVariable("PING_LOCAL_HOSTS", null); }
	}

	/// <summary>
	/// Stores the name directly, without going through the name popup.
	/// </summary>
	static void Named(string name)
	{
		PlayerPrefs.SetString("player_name", name);
	}

	[Fact]
	public void OptionsOpenOverADimmedBackgroundAndCloseHidingIt()
	{
		Play.Start("Lobby");
		Named("Ana");
		// Lobby is loaded again after the name is stored, so it starts with a named player.
		Play.Type("scene Lobby", "click OptionsButton", "wait 1");
		// The dimmed background's alpha must be 0.6, to three decimals.
		Assert.Equal(0.6f, Play.Find("Options/Background").GetComponent<SpriteRenderer>().color.a, 3);
		Assert.Equal("Jogador: Ana", Play.Find("Options/OptionsPopup/PlayerName").GetComponent<TextMesh>().text);
		Play.Type("click CloseButton", "wait 1.5");
		Assert.False(Play.Find("Options").transform.Find("OptionsPopup").gameObject.activeSelf);
		Assert.False(Play.Find("Options").transform.Find("Background").gameObject.activeSelf);
	}

	[Fact]
	public void SoundTurnedOffStaysOffInTheNextRun()
	{
		Play.Start("Lobby");
		Named("Ana");
		Play.Type("scene Lobby", "click OptionsButton", "wait 1", "click SoundButton");
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("sound_off_up", Play.Find("Options/OptionsPopup/SoundButton").GetComponent<SpriteRenderer>().sprite.name);

		// Restarts without Play.Start, so the data folder and its preferences stay the same, as in
		// a later run of the game.
		Host.Program.Start("Lobby");
		Play.Type("click OptionsButton", "wait 1");
		Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled"));
		Assert.Equal("sound_off_up", Play.Find("Options/OptionsPopup/SoundButton").GetComponent<SpriteRenderer>().sprite.name);
		Play.Type("click SoundButton");
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void FirstLaunchAsksForANameStoresItSendsItAndShowsTheTooltip()
	{
		string folder = Play.Start("Lobby");
		// Pressing Enter before typing a name leaves the name popup open at full scale.
		Play.Type("wait 0.5", "key Enter", "wait 0.5");
		Assert.Equal(Vector3.one, Play.Find("Options/NamePopup").transform.localScale);
		Play.Type("type Ana", "key Enter", "wait 1");
		Assert.Equal("Ana", PlayerPrefs.GetString("player_name"));
		// The name is sent to the server store in this test's fresh folder, quoted as a JSON
		// string.
		Assert.Contains("\"Ana\"", File.ReadAllText(Path.Combine(folder, "score-server.json")));
		GameObject tooltip = Play.Find("Options/Tooltip");
		Assert.Equal(Vector3.one, tooltip.transform.localScale);
		Play.Type("wait 3");
		Assert.False(tooltip.activeSelf);
	}

	[Fact]
	public void EraseAsksFirstKeepsDisabledSoundAndAsksForANewName()
	{
		Play.Start("Lobby");
		Named("Ana");
		// Sound is turned off before erasing, so the test can check that the erase keeps it off.
		Play.Type("scene Lobby", "click OptionsButton", "wait 1", "click SoundButton", "click EraseButton", "wait 0.5");
		Assert.Equal(Vector3.one, Play.Find("Options/ConfirmErase").transform.localScale);
		// The name stays until the erase is confirmed.
		Assert.Equal("Ana", PlayerPrefs.GetString("player_name"));
		Play.Type("click YesButton", "wait 0.5");
		Assert.False(PlayerPrefs.HasKey("player_name"));
		// The default of 1 makes a missing key fail this check.
		Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled", 1));
		Assert.Equal(Vector3.one, Play.Find("Options/NamePopup").transform.localScale);
	}
}
