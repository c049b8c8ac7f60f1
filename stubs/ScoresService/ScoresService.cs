// Stand-in for the game's scores server, which src/Classification.cs posts to: a small HTTP program on
// 127.0.0.1 that checks each post's hash (MD5 of data plus the game's salt), keeps the league table in
// memory, adds the goals of each "score" and answers "read" with the table, best points first.
// Start: dotnet run --project stubs/ScoresService -- PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public class ScoresService {
	const string Salt = "HASH_SALT_PLACEHOLDER";
	readonly HttpListener listener = new HttpListener();
	// Per team: goals for, goals against, points.
	readonly Dictionary<string, int[]> table = new Dictionary<string, int[]>();

	public ScoresService(int port) {
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public static void Main(string[] args) {
		ScoresService service = new ScoresService(int.Parse(args[0]));
		service.Start();
		Console.WriteLine("scores service on http://127.0.0.1:" + args[0] + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start() {
		listener.Start();
		Task.Run(() => {
			while (listener.IsListening) {
				try {
					Handle(listener.GetContext());
				} catch (HttpListenerException) {
					return;
				} catch (ObjectDisposedException) {
					return;
				}
			}
		});
	}

	public void Stop() {
		listener.Close();
	}

	void Handle(HttpListenerContext context) {
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in new StreamReader(context.Request.InputStream).ReadToEnd().Split('&')) {
			string[] kv = pair.Split('=', 2);
			if (kv.Length == 2) form[WebUtility.UrlDecode(kv[0])] = WebUtility.UrlDecode(kv[1]);
		}
		string data = form.GetValueOrDefault("data", "");
		int status = 200;
		string answer;
		if (form.GetValueOrDefault("hash") != Md5(data + Salt)) {
			status = 403;
			answer = "{\"error\":\"wrong hash\"}";
		} else {
			try {
				answer = Answer(JsonDocument.Parse(data).RootElement);
			} catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException) {
				answer = null;
			}
			if (answer == null) {
				status = 400;
				answer = "{\"error\":\"bad request\"}";
			}
		}
		byte[] bytes = Encoding.UTF8.GetBytes(answer);
		context.Response.StatusCode = status;
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	string Answer(JsonElement request) {
		lock (table) {
			switch (request.GetProperty("action").GetString()) {
				case "score":
					int goals = request.GetProperty("goals").GetInt32();
					int[] you = Row(request.GetProperty("country_you").GetString());
					int[] rival = Row(request.GetProperty("country_rival").GetString());
					you[0] += goals;
					you[2] += goals;
					rival[1] += goals;
					rival[2] -= goals;
					return "{\"ok\":true}";
				case "read":
					Dictionary<string, object> read = new Dictionary<string, object>();
					foreach (KeyValuePair<string, int[]> row in table.OrderByDescending(r => r.Value[2])) {
						read[row.Key] = new Dictionary<string, int> { { "goalsfor", row.Value[0] }, { "goalsagainst", row.Value[1] }, { "points", row.Value[2] } };
					}
					return JsonSerializer.Serialize(read);
				default:
					return null;
			}
		}
	}

	int[] Row(string team) {
		if (!table.ContainsKey(team)) table[team] = new int[3];
		return table[team];
	}

	static string Md5(string text) {
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}
}
