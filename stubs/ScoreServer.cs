// Stand-in for the game's score server: a small HTTP server on loopback, compiled into the host.
// It reads the game's encrypted "data" parameter with the game's own Cryptography and answers:
//   index.php/score/add      a JsonData score of a player (device id and code) for a stage
//   index.php/device/rename  { unique_id, name }: the device's name, for its scores sent without one
//   index.php/score/ranking  { stage, me, maxEntries }: encrypted JSON list of JsonData, best
//                            first; "all" adds up each player's best score and stars of every stage
// Names and scores are kept in score-server.json under the folder it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

public class ScoreServer : IDisposable
{
	class Store
	{
		public List<JsonData> scores = new List<JsonData>();
		public Dictionary<string, string> deviceNames = new Dictionary<string, string>();
	}

	class RankingRequest
	{
		public string stage, me, maxEntries;
	}

	readonly HttpListener listener = new HttpListener();
	readonly string file;
	readonly Store store;
	public readonly string Url;

	/// <summary>Starts listening on a free port of 127.0.0.1.</summary>
	public ScoreServer(string folder)
	{
		file = Path.Combine(folder, "score-server.json");
		store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) : new Store();
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			int status = 200;
			string answer;
			try { answer = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString["data"]); }
			catch (Exception e) { status = 400; answer = e.Message; }
			byte[] body = Encoding.UTF8.GetBytes(answer);
			context.Response.StatusCode = status;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	string Answer(string path, string data)
	{
		if (data == null) throw new ArgumentException("no data parameter");
		string json = Cryptography.Decrypt(data);
		lock (store)
		{
			switch (path)
			{
				case "/index.php/score/add":
					JsonData score = JsonConvert.DeserializeObject<JsonData>(json);
					if (string.IsNullOrEmpty(score.unique_id) || string.IsNullOrEmpty(score.stage)) throw new ArgumentException("a score needs unique_id and stage");
					store.scores.Add(score);
					Save();
					return "OK";
				case "/index.php/device/rename":
					JsonData rename = JsonConvert.DeserializeObject<JsonData>(json);
					if (string.IsNullOrEmpty(rename.unique_id)) throw new ArgumentException("a rename needs unique_id");
					store.deviceNames[rename.unique_id] = rename.name;
					Save();
					return "OK";
				case "/index.php/score/ranking":
					RankingRequest request = JsonConvert.DeserializeObject<RankingRequest>(json);
					return Cryptography.Encrypt(JsonConvert.SerializeObject(Ranking(request.stage ?? "all", int.Parse(request.maxEntries ?? "100"))));
				default:
					throw new ArgumentException("no such page " + path);
			}
		}
	}

	/// <summary>Each player's best score and stars per stage (added up over the stages for "all"), best first.</summary>
	List<JsonData> Ranking(string stage, int maxEntries)
	{
		return store.scores
			.Where(s => stage == "all" || s.stage == stage)
			.GroupBy(s => s.unique_id + "\n" + s.code)
			.Select(player =>
			{
				JsonData[] best = player.GroupBy(s => s.stage).Select(st => st.OrderByDescending(s => Number(s.score)).First()).ToArray();
				JsonData last = player.Last();
				string name = last.name;
				if (string.IsNullOrEmpty(name)) store.deviceNames.TryGetValue(last.unique_id, out name);
				return new JsonData
				{
					unique_id = last.unique_id, code = last.code, name = name, stage = stage,
					score = best.Sum(s => Number(s.score)).ToString(), rate = best.Sum(s => Number(s.rate)).ToString(),
				};
			})
			.OrderByDescending(p => Number(p.score))
			.Take(maxEntries)
			.ToList();
	}

	static long Number(string s) { long n; return long.TryParse(s, out n) ? n : 0; }

	void Save() { File.WriteAllText(file, JsonConvert.SerializeObject(store, Formatting.Indented)); }

	public void Dispose() { listener.Close(); }
}
