/*
 * Checks the Trophies scene against trophy flags in PlayerPrefs. A trophy that has both its
 * achieved flag and its animation-played flag shows at once. Trophies that are only achieved are
 * revealed one after another, each with its sound, and then have their played flag stored.
 * Clicking a trophy opens a balloon with its requirement, and a Debugger component added at run
 * time unlocks every stage at three stars so the master trophy shows.
 */
using UnityEngine;
using Xunit;

public class TrophiesTest
{
	static GameObject Trophy(string name) { return Play.Find("Achievements/" + name); }

	[Fact]
	public void EarlierTrophiesShowAtOnceNewOnesAreRevealedInTurnAndExplainThemselves()
	{
		Play.Start("Lobby");
		// FirstDish has both flags, so it shows at once, opaque and clickable. Book3 and Stars30
		// have only the achieved flag, so they start hidden.
		PlayerPrefs.SetInt("TrophyAchievedTrophyFirstDish", 1);
		PlayerPrefs.SetInt("TrophyAnimationPlayedTrophyFirstDish", 1);
		PlayerPrefs.SetInt("TrophyAchievedTrophyBook3", 1);
		PlayerPrefs.SetInt("TrophyAchievedTrophyStars30", 1);
		Play.Type("scene Trophies", "wait 0.1");
		Assert.Equal(1f, Trophy("TrophyFirstDish").GetComponent<tk2dSprite>().color.a);
		Assert.True(Trophy("TrophyFirstDish").GetComponent<tk2dButton>().enabled);
		Assert.False(Trophy("TrophyBook3").GetComponent<Renderer>().enabled);
		// At 1 s Book3 is being revealed with its sound while Stars30 is still hidden. At 1.5 s
		// Stars30 is shown and its played flag is stored.
		Play.Type("wait 1");
		Assert.True(Trophy("TrophyBook3").GetComponent<AudioSource>().isPlaying);
		Assert.False(Trophy("TrophyStars30").GetComponent<Renderer>().enabled);
		Play.Type("wait 0.5");
		Assert.True(Trophy("TrophyStars30").GetComponent<Renderer>().enabled);
		Assert.True(PlayerPrefs.HasKey("TrophyAnimationPlayedTrophyStars30"));
		// Book2 has no flags, so its button is disabled.
		Assert.False(Trophy("TrophyBook2").GetComponent<tk2dButton>().enabled);

		Play.Type("click TrophyBook3");
		GameObject balloon = Play.Find("TrophyBalloon(Clone)");
		Assert.Equal("Fase 19 desbloqueada", balloon.transform.Find("Content/TrophyRequirements").GetComponent<TextMesh>().text);
		Vector3 at = Trophy("TrophyBook3").transform.position;
		// The balloon sits 4 right of and 5 above the trophy, at z -50.
		Assert.Equal(new Vector3(at.x + 4, at.y + 5, -50), balloon.transform.position);
		Play.Type("click TrophyStars30");
		Assert.Equal("30 x", Play.Find("TrophyBalloon(Clone)/Content/TrophyRequirements").GetComponent<TextMesh>().text);
		Play.Type("click CloseBalloon");
		// Once the balloon is closed, finding it is expected to throw.
		Assert.Throws<System.ArgumentException>(() => Play.Find("TrophyBalloon(Clone)"));

		// The last stage counts: every stage at three stars shows the master trophy.
		Assert.False(Trophy("TrophyMaster").GetComponent<Renderer>().enabled);
		// The trophy scene is reloaded so it reads the unlocked stages and their stars.
		Play.Type("add Debugger stageToUnlock=39 starsToInsert=3", "scene Trophies", "wait 0.1");
		Assert.True(Trophy("TrophyMaster").GetComponent<Renderer>().enabled);
	}
}
