// Stand-in for the game's server, on loopback with its data in memory:
//   POST players/googledata  {gmail, action: save|get, data}: save keeps the data string per
//                            gmail; get answers {"data"} or {"error_message"}
//   GET  game/date           {"data": "yyyy-MM-dd HH:mm:ss"}
//   POST leaderboard         {fb_id, action: update|get, name, score}: update keeps the best score;
//                            get answers the top rows (13 at most, the player's among them) and
//                            the player's rank
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
	public static class Program
	{
		const int Rows = 13;

		static readonly Dictionary<string, string> saves = new Dictionary<string, string>();
		static readonly Dictionary<string, (string name, int score)> scores = new Dictionary<string, (string, int)>();

		public static void Main(string[] args)
		{
			int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GUAVA_PORT") ?? "8642");
			Start(port);
			Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/api/v1/");
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>Serves on the port until the listener is stopped.</summary>
		public static HttpListener Start(int port)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/api/v1/");
			listener.Start();
			Task.Run(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try
					{
						context = listener.GetContext();
					}
					catch (Exception)
					{
						break;
					}
					lock (saves)
					{
						Answer(context);
					}
				}
			});
			return listener;
		}

		static void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.Substring("/api/v1/".Length);
			Dictionary<string, JsonElement> body = new Dictionary<string, JsonElement>();
			if (context.Request.HttpMethod == "POST")
			{
				string text = new StreamReader(context.Request.InputStream).ReadToEnd();
				body = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(text);
			}
			string Field(string key) => body.TryGetValue(key, out JsonElement v) ? v.ToString() : "";

			object answer;
			if (path == "game/date")
			{
				answer = new { data = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
			}
			else if (path == "players/googledata" && Field("action") == "save")
			{
				saves[Field("gmail")] = Field("data");
				answer = new { message = "saved" };
			}
			else if (path == "players/googledata" && Field("action") == "get")
			{
				answer = saves.TryGetValue(Field("gmail"), out string data)
					? new { data }
					: (object)new { error_message = "No saved data for this player" };
			}
			else if (path == "leaderboard" && Field("action") == "update")
			{
				string id = Field("fb_id");
				int best = scores.TryGetValue(id, out var old) ? Math.Max(old.score, int.Parse(Field("score"))) : int.Parse(Field("score"));
				scores[id] = (Field("name"), best);
				answer = new { message = "updated" };
			}
			else if (path == "leaderboard" && Field("action") == "get")
			{
				var ranked = scores.OrderByDescending(s => s.Value.score).Select((s, i) => new { id = s.Key, rank = i + 1, s.Value.name, s.Value.score }).ToList();
				var player = ranked.FirstOrDefault(r => r.id == Field("fb_id"));
				var rows = player == null || player.rank <= Rows ? ranked.Take(Rows) : ranked.Take(Rows - 1).Append(player);
				answer = new { data = rows.Select(r => new { r.rank, r.name, r.score }), user_rank = player == null ? 0 : player.rank };
			}
			else
			{
				context.Response.StatusCode = 404;
				answer = new { error_message = "Unknown request" };
			}

			byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
