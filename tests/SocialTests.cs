/*
 * Drives the game through a Harness to check its social features. These are Facebook login and the
 * friend list posted to the server, sharing from the result view to Facebook and Twitter, and a
 * join flow that opens an external login page and completes through a deep link when the app
 * resumes. Each test builds its own Harness in a using block, so it is disposed when the test
 * ends. Assertions read the harness Output log, the text returned by Shown, ServerManager's user
 * info and FlurryAndroid.records, and one theory calls ServerManager.GetValueFromUrlParams
 * directly.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SocialTests {
	/// <summary>
	/// Counts non-overlapping matches of part in text; Regex.Escape makes characters such as the
	/// dot in "update_facebook_friends.php" match literally instead of as pattern syntax.
	/// </summary>
	static int Count(string text, string part) {
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	[Fact]
	public void FacebookConnectRegistersTheAccountSendsFriendsAndRefreshesOnLogin() {
		using (Harness game = new Harness()) {
			game.RegisterGuest();
			game.Drive();
			game.Run("wait 2", "tap ButtonFacebookLogin", "wait 2");
			Assert.Equal("JoinView", game.Shown("view: "));
			Assert.Equal("1001", ServerManager.instance.userInfo.facebook_id);
			Assert.Equal("Kari Nordmann", ServerManager.instance.userInfo.username);
			Assert.Contains("POST update_facebook_friends.php user_id=1&facebook_friends=1002,1004", game.Output);
			Assert.Contains("event Connect Facebook", FlurryAndroid.records);
			game.Relaunch();
			// Output keeps growing across the relaunch, so only the text logged after this length
			// is checked, proving the friend list is posted again on the next login.
			int start = game.Output.Length;
			game.Run("wait 3");
			Assert.Equal("MainView", game.Shown("view: "));
			Assert.Contains("POST update_facebook_friends.php user_id=1&facebook_friends=1002,1004", game.Output.Substring(start));
		}
	}

	[Fact]
	public void FriendsWithTheAppAreSentOnlyWhenTheListChanges() {
		using (Harness game = new Harness()) {
			game.RegisterGuest();
			// Points FB.accountFile at a temporary copy so the test can rewrite the account data
			// freely; the copy is deleted at the end.
			string account = Path.GetTempFileName();
			File.WriteAllText(account, File.ReadAllText(FB.accountFile));
			FB.accountFile = account;
			LoginServiceManager.instance.LoginToFacebook(false);
			LoginServiceManager.instance.LoginToFacebook(false);
			game.Run("wait 1");
			// Two logins with an unchanged friend list must give exactly one post.
			Assert.Equal(1, Count(game.Output, "POST update_facebook_friends.php"));
			// Setting every installed flag to true adds 1003 to the friends with the app, and this
			// changed list is posted again.
			File.WriteAllText(account, File.ReadAllText(account).Replace("\"installed\": false", "\"installed\": true"));
			LoginServiceManager.instance.LoginToFacebook(false);
			game.Run("wait 1");
			Assert.Contains("facebook_friends=1002,1003,1004", game.Output);
			// An account with an empty friends array yields an empty list, which still counts as a
			// change.
			File.WriteAllText(account, "{ \"id\": \"1009\", \"name\": \"No Friends\", \"friends\": [] }");
			LoginServiceManager.instance.LoginToFacebook(false);
			game.Run("wait 1");
			// The multiline pattern expects nothing after "facebook_friends=" on its line,
			// allowing a trailing carriage return.
			Assert.Matches("(?m)facebook_friends=\r?$", game.Output);
			// Three posts in all: the first login, the grown list and the empty list.
			Assert.Equal(3, Count(game.Output, "POST update_facebook_friends.php"));
			File.Delete(account);
		}
	}

	[Fact]
	public void SharesFromTheResultView() {
		using (Harness game = new Harness()) {
			game.ToMainView();
			Assert.Contains("event Valroza login skipped", FlurryAndroid.records);
			Assert.Contains("event Facebook Connect skipped", FlurryAndroid.records);
			game.PlayRace();
			game.Run("tap ButtonFacebookShare", "wait 1");
			Assert.Contains("service=facebook", game.Output);
			Assert.Contains("Facebook feed by Kari Nordmann: https://game.example/share", game.Output);
			// The first share posts the feed but logs no share event; the event only appears after
			// the second tap.
			Assert.DoesNotContain("event Facebook Share", FlurryAndroid.records);
			game.Run("tap ButtonFacebookShare");
			Assert.Equal(2, Count(game.Output, "Facebook feed by"));
			Assert.Contains("event Facebook Share", FlurryAndroid.records);

			string app = "OpenURL: twitter://post?message=" + WWW.EscapeURL(Localization.Get("twitter-message"));
			string web = "OpenURL: https://twitter.com/home?status=" + WWW.EscapeURL(Localization.Get("twitter-message"));
			game.Run("pause", "resume");
			// A tap opens the app URL first and disables the button; with no pause in between, the
			// web URL follows after about a second.
			Assert.Contains(app, game.Run("tap ButtonTwitterShare"));
			Assert.Equal("(disabled)", game.Shown("tap ButtonTwitterShare"));
			Assert.Contains(web, game.Run("wait 1.1"));
			// Pausing and resuming within half a second of the tap, as leaving for the app would,
			// suppresses the web fallback.
			game.Run("tap ButtonTwitterShare", "wait 0.5", "pause", "resume");
			Assert.DoesNotContain(web, game.Run("wait 1"));
		}
	}

	[Fact]
	public void JoinOpensTheLoginPageAndTheDeepLinkRegistersTheAccount() {
		using (Harness game = new Harness()) {
			game.RegisterGuest();
			game.Drive();
			game.Run("wait 2", "tap ButtonFacebookX", "wait 2");
			Assert.Equal("JoinView", game.Shown("view: "));
			Assert.Equal(Localization.Get("I WANT TO COMPETE"), game.Shown("label JoinButtonLabel: "));
			// Opening the login page disables ButtonJoinX; a resume with error=cancelled enables
			// it again and registers nothing.
			Assert.Contains("OpenURL: " + Localization.Get("valroza-login-page-android"), game.Run("tap ButtonJoin"));
			Assert.Equal("(disabled)", game.Shown("tap ButtonJoinX"));
			game.Run("pause", "resume skirace://join?error=cancelled", "wait 0.5");
			Assert.Equal(string.Empty, game.Shown("tap ButtonJoinX"));
			Assert.DoesNotContain("service=schibsted", game.Output);
			// A resume URL with userId and name registers the account, and %20 in the name is
			// decoded to a space.
			game.Run("tap ButtonJoin", "pause", "resume skirace://join?userId=4711&name=Kari%20N", "wait 1");
			Assert.Contains("service=schibsted&name=Kari N&schibsted_id=4711", game.Output);
			Assert.Equal("4711", ServerManager.instance.userInfo.schibsted_id);
			// The label holds literal backslash-n sequences, which are turned into newlines before
			// comparing with the localized text.
			Assert.Equal(Localization.Get("join-succeeded"), game.Shown("label JoinText: ").Replace("\\n", "\n"));
			Assert.Equal(Localization.Get("CONTINUE"), game.Shown("label JoinButtonLabel: "));
			game.Run("tap ButtonJoin", "wait 2");
			Assert.Equal("MainView", game.Shown("view: "));

			Menus.instance.ShowSlidingLeft(Menus.instance.highscoreView);
			game.Run("wait 1");
			// Once joined, the highscore view has no join button, and ButtonRules opens the rules
			// page in a web view; it is still shown after leaving and returning.
			Assert.Null(game.Shown("tap ButtonJoinFromHighscore"));
			Assert.Contains("WebView: " + Localization.Get("valroza-contest-rules-page"), game.Run("tap ButtonRules"));
			Menus.instance.ShowSlidingLeft(Menus.instance.mainView);
			game.Run("wait 0.2");
			Menus.instance.ShowSlidingLeft(Menus.instance.highscoreView);
			game.Run("wait 1");
			Assert.NotNull(game.Shown("tap ButtonRules"));
		}
	}

	/// <summary>
	/// Covers a full URL, a bare query string and a key with no '=', which yields null rather than
	/// an empty string.
	/// </summary>
	[Theory]
	[InlineData("skirace://join?userId=42&name=Kari", "userId", "42")]
	[InlineData("userId=42&name=Kari", "name", "Kari")]
	[InlineData("skirace://join?userId&name=Kari", "userId", null)]
	public void GetValueFromUrlParamsReadsTheQuery(string url, string key, string expected) {
		Assert.Equal(expected, ServerManager.GetValueFromUrlParams(url, key));
	}
}
