// Stands in for the game's PHP game server, which can't be had here: an in-memory HTTP server answering the client's scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// Serves the client's form posts over HttpListener on a background thread that hands each request
/// to the thread pool, and keeps all players in an in-memory account list that is lost when the
/// process ends. A GET for a localization_*.txt file is read from the localization folder; any
/// other request must be a POST to one of the listed scripts, or it gets a 404. A POST whose chksum
/// header does not match the MD5 of its decoded fields, joined in order, gets error 2. Otherwise
/// its handler runs under one lock over the shared accounts, and the answer is JSON with an error
/// field, where 0 means success. Main reads --port and --localization, then runs until SIGINT or
/// SIGTERM.
/// </summary>
public class GameServer {
	const string secret = "";
	const int toplistLength = 20;
	static readonly string[] scripts = { "login.php", "connect_with_service.php", "get_matched_opponent.php", "get_racedata.php", "finish_race.php", "get_country_stats.php", "get_toplist.php", "update_facebook_friends.php", "add_to_log.php" };

	class Account {
		public string userId;
		public string username;
		public int gender;
		public string countryCode = "";
		public int time;
		public int lane;
		public int goldMedals;
		public int isGuest;
		public int logins;
		public string facebookId = "";
		public string schibstedId = "";
		public string racedata;
		public DateTime todayDate;
		public int todayTime;
		public string facebookFriends = "";
	}

	static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	readonly int port;
	readonly string localizationFolder;
	readonly object sync = new object();
	readonly List<Account> accounts = new List<Account>();
	int nextId = 1;
	HttpListener listener;
	Thread thread;

	public GameServer(int port, string localizationFolder) {
		this.port = port;
		this.localizationFolder = localizationFolder;
	}

	public string Url {
		get { return "http://127.0.0.1:" + port + "/"; }
	}

	public void Start() {
		listener = new HttpListener();
		listener.Prefixes.Add(Url);
		listener.Start();
		thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
		thread.Start();
	}

	public void Stop() {
		if (listener == null) return;
		try {
			listener.Stop();
			listener.Close();
		} catch (ObjectDisposedException) {
		}
		thread.Join(2000);
		listener = null;
	}

	void Loop() {
		HttpListener l = listener;
		while (true) {
			HttpListenerContext context;
			try {
				context = l.GetContext();
			} catch (Exception) {
				return;
			}
			ThreadPool.QueueUserWorkItem(_ => Serve(context));
		}
	}

	void Serve(HttpListenerContext context) {
		try {
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			string script = path.Substring(path.LastIndexOf('/') + 1);
			if (request.HttpMethod == "GET" && script.StartsWith("localization_") && script.EndsWith(".txt")) {
				Console.WriteLine("GET " + script);
				string file = Path.Combine(localizationFolder, script);
				if (File.Exists(file)) Reply(context.Response, 200, "text/plain; charset=utf-8", File.ReadAllText(file, Encoding.UTF8));
				else Reply(context.Response, 404, "text/plain", "Not found");
				return;
			}
			if (request.HttpMethod != "POST" || !scripts.Contains(script)) {
				Console.WriteLine(request.HttpMethod + " " + path + " -> 404");
				Reply(context.Response, 404, "text/plain", "Not found");
				return;
			}
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			List<KeyValuePair<string, string>> fields = ParseForm(body);
			Console.WriteLine("POST " + script + " " + string.Join("&", fields.Select(f => f.Key + "=" + Shorten(f.Value))));
			JsonObject answer;
			string chksum = request.Headers["chksum"];
			if (chksum == null || !string.Equals(chksum, Md5(string.Join("&", fields.Select(f => f.Key + "=" + f.Value)) + secret), StringComparison.OrdinalIgnoreCase)) {
				answer = Error(2, "Checksum mismatch");
			} else {
				Dictionary<string, string> form = new Dictionary<string, string>();
				foreach (KeyValuePair<string, string> f in fields) form[f.Key] = f.Value;
				lock (sync) answer = Handle(script, form);
			}
			Reply(context.Response, 200, "application/json; charset=utf-8", answer.ToJsonString(jsonOptions));
		} catch (Exception e) {
			Console.WriteLine("error: " + e.Message);
			try {
				Reply(context.Response, 500, "text/plain", "Server error");
			} catch (Exception) {
			}
		}
	}

	JsonObject Handle(string script, Dictionary<string, string> form) {
		switch (script) {
			case "login.php": return Login(form);
			case "connect_with_service.php": return ConnectWithService(form);
			case "get_matched_opponent.php": return GetMatchedOpponent(form);
			case "get_racedata.php": return GetRacedata(form);
			case "finish_race.php": return FinishRace(form);
			case "get_country_stats.php": return GetCountryStats();
			case "get_toplist.php": return GetToplist(form);
			case "update_facebook_friends.php": return UpdateFacebookFriends(form);
			case "add_to_log.php": return AddToLog(form);
			default: return Error(9, "Unknown script");
		}
	}

