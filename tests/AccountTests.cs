using UnityEngine;
using Xunit;

public class AccountTests {
	[Fact]
	public void RegisterAsGuestCreatesTheAccountAndOpensTheTutorial() {
		using (Harness game = new Harness()) {
			// The short wait after the tap catches the loading view before the tutorial replaces
			// it.
			game.Run("wait 2", "tap NorwegianFemale", "wait 0.1");
			Assert.Equal("LoadingView", game.Shown("view: "));
			game.Run("wait 4");
			Assert.Equal("TutorialView", game.Shown("view: "));
			PlayerInfo user = ServerManager.instance.userInfo;
			Assert.Equal(new object[] { "1", "Guest 1", 2, "no", 1 }, new object[] { user.user_id, user.username, user.gender, user.country_code, user.logins });
			Assert.Equal("1", PlayerPrefs.GetString("lastUserId"));
			Assert.Contains("event Register guest {gender=2, country_code=no}", FlurryAndroid.records);
			Assert.Same(GameScript.instance.skierPlayerFemale, GameScript.instance.skierPlayer);
		}
	}

	[Fact]
	public void ReturningPlayerLogsInAndGoesToTheMainView() {
		using (Harness game = new Harness()) {
			game.RegisterGuest();
			// Relaunch saves the prefs first, so lastUserId survives and this launch logs in
			// again, which makes logins 2.
			game.Relaunch();
			game.Run("wait 0.5");
			Assert.Equal("LoadingView", game.Shown("view: "));
			game.Run("wait 2");
			Assert.Equal("MainView", game.Shown("view: "));
			Assert.Equal(2, ServerManager.instance.userInfo.logins);
			Assert.Equal("Sven Spårlund", game.Shown("label LeftName: "));
			Assert.Equal("Guest 1", game.Shown("label RightName: "));
		}
	}

	[Fact]
	public void ImproperSchibstedIdOpensTheJoinViewWithItsText() {
		using (Harness game = new Harness()) {
			game.RegisterGuest();
			ServerManager.instance.StartCoroutine(ServerManager.instance.RegisterWithSchibstedCR("Kari", "not-a-number"));
			game.Relaunch();
			game.Run("wait 2.5");
			Assert.Equal("JoinView", game.Shown("view: "));
			// The label prints line breaks as a literal backslash-n, so they are turned back
			// before comparing. The next assert makes sure the key has a real translation and
			// doesn't just return itself.
			Assert.Equal(Localization.Get("improper-schibsted-id"), game.Shown("label JoinText: ").Replace("\\n", "\n"));
			Assert.NotEqual("improper-schibsted-id", Localization.Get("improper-schibsted-id"));
		}
	}

	[Fact]
	public void UnknownStoredIdFallsBackToPlayerSelection() {
		// No scene is loaded yet, so the stored id can be set before the first launch.
		using (Harness game = new Harness(null)) {
			PlayerPrefs.SetString("lastUserId", "999");
			game.Relaunch();
			game.Run("wait 2.5");
			Assert.Equal("ChoosePlayerView", game.Shown("view: "));
			Assert.Equal("-1", PlayerPrefs.GetString("lastUserId", "-1"));
		}
	}

	[Fact]
	public void FailedRequestShowsAnAlertAndOkRetriesIt() {
		using (Harness game = new Harness()) {
			game.RegisterGuest();
			game.server.Stop();
			game.Relaunch();
			game.Run("wait 1");
			string noInternet = Localization.Get("no-internet-text");
			Assert.NotEqual("no-internet-text", noInternet);
			Assert.Contains("alert: Error: -100 - " + noInternet + " [" + Localization.Get("TRY AGAIN") + "]", game.Screen());
			// Pressing OK while the server is still down retries and fails again, which leaves
			// both the alert and the loading view.
			game.Run("ok", "wait 1");
			Assert.NotNull(game.Shown("alert: "));
			Assert.Equal("LoadingView", game.Shown("view: "));
			game.server.Start();
			game.Run("ok", "wait 2");
			Assert.Null(game.Shown("alert: "));
			Assert.Equal("MainView", game.Shown("view: "));

			game.Run("tap ButtonMainViewPlay", "wait 6");
			// Stopping the server before the finish makes the race's request fail, and OK after
			// the restart sends it again.
			game.server.Stop();
			game.Drive();
			game.Run("wait 2");
			Assert.NotNull(game.Shown("alert: "));
			game.server.Start();
			game.Run("ok", "wait 2");
			Assert.Equal("ResultView", game.Shown("view: "));
			Assert.NotNull(game.Shown("label NewPersonalBest: "));
		}
	}
}
