/*
 * Runs the ranking screen. It switches between a menu page and a ranking page and fetches a
 * ranking from the server with an encrypted request. It builds one entry object per returned score
 * and lets the player drag the list vertically between minY and maxY. GetRanking runs as a
 * coroutine: it shows the loading object, decrypts and deserializes the reply, and hands the array
 * to ShowRanking. ShowRanking creates the entries, styles them, and works out maxY. GoBack
 * destroys the entries and resets the scroll position, so a later ranking starts from the top.
 */
using System;
using UnityEngine;
using System.Collections;
using JsonFx.Json;

public class RankingManager : MonoBehaviour
{

	[Serializable]
	public class RankingData{

		public string name;
		public int hats;
		public float points;
	}
	public GameObject loading;
	[Serializable]
	public class RankingPages
	{
		public GameObject ranking;
		public GameObject menu;
	}
	public enum AvaliablePages
	{
		MENU,RANKING
	}
	public RankingPages rankingPages;
	const string code_playerprefs_name = "code_playerprefs_name";
	/// <summary>
	/// Returns an empty string when no code has been stored, which the highlight check in
	/// ShowRanking treats the same as a missing server code.
	/// </summary>
	public static string code {
		get {
			return PlayerPrefs.GetString (code_playerprefs_name);
		}
		set {
			PlayerPrefs.SetString (code_playerprefs_name, value);
		}
	}
	private string serverUrl {
		get {
			return "https://scores.example/index.php/score/ranking";
		}
	}
	[Serializable]
	public class Configuration
	{
		public RankingEntry rankingEntry;
		public float spacing;
		public int maxEntries;
		public Transform entries;
	}
	[HideInInspector]
	public AvaliablePages currentPage;
	public Configuration configuration;
	
	public Vector3 initialMousePosition;
	public Vector3 initialEntriesPosition;
	public float minY;
	public float maxY;
	public void OnMouseDown () {
		if (currentPage != AvaliablePages.RANKING) {
			return;
		}
		// Dragging reacts only on the ranking page; this records the world-space press point that
		// OnMouseDrag measures from.
		initialMousePosition = Camera.main.ScreenToWorldPoint (Input.mousePosition); 
	}
	public void OnMouseUp () {
		if (currentPage != AvaliablePages.RANKING) {
			return;
		}
		// Saves where the list ended up, so the next drag continues from there rather than jumping
		// back.
		initialEntriesPosition = configuration.entries.transform.position;
	}
	public void OnMouseDrag () {
		if (currentPage != AvaliablePages.RANKING) {
			return;
		}
		var dif = initialMousePosition - Camera.main.ScreenToWorldPoint (Input.mousePosition);
		// The list moves by the same vertical distance as the pointer. Dragging up by 3 world
		// units from y = 0 gives y = 3, which is then clamped to the range from minY to maxY.
		var finalPosition = new Vector3(initialEntriesPosition.x, initialEntriesPosition.y  + dif.y * -1f, initialEntriesPosition.z);
		if (finalPosition.y > maxY) {
			finalPosition.y = maxY;
		}
		if (finalPosition.y < minY) {
			finalPosition.y = minY;
		}

		configuration.entries.transform.position = finalPosition;
		if (RankingEntry.allEntries.Count > 0) {
			// Any vertical drag cancels pending entry actions through the first entry.
			RankingEntry.allEntries[0].CancelAll ();
		}
	}
	void Start () {
		initialEntriesPosition = configuration.entries.transform.position;
		// minY is the list's starting height, so the list can never be dragged below where it
		// began.
		minY = configuration.entries.transform.position.y;
	}

	public void LoadRanking (string page) {
		StartGetRanking (page);
	}
	public void GoBack () {
		if (currentPage == AvaliablePages.RANKING) {
			// Destroy takes effect at the end of the frame, so childCount and the indices stay
			// stable while this loop walks the children.
			for (int i = 0; i < configuration.entries.transform.childCount; i++) {
				Destroy (configuration.entries.transform.GetChild (i).gameObject);
			}
			// The next ranking opens where Start found the list.
			initialEntriesPosition.y = minY;
			configuration.entries.transform.position = initialEntriesPosition;
			ShowPageMenu ();
		} else {

			GoHome ();
		}
	}
	public void GoHome () {
		
		Application.LoadLevel ("Lobby");
	}

	public void ShowPageMenu () {
		currentPage = AvaliablePages.MENU;
		rankingPages.ranking.SetActive (false);
		rankingPages.menu.SetActive (true);
	}
	public void ShowPageRanking () {
		currentPage = AvaliablePages.RANKING;

		rankingPages.menu.SetActive (false);
		rankingPages.ranking.SetActive (true);

	}
	