	JsonObject Login(Dictionary<string, string> form) {
		Account account = Find(Get(form, "user_id"));
		if (account == null) return Error(-1, "Unknown user");
		account.logins++;
		return new JsonObject { ["error"] = 0, ["userinfo"] = PlayerInfo(account) };
	}

	JsonObject ConnectWithService(Dictionary<string, string> form) {
		string service = Get(form, "service");
		if (service == "guest") {
			Account guest = new Account();
			guest.userId = (nextId++).ToString();
			guest.username = "Guest " + guest.userId;
			guest.gender = ToInt(Get(form, "gender"));
			guest.countryCode = Get(form, "country_code");
			guest.isGuest = 1;
			accounts.Add(guest);
			return Registered(guest);
		}
		if (service != "facebook" && service != "schibsted") return Error(3, "Unknown service");
		Account account = Find(Get(form, "user_id"));
		if (account == null) return Error(4, "Unknown user");
		bool facebook = service == "facebook";
		string id = Get(form, facebook ? "facebook_id" : "schibsted_id");
		if (id == "") return Error(5, "Missing " + service + " id");
		Account holder = accounts.FirstOrDefault(a => a != account && (facebook ? a.facebookId : a.schibstedId) == id);
		if (holder != null) return Registered(holder);
		if (facebook) {
			account.facebookId = id;
			account.username = (Get(form, "firstname") + " " + Get(form, "lastname")).Trim();
		} else {
			account.schibstedId = id;
			account.username = Get(form, "name");
		}
		account.isGuest = 0;
		return Registered(account);
	}

	JsonObject GetMatchedOpponent(Dictionary<string, string> form) {
		string userId = Get(form, "user_id");
		int time = ToInt(Get(form, "time"));
		Account opponent = accounts.Where(a => a.userId != userId && a.racedata != null).OrderBy(a => Math.Abs((long)a.time - time)).FirstOrDefault();
		if (opponent == null) return Error(1, "No opponent");
		return new JsonObject { ["error"] = 0, ["opponent_info"] = PlayerInfo(opponent) };
	}

	JsonObject GetRacedata(Dictionary<string, string> form) {
		Account account = Find(Get(form, "user_id"));
		if (account == null || account.racedata == null) return Error(1, "No race data");
		return new JsonObject { ["error"] = 0, ["racedata"] = account.racedata };
	}

	JsonObject FinishRace(Dictionary<string, string> form) {
		Account player = Find(Get(form, "user_id"));
		if (player == null) return Error(4, "Unknown user");
		string opponentId = Get(form, "opponent_id");
		int playerTime = ToInt(Get(form, "player_time"));
		int opponentTime = ToInt(Get(form, "opponent_time"));
		bool won = opponentTime == 0 || playerTime < opponentTime;
		if (won) {
			player.goldMedals++;
		} else {
			Account opponent = Find(opponentId);
			if (opponent != null) opponent.goldMedals++;
		}
		bool record = playerTime > 0 && (player.time == 0 || playerTime < player.time);
		if (record) {
			player.time = playerTime;
			player.racedata = Get(form, "racedata");
			player.lane = ToInt(Get(form, "lane"));
		}
		if (playerTime > 0 && (player.todayDate != DateTime.Today || player.todayTime == 0 || playerTime < player.todayTime)) {
			player.todayDate = DateTime.Today;
			player.todayTime = playerTime;
		}
		return new JsonObject {
			["error"] = 0,
			["winner_id"] = won ? player.userId : opponentId,
			["new_personal_record"] = record ? 1 : 0,
			["gold_medals"] = player.goldMedals
		};
	}

	JsonObject GetCountryStats() {
		JsonObject answer = new JsonObject { ["error"] = 0, ["sv"] = 0, ["no"] = 0 };
		foreach (IGrouping<string, Account> country in accounts.GroupBy(a => a.countryCode.ToLowerInvariant())) {
			if (country.Key == "" || country.Key == "error" || country.Key == "error_desc") continue;
			answer[country.Key] = country.Sum(a => a.goldMedals);
		}
		return answer;
	}

