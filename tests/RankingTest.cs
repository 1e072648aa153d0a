/*
 * Sends scores under successive player names through DatabaseManager.PersistScore, then opens the
 * Ranking scene by clicks and checks the RankingEntry rows it builds: their order, point and star
 * totals, crowns, and the marked entry of this device's player. Each test begins with Play.Start,
 * so it works in a fresh data folder. Other tests point the server at an unreachable address to
 * check that the loading indicator times out, and check the list's drag bounds and its tooltips.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RankingTest
{
	/// <summary>A player named on this device, who sends a stage's score as the end of a stage does.</summary>
	static void Scores(string name, int stage, int score, int stars)
	{
		// The name is replaced only when it changes, so Ana's two calls stay one player and her
		// stages add up: 500 + 700 = 1200 points and 1 + 2 = 3 stars.
		if (NamePopup.playerpref != name)
		{
			// A new name is a new player: the code is the time of naming, to the millisecond.
			System.Threading.Thread.Sleep(2);
			NamePopup.playerpref = name;
		}
		// PersistScore takes only score and stars, so the stage is set here first.
		LevelManager.StageNumber = stage;
		DatabaseManager.instance.PersistScore(score.ToString(), stars.ToString());
		// Lets the sent score be handled before the next player is named.
		Play.Type("wait 0.1");
	}

	[Fact]
	public void TheRankingListsEachPlayerBestFirstWithCrownsAndTheOwnEntryMarked()
	{
		Play.Start("Lobby");
		Scores("Ana", 19, 500, 1);
		Scores("Ana", 20, 700, 2);
		Scores("Bia", 19, 900, 3);
		Scores("Caio", 19, 100, 1);
		Scores("Duda", 19, 300, 1);
		Play.Type("scene Ranking", "wait 0.1", "click RankingAll", "wait 0.2");
		RankingEntry[] rows = Play.All<RankingEntry>();
		// Duda was named last, so Duda is this device's player: the third row is marked entry_me
		// with a yellow name, and Caio's row is entry_other.
		Assert.Equal(new[] { "Ana", "Bia", "Duda", "Caio" }, rows.Select(r => r.name.text));
		Assert.Equal(new[] { "1200", "900", "300", "100" }, rows.Select(r => r.points.text));
		Assert.Equal(new[] { "3", "3", "1", "1" }, rows.Select(r => r.hats.text));
		Assert.Equal(new[] { "crown_gold", "crown_silver", "crown_bronze", "crown_top" }, rows.Select(r => r.crown.sprite.name));
		Assert.Equal(new[] { "entry_top", "entry_top", "entry_me", "entry_other" }, rows.Select(r => r.background.sprite.name));
		Assert.Equal(Color.yellow, rows[2].name.color);
		Assert.False(Play.Find("Ranking").GetComponent<RankingManager>().loading.activeSelf);

		// Stage 19 alone counts only that stage, so Bia's 900 is ahead of Ana's 500.
		Play.Type("click ListBack", "click RankingStage19", "wait 0.2");
		Assert.Equal(new[] { "Bia", "Ana", "Duda", "Caio" }, Play.All<RankingEntry>().Select(r => r.name.text));
		Play.Type("click ListBack", "click MenuBack");
		Assert.Equal("Lobby", Application.loadedLevelName);
	}

	[Fact]
	public void AFailedRequestHidesTheLoadingAfterThreeSeconds()
	{
		// Nothing listens on port 1, so the request fails. The loading indicator is still up after
		// 1 s and gone by 3.5 s, and no rows are built.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1/");
		try
		{
			Play.Start("Ranking");
			Play.Type("click RankingAll", "wait 1");
			GameObject loading = Play.Find("Ranking").GetComponent<RankingManager>().loading;
			Assert.True(loading.activeSelf);
			Play.Type("wait 2.5");
			Assert.False(loading.activeSelf);
			Assert.Empty(Play.All<RankingEntry>());
		}
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_URL", null); }
	}

	[Fact]
	public void DraggingScrollsTheListWithinItsBoundsAndOneTooltipShowsAtATime()
	{
		Play.Start("Lobby");
		// Twelve players, with scores 100 to 111, make the list long enough to scroll.
		for (int i = 0; i < 12; i++) Scores("Player" + i, 19, 100 + i, 1);
		Play.Type("scene Ranking", "wait 0.1", "click RankingAll", "wait 0.2");
		Transform entries = Play.Find("Entries").transform;
		float top = entries.position.y;
		Play.Type("drag Ranking 100");
		Assert.Equal(top + 100, entries.position.y, 1);
		Play.Type("drag Ranking 3000");
		// A 3000 drag is clamped: the limit grows with the eleven rows after the first, 80 units
		// each.
		Assert.Equal(11 * 80 - (top + 2), entries.position.y, 1);
		Play.Type("drag Ranking -5000");
		Assert.Equal(top, entries.position.y, 1);

		RankingEntry[] rows = Play.All<RankingEntry>();
		Play.Type("click " + "Entries/RankingEntry(Clone)/HatsIcon", "wait 0.6");
		Assert.True(rows[0].hatsTooltip.activeSelf);
		Assert.Equal(Vector3.one, rows[0].hatsTooltip.transform.localScale);
		// Showing one tooltip hides the other.
		rows[0].ShowStarsTooltip();
		Assert.False(rows[0].hatsTooltip.activeSelf);
		Assert.True(rows[0].starsTooltip.activeSelf);
		Play.Type("wait 3.1");
		Assert.False(rows[0].starsTooltip.activeSelf);

		// Going back after a scroll opens the next ranking at the top again.
		Play.Type("drag Ranking 3000", "click ListBack", "click RankingAll", "wait 0.2");
		Assert.Equal(top, entries.position.y, 1);
		// At the top, a drag of -100 cannot move the list above its start.
		Play.Type("drag Ranking -100");
		Assert.Equal(top, entries.position.y, 1);
	}
}
