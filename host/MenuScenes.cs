// The host's Ranking and Trophies scenes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>A SpriteButton sending message with one text parameter.</summary>
		static GameObject ParamButton(string name, Transform parent, float x, float y, GameObject target, string message, string parameter)
		{
			// Button names the art after the lowercased object name, so "RankingStage7" shows
			// sprite "rankingstage7". Clickable creates an empty sendParams list, so the parameter
			// is added only after Button has run.
			GameObject go = Button(name, parent, x, y, name.ToLower(), target, message);
			go.GetComponent<SpriteButton>().onClick.sendParams.Add(new SpriteButton.ButtonEvent.ButtonEventParam { value = parameter });
			return go;
		}

		/// <summary>
		/// Builds two pages and a row template. The menu page has an "all" button and one button
		/// per stage; the list page holds the rows. The template is handed to RankingManager
		/// through its configuration.
		/// </summary>
		static bool Ranking()
		{
			Camera();
			GameObject go = Obj("Ranking", null, 0, 0, 20);
			// The collider covers 768 by 1024 units, the size used for the full-screen splash and
			// the popup background.
			go.AddComponent<BoxCollider>().size = new Vector2(768, 1024);
			RankingManager ranking = go.AddComponent<RankingManager>();
			// The loading art sits at z -30, nearer the camera (z -100) than the pages at z -5. It
			// starts hidden.
			ranking.loading = Obj("Loading", null, 0, 0, -30);
			Art(ranking.loading, "loading", 200, 200);
			ranking.loading.SetActive(false);

			GameObject menu = Obj("Menu", null, 0, 0, -5);
			ParamButton("RankingAll", menu.transform, 0, 400, go, "LoadRanking", "all");
			// Lays the stages out in 7 columns 100 apart from x -300, and rows 90 apart from y 300
			// downwards. Stage 9 gives column 1 and row 1, at (-200, 210). Stage 39 gives column 3
			// and row 5, at (0, -150).
			for (int stage = 1; stage <= 39; stage++)
				ParamButton("RankingStage" + stage, menu.transform, -300 + 100 * ((stage - 1) % 7), 300 - 90 * ((stage - 1) / 7), go, "LoadRanking", stage.ToString());
			Button("MenuBack", menu.transform, -300, 470, "back", go, "GoBack");
			GameObject list = Obj("List", null, 0, 0, -5);
			// Each page has its own back button at the same spot, so one can be found while the
			// other page is inactive. Both send GoBack to the Ranking object.
			Button("ListBack", list.transform, -300, 470, "back", go, "GoBack");
			ranking.rankingPages = new RankingManager.RankingPages { menu = menu, ranking = list };

			GameObject entry = Asset("RankingEntry");
			RankingEntry row = entry.AddComponent<RankingEntry>();
			// The background goes behind the row's other parts, at z 1 against their -1.
			row.background = Art(Obj("Background", entry.transform, 0, 0, 1), "entry_other", 700, 70);
			row.crown = Art(Obj("Crown", entry.transform, -300, 0, -1), "crown_normal", 50, 50);
			row.position = Obj("Position", entry.transform, -240, 0, -1).AddComponent<TextMesh>();
			row.name = Obj("Name", entry.transform, -100, 0, -1).AddComponent<TextMesh>();
			row.points = Obj("Points", entry.transform, 150, 0, -1).AddComponent<TextMesh>();
			row.hats = Obj("Hats", entry.transform, 260, 0, -1).AddComponent<TextMesh>();
			row.colors = new RankingEntry.Colors { me = Color.yellow, other = Color.white };
			row.crowns = new RankingEntry.Crowns { gold = new Sprite("crown_gold"), silver = new Sprite("crown_silver"), bronze = new Sprite("crown_bronze"), top = new Sprite("crown_top"), normal = new Sprite("crown_normal") };
			row.backgrounds = new RankingEntry.Backgrounds { top = new Sprite("entry_top"), other = new Sprite("entry_other"), me = new Sprite("entry_me") };
			row.tooltipTime = 2f;
			row.hatsTooltip = Obj("HatsTooltip", entry.transform, 260, 60, -5);
			Art(row.hatsTooltip, "tooltip_hats", 200, 60);
			// Both tooltips start hidden. The icon buttons below send ShowHatsTooltip and
			// ShowStarsTooltip to the entry's own scripts.
			row.hatsTooltip.SetActive(false);
			row.starsTooltip = Obj("StarsTooltip", entry.transform, 150, 60, -5);
			Art(row.starsTooltip, "tooltip_stars", 200, 60);
			row.starsTooltip.SetActive(false);
			Button("HatsIcon", entry.transform, 320, 0, "hat", entry, "ShowHatsTooltip");
			Button("StarsIcon", entry.transform, 200, 0, "star", entry, "ShowStarsTooltip");
			// A spacing of 80 against the row height of 70 leaves a gap of 10 between rows.
			ranking.configuration = new RankingManager.Configuration { rankingEntry = row, spacing = 80, maxEntries = 50, entries = Obj("Entries", list.transform, 0, 380, -1).transform };
			// The list page is hidden, so the menu page is what shows first.
			list.SetActive(false);
			return true;
		}

		static bool Trophies()
		{
			Camera();
			LevelManager();
			GameObject go = Obj("Achievements");
			AchievmentEnabler enabler = go.AddComponent<AchievmentEnabler>();
			enabler.trophies = TrophyList(go.transform);
			// The same statement builds the balloon object and assigns it as the popup template.
			GameObject balloon = enabler.achievmentPopUpPrefab = Asset("TrophyBalloon");
			Sprite(Obj("Baloon", balloon.transform), Collection("balloon", 260, 160, "balloon"), "balloon");
			GameObject content = Obj("Content", balloon.transform, 0, 0, -1);
			Obj("TrophyRequirements", content.transform).AddComponent<TextMesh>();
			// With a null target, TkButton sends DestroyCurrentPopUp to the CloseBalloon object's
			// own scripts, not to the balloon.
			TkButton("CloseBalloon", balloon.transform, 110, 60, Collection("buttons", 160, 70, "Close"), "Close", null, "DestroyCurrentPopUp");
			go.AddComponent<AchievmentsAnimation>().achievmentEnabler = enabler;
			return true;
		}
	}
}
