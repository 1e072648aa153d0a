/*
 * Sends player data to a score server with Unity's WWW requests. Each payload is serialized to
 * JSON, encrypted through Cryptography.Encrypt, URL-escaped and passed as the "data" query
 * parameter. Rename sends the device id with a new name. PersistScore sends a score together with
 * the device details, stage, ranking code, display name and the anti-hack verdict. Both run as
 * coroutines on the instance that most recently ran Awake.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using Telvovo.AntiHack;
public class DatabaseManager : MonoBehaviour {

	public const string base_url = "https://scores.example/index.php/";

	public string saveScoreUrl{
		get{
			return  "https://scores.example/index.php/score/add";
			
		}
	}
	public string saveRenameUrl{
		get{
			return "https://scores.example/index.php/device/rename";
		}
	}
	private static DatabaseManager _Instance;
	public static DatabaseManager instance{
		get{
			return _Instance;
		}
	}

	public const string promotion = "DEFAULT";
	void Awake (){
		// The instance is replaced on every Awake, so the last DatabaseManager created is the one
		// that static callers reach.
		_Instance = this;
	}

	public class RenameData
	{
		public string unique_id;
		public string name ;
	}

	public void Rename (string name) {
		StartCoroutine ("PostRename", name);
	}
	IEnumerator PostRename (string name)
	{
		// The rename payload pairs the device's unique identifier with the chosen name, so the
		// server can update the matching record.
		var renameData = WWW.EscapeURL(
			Cryptography.Encrypt(JsonWriter.Serialize (new RenameData{
				unique_id = SystemInfo.deviceUniqueIdentifier,
				name = name,
			}))
		);
		Debug.Log ("Send: "+renameData);
		Debug.Log ("To: "+saveRenameUrl);
		WWW request = new WWW (saveRenameUrl + "?data=" + renameData);
		yield return request;

		Debug.Log (request.text);


	}

	public void PersistScore(string score, string rate)
	{
		StartCoroutine(this.PostScores(score, rate));
	}

	// Remember to use StartCoroutine when calling this function!
	
	IEnumerator PostScores(string score, string rate)
	{
		// The hack field is "YES" whenever AntiHackManager holds any flag other than NONE, so a
		// time or memory flag still lets the score be sent, but marked.
		var json_data = JsonWriter.Serialize (new JsonData {
			hack = AntiHackManager.isHacker ? "YES" : "NO",
			unique_id = SystemInfo.deviceUniqueIdentifier,
			code = RankingManager.code,
			type = SystemInfo.deviceType.ToString(),
			model = SystemInfo.deviceModel,
			stage = LevelManager.StageNumber.ToString(),
			score = score,
			rate = rate,
			name = NamePopup.playerpref,
			promotion = promotion,
		});
		Debug.Log (json_data);
		var post_url = saveScoreUrl + "?data="+WWW.EscapeURL (Cryptography.Encrypt(json_data));
		Debug.Log ("Trying to send: " + post_url);
		WWW hs_post = new WWW(post_url);
		
		yield return hs_post; // Wait until the download is done
		Debug.Log (hs_post.text);
		// A failed post is only logged; the score is not retried or kept.
		if(hs_post.error != null)
		{
			Debug.Log("There was an error posting the high score: " + hs_post.error);
		}
	}
}
