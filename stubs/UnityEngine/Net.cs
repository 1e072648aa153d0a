// Stand-in for the game engine's WWW and Ping. Each runs on a worker thread that the next frame
// waits for, so the game sees it done a frame later. WWW makes a real HTTP GET;
// the setting GAME_SERVER_URL (e.g. http://127.0.0.1:8080/) takes the place of the game's server
// address https://scores.example/. Ping makes a real reachability check on a worker thread; the
// setting PING_LOCAL_HOSTS (names, comma-separated) makes those host names reach this machine.
using System;
using System.Linq;
using System.Net;
using System.Threading;

namespace UnityEngine
{
	public sealed class WWW
	{
		public const string GameServer = "https://scores.example/";
		volatile bool done;
		string body, failure;

		public WWW(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (!string.IsNullOrEmpty(server) && url.StartsWith(GameServer))
				url = server.TrimEnd('/') + "/" + url.Substring(GameServer.Length);
			Engine.Work(() => Fetch(url));
		}

		void Fetch(string url)
		{
			try
			{
				using (WebClient client = new WebClient()) body = client.DownloadString(url);
			}
			catch (Exception e)
			{
				failure = e.Message;
				body = "";
			}
			done = true;
		}

		public bool isDone { get { return done; } }
		public string text { get { return done ? body : ""; } }
		public string error { get { return done ? failure : null; } }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}

	public sealed class Ping
	{
		volatile bool done;
		int ms = -1;

		public Ping(string address)
		{
			Engine.Work(() => Check(address));
		}

		void Check(string address)
		{
			try
			{
				string local = Environment.GetEnvironmentVariable("PING_LOCAL_HOSTS") ?? "";
				if (local.Split(',').Select(h => h.Trim()).Contains(address)) address = "127.0.0.1";
				using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
				{
					System.Net.NetworkInformation.PingReply reply = ping.Send(address, 2000);
					if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) ms = (int)reply.RoundtripTime;
				}
			}
			catch (Exception) { ms = -1; }
			done = true;
		}

		public bool isDone { get { return done; } }
		/// <summary>The round trip in milliseconds, or -1 where the host was not reached.</summary>
		public int time { get { return done ? ms : -1; } }
	}
}
