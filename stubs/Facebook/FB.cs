// Stands in for the Facebook SDK, a sign-in service that can't be had here: a plain stand-in whose
// signed-in account and friends are read from a small JSON file (stubs/Facebook/account.json, or the
// file named by FACEBOOK_ACCOUNT). Feed posts are printed; the deep link is the URL the app was last
// resumed with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook {
	public enum HttpMethod {
		GET
	}
}

public delegate void FacebookDelegate(FBResult result);

public delegate void InitDelegate();

public class FBResult {
	public FBResult(string text, string error) {
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB {
	public static string accountFile = Environment.GetEnvironmentVariable("FACEBOOK_ACCOUNT") ?? Path.Combine("stubs", "Facebook", "account.json");
	/// <summary>Set by the host when the app is resumed with a URL.</summary>
	public static string deepLink = string.Empty;
	static JObject account;

	public static bool IsLoggedIn {
		get { return account != null; }
	}

	public static void Init(InitDelegate onInitComplete) {
		onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback) {
		if (File.Exists(accountFile)) {
			account = JObject.Parse(File.ReadAllText(accountFile));
			callback(new FBResult("{\"is_logged_in\":true,\"user_id\":\"" + account["id"] + "\"}", null));
		}
		else {
			callback(new FBResult(string.Empty, "No account in " + accountFile));
		}
	}

	public static void Logout() {
		account = null;
	}

	/// <summary>Answers "/me" and "/me/friends" (up to the "limit" asked for) from the signed-in account.</summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null) {
		if (account == null) {
			callback(new FBResult(string.Empty, "Not logged in"));
		}
		else if (query == "/me") {
			JObject me = (JObject)account.DeepClone();
			me.Remove("friends");
			callback(new FBResult(me.ToString(Formatting.None), null));
		}
		else if (query == "/me/friends") {
			IEnumerable<JToken> friends = account["friends"] != null ? account["friends"].Children() : Enumerable.Empty<JToken>();
			string limit;
			if (formData != null && formData.TryGetValue("limit", out limit)) friends = friends.Take(int.Parse(limit));
			callback(new FBResult(new JObject(new JProperty("data", new JArray(friends))).ToString(Formatting.None), null));
		}
		else {
			callback(new FBResult(string.Empty, "Unknown query " + query));
		}
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null) {
		if (account == null) Console.WriteLine("Facebook feed refused: not logged in");
		else Console.WriteLine("Facebook feed by " + account["name"] + ": " + link);
		if (callback != null) callback(new FBResult(account == null ? string.Empty : "{\"id\":\"post\"}", account == null ? "Not logged in" : null));
	}

	public static void GetDeepLink(FacebookDelegate callback) {
		callback(new FBResult(deepLink, null));
	}
}
