// Stand-in for the game server, on this machine: it answers the game's encrypted requests (login,
// scores, friends leaderboard, offers from offers.json, one-time offer validation, server check and
// purchase validation, which never validates) with encrypted JSON, keeping players in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

public class GameServer
{
	class Player
	{
		public string fbid, name;
		public int score;
	}

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
	readonly HashSet<string> validatedOffers = new HashSet<string>();
	readonly Dictionary<string, string> deviceUsers = new Dictionary<string, string>();
	public readonly string root;

	/// <summary>Serves http://localhost:port/game/ while the program runs.</summary>
	public GameServer(int port)
	{
		root = "http://localhost:" + port + "/game/";
		listener.Prefixes.Add(root);
		listener.Start();
		new Thread(serve) { IsBackground = true }.Start();
	}

	void serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			string form = new StreamReader(context.Request.InputStream).ReadToEnd();
			string data = form.Split('&').Where(f => f.StartsWith("data=")).Select(f => WebUtility.UrlDecode(f.Substring(5))).FirstOrDefault();
			JSONObject request = JSONObject.Create(Encryption.Decrypt(data ?? string.Empty));
			string reply;
			lock (players) reply = answer(context.Request.Url.AbsolutePath.Substring("/game/".Length), context.Request.QueryString["offer"], request);
			byte[] body = System.Text.Encoding.UTF8.GetBytes(reply == null ? "not found" : Encryption.Encrypt(reply));
			context.Response.StatusCode = reply == null ? 404 : 200;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	string answer(string endpoint, string offer, JSONObject request)
	{
		string fbid = request.HasField("fbid") ? request["fbid"].str : string.Empty;
		if (fbid != string.Empty) deviceUsers[request["deviceId"].str] = fbid;
		switch (endpoint)
		{
			case "login.php":
			case "sendScore.php" when fbid == string.Empty:
				return "{\"state\":\"done\"}";
			case "sendScore.php":
				if (!players.ContainsKey(fbid)) players[fbid] = new Player { fbid = fbid };
				players[fbid].name = request["first_name"].str + " " + request["last_name"].str;
				players[fbid].score = Math.Max(players[fbid].score, request["score"].i);
				return "{\"state\":\"done\"}";
			case "loadMyScore.php":
				return "{\"score\":\"" + (players.TryGetValue(fbid, out Player me) ? me.score : 0) + "\"}";
			case "leaderboard.php":
				var scores = new JSONObject(JSONObject.Type.ARRAY);
				var ids = request["friends"].list.Select(f => f.str).Append(deviceUsers.GetValueOrDefault(request["deviceId"].str, fbid));
				foreach (Player p in ids.Where(players.ContainsKey).Select(id => players[id]).Distinct().OrderByDescending(p => p.score))
				{
					var row = new JSONObject(JSONObject.Type.OBJECT);
					row.AddField("fbid", p.fbid);
					row.AddField("name", p.name);
					row.AddField("score", p.score.ToString());
					scores.Add(row);
				}
				var board = new JSONObject(JSONObject.Type.OBJECT);
				board.AddField("scores", scores);
				return board.ToString();
			case "offers.php":
				return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "offers.json")).Replace("{root}", root);
			case "validateOffer.php":
				return "{\"validated\":\"" + (validatedOffers.Add(request["deviceId"].str + "/" + offer) ? "true" : "false") + "\"}";
			case "checkServer.php":
				return "{\"state\":\"done\",\"validate\":\"true\"}";
			case "validatePurchase.php":
				return "{\"validated\":\"false\"}";
			default:
				return null;
		}
	}
}