	#region Requests
	public void ShowRanking (JsonData[] scoreArray)
	{
		ShowPageRanking ();
		for(int i = 0; i < scoreArray.Length; i++)
		{
			//Instantiate 
			GameObject obj = Instantiate(configuration.rankingEntry.gameObject);
			obj.transform.SetParent(configuration.entries);
			// Each entry sits one spacing below the previous one; with spacing 1.5, the fourth
			// entry (i = 3) is at local y = -4.5.
			obj.transform.localPosition = new Vector3(0, i * configuration.spacing * -1f, 0);
			// This is overwritten on every pass, so only the last entry sets the final scroll
			// limit. For example, 10 entries with spacing 1.5 and a start y of 0 give 9 × 1.5 - 2
			// = 11.5.
			maxY = i * configuration.spacing - (initialEntriesPosition.y + 2);

			//Get entry component
			RankingEntry entry = obj.GetComponent<RankingEntry>();
			//Set the right info
			entry.position.text = (i + 1).ToString("0");
			if (scoreArray[i].name != null) {
				entry.name.text = scoreArray[i].name.Replace ("\n", string.Empty);
			}
			entry.points.text = scoreArray[i].score;
			entry.hats.text =   scoreArray[i].rate;

			#region Sprites change
			Debug.Log ("Database: "+ scoreArray[i].code);
			Debug.Log ("Local: "+ code);

			// A row counts as the player's own when its device id matches and its code equals the
			// local code, with null or empty on both sides also counting as equal.
			if (scoreArray[i].unique_id == SystemInfo.deviceUniqueIdentifier && ((string.IsNullOrEmpty (scoreArray[i].code) && string.IsNullOrEmpty (code)) || (scoreArray[i].code == code))) {
				entry.background.sprite = entry.backgrounds.me;
				entry.name.color = entry.colors.me;
				entry.points.color = entry.colors.me;
				entry.position.color = entry.colors.me;
				entry.hats.color = entry.colors.me;

				// The player's own row shows the locally stored name instead of the name sent by
				// the server.
				entry.name.text = NamePopup.playerpref;
			} else {
				if (i < 3) {
					entry.background.sprite = entry.backgrounds.top;
				} else {
					entry.background.sprite = entry.backgrounds.other;
				}
			}

			// Crowns depend only on position: gold, silver and bronze for the first three, "top"
			// for positions 4–10, and "normal" after that.
			if (i == 0) {
				entry.crown.sprite = entry.crowns.gold;
			} else if (i == 1) {
				entry.crown.sprite = entry.crowns.silver;
			} else if (i == 2) {
				entry.crown.sprite = entry.crowns.bronze;
			} else if (i < 10) {
				entry.crown.sprite = entry.crowns.top;
			} else {
				entry.crown.sprite = entry.crowns.normal;
			}
			#endregion
			
			
		}
		// Hides the loading object that GetRanking turned on, once every entry has been built.
		loading.SetActive (false);
		
	}

	public class RankingParameters
	{
		public string stage;
		public string me;
		public string maxEntries;
	}
	public void StartGetRanking (string rankingToShow = "all") {
		StartCoroutine ("GetRanking", rankingToShow);
	}
	public IEnumerator GetRanking(string rankingToShow = "all")
	{
		loading.SetActive (true);
		// The stage field carries the requested ranking name, "all" by default, and maxEntries
		// limits how many rows the server is asked for.
		var request_data = JsonWriter.Serialize (new RankingParameters {
			stage = rankingToShow,
			me = SystemInfo.deviceUniqueIdentifier,
			maxEntries = configuration.maxEntries.ToString(),
		});
		var rankingUrl = serverUrl + "?data=" + WWW.EscapeURL (Cryptography.Encrypt(request_data));
		WWW wwwRequest = new WWW(rankingUrl);
		Debug.Log (serverUrl + "?data=" + WWW.EscapeURL (Cryptography.Encrypt(request_data)));
		yield return wwwRequest;

		if (wwwRequest.error != null) 
		{
			Debug.Log("Erro ao buscar o ranking : " + wwwRequest.error);
			// On an error the loading object stays visible for 3 seconds before it is hidden, and
			// no entries are built.
			yield return new WaitForSeconds(3);
			loading.SetActive(false);
		}
		else{
			var decriptedText = Cryptography.Decrypt (wwwRequest.text);
			Debug.Log ("Decripted");
			Debug.Log (decriptedText);
			// The reply is decrypted before it is parsed; if decryption throws, Decrypt returns
			// the raw text, and that text is what gets deserialized.
			JsonData[] responseData = JsonReader.Deserialize<JsonData[]> (decriptedText);	
			if (!string.IsNullOrEmpty (wwwRequest.error)) {
				Debug.Log (wwwRequest.error);
			}
			ShowRanking(responseData);
		}
	}
	#endregion
	
}