	JsonObject GetToplist(Dictionary<string, string> form) {
		string type = Get(form, "toplist_type");
		List<Account> list;
		Func<Account, int> score;
		if (type == "best_times_today") {
			score = a => a.todayTime;
			list = accounts.Where(a => a.todayDate == DateTime.Today && a.todayTime > 0).OrderBy(score).ToList();
		} else if (type == "gold_medals") {
			score = a => a.goldMedals;
			list = accounts.Where(a => a.goldMedals > 0).OrderByDescending(score).ToList();
		} else {
			return Error(3, "Unknown toplist type");
		}
		JsonArray toplist = new JsonArray();
		for (int i = 0; i < list.Count && i < toplistLength; i++) {
			Account a = list[i];
			int value = score(a);
			toplist.Add(new JsonObject {
				["place"] = i + 1,
				["username"] = a.username,
				["gender"] = a.gender.ToString(),
				["country_code"] = a.countryCode,
				["score"] = value,
				["score_string"] = type == "best_times_today" ? FormatTime(value) : value.ToString(),
				["user_id"] = a.userId
			});
		}
		return new JsonObject { ["error"] = 0, ["toplist"] = toplist };
	}

	JsonObject UpdateFacebookFriends(Dictionary<string, string> form) {
		Account account = Find(Get(form, "user_id"));
		if (account == null) return Error(4, "Unknown user");
		account.facebookFriends = Get(form, "facebook_friends");
		return new JsonObject { ["error"] = 0 };
	}

	JsonObject AddToLog(Dictionary<string, string> form) {
		Console.WriteLine("log from " + Get(form, "user_id") + ": " + Get(form, "msg"));
		return new JsonObject { ["error"] = 0 };
	}

	Account Find(string userId) {
		return accounts.FirstOrDefault(a => a.userId == userId);
	}

	static JsonObject PlayerInfo(Account a) {
		return new JsonObject {
			["user_id"] = a.userId,
			["username"] = a.username,
			["gender"] = a.gender,
			["country_code"] = a.countryCode,
			["time"] = a.time,
			["lane"] = a.lane,
			["gold_medals"] = a.goldMedals,
			["is_guest"] = a.isGuest,
			["logins"] = a.logins,
			["facebook_id"] = a.facebookId,
			["schibsted_id"] = a.schibstedId,
			["improper_schibsted_id"] = a.schibstedId != "" && !a.schibstedId.All(c => c >= '0' && c <= '9')
		};
	}

	static JsonObject Registered(Account a) {
		return new JsonObject { ["error"] = 0, ["user_id"] = a.userId, ["user_name"] = a.username };
	}

	static JsonObject Error(int code, string description) {
		return new JsonObject { ["error"] = code, ["error_desc"] = description };
	}

	static string Get(Dictionary<string, string> form, string key) {
		string value;
		return form.TryGetValue(key, out value) ? value : "";
	}

	static int ToInt(string s) {
		int value;
		return int.TryParse(s, out value) ? value : 0;
	}

	// Centiseconds as "m:ss.cc" from one minute up, else "s.cc", like the game shows times.
	static string FormatTime(int centiSeconds) {
		int minutes = centiSeconds / 6000;
		int seconds = centiSeconds / 100 % 60;
		int hundredths = centiSeconds % 100;
		return minutes > 0 ? minutes + ":" + seconds.ToString("00") + "." + hundredths.ToString("00") : seconds + "." + hundredths.ToString("00");
	}

	static List<KeyValuePair<string, string>> ParseForm(string body) {
		List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? "" : pair.Substring(eq + 1);
			fields.Add(new KeyValuePair<string, string>(WebUtility.UrlDecode(key), WebUtility.UrlDecode(value)));
		}
		return fields;
	}

	static string Md5(string s) {
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(s));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	static string Shorten(string s) {
		return s.Length > 80 ? s.Substring(0, 77) + "..." : s;
	}

	static void Reply(HttpListenerResponse response, int status, string contentType, string text) {
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		response.StatusCode = status;
		response.ContentType = contentType;
		response.ContentLength64 = bytes.Length;
		response.OutputStream.Write(bytes, 0, bytes.Length);
		response.OutputStream.Close();
	}

	public static void Main(string[] args) {
		int port = 5080;
		string localization = Path.Combine(Directory.GetCurrentDirectory(), "localization");
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--port") port = int.Parse(args[++i]);
			else if (args[i] == "--localization") localization = args[++i];
		}
		GameServer server = new GameServer(port, localization);
		server.Start();
		Console.WriteLine("Game server listening on " + server.Url + " (localization: " + localization + ")");
		ManualResetEvent stopped = new ManualResetEvent(false);
		Action<PosixSignalContext> stop = context => { context.Cancel = true; stopped.Set(); };
		using (PosixSignalRegistration.Create(PosixSignal.SIGINT, stop))
		using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, stop)) {
			stopped.WaitOne();
		}
		server.Stop();
		Console.WriteLine("Game server stopped");
	}
}
