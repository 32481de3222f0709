/*
 * Races the game through a Harness: time formatting, the tutorial lap, the main view after a race,
 * a race against an earlier player's recording, restarting, the finish and result, highscores, how
 * the winner is chosen and how a finishing skier stops. Harness.Drive holds the button for the lap
 * but toggles hold and release every tenth of a second between track indexes 216 and 263. A frame
 * lasts 0.02 s, and stored times are centiseconds, which is twice the frame count.
 */
using System;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class RaceTests {
	/// <summary>
	/// These are centiseconds: 6543 is 65.43 s and shows as 1:05.43. Under a minute no minutes
	/// appear, a negative value keeps its sign, and 75000 (750 s) is capped at 9:59.99.
	/// </summary>
	[Theory]
	[InlineData(6543, "1:05.43")]
	[InlineData(543, "5.43")]
	[InlineData(-150, "-1.50")]
	[InlineData(75000, "9:59.99")]
	public void ConvertTimeFormatsCentiseconds(int centiSeconds, string expected) {
		Assert.Equal(expected, IngameViewController.ConvertTime(centiSeconds));
	}

	[Fact]
	public void ConvertTimeRoundsSecondsToHundredths() {
		// The float overload takes seconds, and 1.4951 rounds to 1.50.
		Assert.Equal("1.50", IngameViewController.ConvertTime(1.4951f));
	}

	[Fact]
	public void TutorialLapShowsItsOverlaysAndEndsInTheFacebookView() {
		using (Harness game = new Harness()) {
			game.RegisterGuest();
			Assert.True(Engine.Find("PressOverlay").activeSelf);
			Assert.False(Engine.Find("ReleaseOverlay").activeSelf);
			Assert.False(Engine.Find("PumpOverlay").activeSelf);
			game.Drive();
			Assert.True(Engine.Find("ReleaseOverlay").activeSelf);
			Assert.True(Engine.Find("PumpOverlay").activeSelf);
			Assert.Contains("won", GameScript.instance.skierPlayer.animator.GetTriggers());
			game.Run("wait 1");
			Assert.Equal("FacebookView", game.Shown("view: "));
			Assert.Equal(Localization.Get("Tutorial-facebook-text"), game.Shown("label FacebookText: ").Replace("\\n", "\n"));
			Assert.Contains("event Tutorial finish", FlurryAndroid.records);
		}
	}

	[Fact]
	public void TutorialEndLeadsToTheJoinViewWhenFacebookIsLinked() {
		using (Harness game = new Harness()) {
			game.RegisterGuest();
			// With Facebook linked during the tutorial, its end leads to the join view and not to
			// the Facebook view of the test above.
			ServerManager.instance.StartCoroutine(ServerManager.instance.RegisterWithFacebookCR("Kari", "Nordmann", "1001"));
			game.Drive();
			game.Run("wait 2");
			Assert.Equal("JoinView", game.Shown("view: "));
		}
	}

	[Fact]
	public void MainViewShowsCountryScoresVsBarAndKeepsTheSoundToggle() {
		using (Harness game = new Harness()) {
			game.ToMainView();
			game.PlayRace();
			// Relaunching reloads the main view with the country stats. One Swedish finish against
			// none gives scores 1 and 0, and the Swedish bar gets the full 400 width.
			game.Relaunch();
			game.Run("wait 3");
			Assert.Equal("MainView", game.Shown("view: "));
			Assert.Equal("1", game.Shown("label SwedishScore: "));
			Assert.Equal("0", game.Shown("label NorwegianScore: "));
			Assert.Equal(400, Harness.Get<UISprite>("SwedishFlag").width);
			Assert.Equal(0, Harness.Get<UISprite>("NorwegianFlag").width);
			Assert.Equal("PB " + IngameViewController.ConvertTime(ServerManager.instance.userInfo.time), game.Shown("label RightTime: "));
			Assert.Equal("avatar_swe_left_male", game.Shown("sprite LeftAvatar: "));
			Assert.Equal("avatar_swe_right_male", game.Shown("sprite RightAvatar: "));
			Assert.Equal("icon_sound_on", game.Shown("sprite Icon: "));
			Assert.True(Harness.Get<AudioSource>("CrowdLoop1").isPlaying);
			game.Run("tap ButtonSoundToggle");
			Assert.Equal("icon_sound_off", game.Shown("sprite Icon: "));
			Assert.False(Harness.Get<AudioSource>("CrowdLoop1").isPlaying);
			game.Relaunch();
			game.Run("wait 3");
			Assert.Equal("icon_sound_off", game.Shown("sprite Icon: "));
			Assert.False(SoundManager.musicOn);
			Assert.False(SoundManager.instance.introSource.isPlaying || SoundManager.instance.musicSource.isPlaying);
		}
	}

	[Fact]
	public void RaceAgainstAnEarlierPlayersRecordedRace() {
		using (Harness game = new Harness()) {
			game.ToMainView("SwedishMale");
			game.PlayRace();
			int recordedFrames = GameScript.instance.skierPlayer.frame;
			// Without lastUserId the next launch registers a new guest, Guest 2, whose opponent is
			// Guest 1 with the race just recorded.
			PlayerPrefs.DeleteKey("lastUserId");
			game.Relaunch();
			game.ToMainView("NorwegianFemale");
			Assert.Equal("Guest 2", game.Shown("label LeftName: "));
			Assert.Equal("Guest 1", game.Shown("label RightName: "));

			game.Run("tap ButtonMainViewPlay", "wait 0.2");
			Assert.Equal("LoadingView", game.Shown("view: "));
			game.Run("wait 0.8");
			// The loading view is up at 0.2 s. Two seconds after Play the countdown reads 3, and
			// each further second shows the next value up to GO.
			foreach (string count in new[] { "3", "2", "1", Localization.Get("GO") }) {
				game.Run("wait 1");
				Assert.Equal(count, game.Shown("label Countdown: "));
			}
			Skier player = GameScript.instance.skierPlayer;
			Skier opponent = GameScript.instance.skierOpponent;
			Assert.Same(GameScript.instance.skierOpponentMale, opponent);
			Assert.Equal(Skier.State.racing, opponent.state);
			game.Drive();
			game.Run("wait 1");
			Assert.Equal(new[] { "finish", "win" }, player.animator.GetTriggers().Skip(player.animator.GetTriggers().Length - 2));
			Assert.Equal(1, player.GetRaceData().lane);
			game.Run("wait 2");
			Assert.Equal(Skier.State.finished, opponent.state);
			// The replay runs exactly as many frames as the recorded race.
			Assert.Equal(recordedFrames, opponent.frame);

			string recorded = ServerManager.instance.opponentInfo.racedataAsJson;
			// Null members are left out of the JSON: the text holds no null, yet decoded events
			// can have a null l.
			Assert.DoesNotContain("null", recorded);
			RaceData data = Json.decode<RaceData>(recorded);
			Assert.Equal(0, data.lane);
			// Events that carry both l and v are snapshots taken every 100 frames, so frames 100,
			// 200 and 300 give differences of 100 and 100. At least one snapshot is needed,
			// because Repeat throws on a count of -1.
			int[] snapshots = data.inputEvents.Where(e => e.l != null && e.v != null).Select(e => e.f).ToArray();
			Assert.Equal(Enumerable.Repeat(100, snapshots.Length - 1), snapshots.Skip(1).Select((f, i) => f - snapshots[i]));
			// There is also an event with p of 0 and no l, so not every event is a snapshot.
			Assert.Contains(data.inputEvents, e => e.p == 0 && e.l == null);
		}
	}

	[Fact]
	public void RestartButtonExitsBeforeTheStartAndRestartsDuringTheRace() {
		using (Harness game = new Harness()) {
			game.ToMainView();
			// Three seconds after Play the race hasn't started, so Restart goes back to the main
			// view. During the race it starts over at frame 0 without the loading view, and one
			// second later the countdown reads 2.
			game.Run("tap ButtonMainViewPlay", "wait 3", "tap ButtonRestart", "wait 1");
			Assert.Equal("MainView", game.Shown("view: "));
			game.Run("tap ButtonMainViewPlay", "wait 6", "hold", "wait 2");
			Skier player = GameScript.instance.skierPlayer;
			Assert.True(player.frame > 0);
			game.Run("release", "tap ButtonRestart", "wait 1");
			Assert.Equal("IngameView", game.Shown("view: "));
			Assert.Equal(0, player.frame);
			Assert.Equal(Skier.State.starting, player.state);
			Assert.Equal("2", game.Shown("label Countdown: "));
		}
	}

	[Fact]
	public void FinishSendsTheRaceThenShowsResultAndCountsTheMedal() {
		using (Harness game = new Harness()) {
			game.ToMainView();
			game.Run("tap ButtonMainViewPlay", "wait 6");
			// Only output printed after this point is searched, so the POST lines compared are
			// those of this finish.
			int start = game.Output.Length;
			game.Drive();
			game.Run("wait 2");
			string requests = game.Output.Substring(start);
			Assert.True(requests.IndexOf("POST get_country_stats.php") < requests.IndexOf("POST finish_race.php user_id=1&opponent_id=-1"));
			Assert.Equal("ResultView", game.Shown("view: "));
			Skier player = GameScript.instance.skierPlayer;
			// A frame is 0.02 s, so 3000 frames give 60 s, shown as 1:00.00.
			Assert.Equal(IngameViewController.ConvertTime(player.frame * 0.02f), game.Shown("label LeftTime: "));
			Assert.StartsWith("-", game.Shown("label LeftTimeDiff: "));
			Assert.Equal(Color.green, Harness.Get<UILabel>("LeftTimeDiff").color);
			Assert.Null(game.Shown("label RightTimeDiff: "));
			Assert.Equal("0", game.Shown("label LeftMedals: "));
			Assert.Equal("medal_small_swe", game.Shown("sprite LeftMedal: "));
			Assert.Equal("ribbon_swe", game.Shown("sprite RightRibbon: "));
			Assert.Equal("medal_giant", game.Shown("sprite GiantMedal: "));
			Assert.NotNull(game.Shown("label NewPersonalBest: "));
			Assert.Equal("0", game.Shown("label SwedishScore: "));
			// The medal count and the Swedish score step up from 0 to 1 only after 2.5 s more.
			game.Run("wait 2.5");
			Assert.Equal("1", game.Shown("label LeftMedals: "));
			Assert.Equal("1", game.Shown("label SwedishScore: "));
			// The stored time is in centiseconds, twice the frame count: 3000 frames store 6000.
			Assert.Equal(player.frame * 2, ServerManager.instance.userInfo.time);
		}
	}

	[Fact]
	public void HighscoreViewListsTodaysTimesOrMedalsThenGoesOn() {
		using (Harness game = new Harness()) {
			game.ToMainView();
			game.PlayRace();
			game.Run("wait 2.5", "tap ButtonResultContinue", "wait 1");
			Assert.Equal("HighscoreView", game.Shown("view: "));
			// Shown also reads button lines. A listed but disabled button prints (disabled) after
			// its name, and a button that isn't listed gives null.
			Assert.Equal("(disabled)", game.Shown("tap ButtonDailyTimes"));
			Assert.Equal("1. Guest 1", game.Shown("label Name: "));
			Assert.Equal(IngameViewController.ConvertTime(ServerManager.instance.userInfo.time), game.Shown("label Time: "));
			Assert.NotNull(game.Shown("tap ButtonJoinFromHighscore"));
			Assert.Null(game.Shown("tap ButtonRules"));
			game.Run("tap ButtonOverallMedals", "wait 0.5");
			Assert.Equal("1", game.Shown("label Medals: "));
			Assert.Null(game.Shown("label Time: "));
			Assert.Equal(1, PlayerPrefs.GetInt("highscoreState"));
			game.Run("tap ButtonHighscoreContinue", "wait 1");
			Assert.Equal("FacebookView", game.Shown("view: "));
			Assert.Equal(Localization.Get("facebook-text"), game.Shown("label FacebookText: ").Replace("\\n", "\n"));
		}
	}

	[Fact]
	public void WinnerIsTheOneWhoFinishedOrTheFewerFrames() {
		using (Harness game = new Harness()) {
			GameScript script = GameScript.instance;
			Skier player = script.skierPlayer = script.skierPlayerMale;
			Skier opponent = script.skierOpponent = script.skierOpponentMale;
			// Sets both skiers' state and frame count, then asks GetWinner. A finished skier beats
			// one still racing or finishing whatever the frames, and two finished skiers are split
			// by the fewer frames. A tie, or no finisher at all, gives null.
			Func<Skier.State, int, Skier.State, int, Skier> winner = (playerState, playerFrame, opponentState, opponentFrame) => {
				player.state = playerState;
				player.frame = playerFrame;
				opponent.state = opponentState;
				opponent.frame = opponentFrame;
				return script.GetWinner();
			};
			Assert.Same(player, winner(Skier.State.finished, 900, Skier.State.racing, 800));
			Assert.Same(opponent, winner(Skier.State.finishing, 800, Skier.State.finished, 900));
			Assert.Same(player, winner(Skier.State.finished, 800, Skier.State.finished, 900));
			Assert.Same(opponent, winner(Skier.State.finished, 900, Skier.State.finished, 800));
			Assert.Null(winner(Skier.State.finished, 900, Skier.State.finished, 900));
			Assert.Null(winner(Skier.State.racing, 900, Skier.State.racing, 800));
		}
	}

	[Fact]
	public void FinishingSkierThatStopsShortFinishesWithoutARaceResult() {
		using (Harness game = new Harness()) {
			game.ToMainView();
			Skier player = GameScript.instance.skierPlayer;
			int triggers = player.animator.GetTriggers().Length;
			// Forced into finishing at a speed of 0.4, the skier stops short and turns finished
			// without the finish event or any new animator trigger.
			player.state = Skier.State.finishing;
			player.velocity = Vector3.forward * 0.4f;
			game.Run("wait 2");
			Assert.Equal(Skier.State.finished, player.state);
			Assert.DoesNotContain("event Race finish", FlurryAndroid.records);
			Assert.Equal(triggers, player.animator.GetTriggers().Length);

			Track track = Track.instance;
			// Swaps x and z of every track point. The skier is then placed at point 297 with its
			// starting offset from the track, facing point 298, so at speed 10 it is still
			// finishing after 0.1 s and has finished, with the finish event, 1.5 s later.
			track.positions = track.positions.Select(p => new Vector3(p.z, p.y, p.x)).ToArray();
			player.Reset();
			Vector3 side = player.transform.position - track.positions[0];
			player.transform.position = track.positions[297] + side;
			player.transform.LookAt(track.positions[298] + side);
			player.index = 297;
			player.state = Skier.State.finishing;
			player.velocity = player.transform.forward * 10;
			game.Run("wait 0.1");
			Assert.Equal(Skier.State.finishing, player.state);
			game.Run("wait 1.5");
			Assert.Equal(Skier.State.finished, player.state);
			Assert.Contains("event Race finish", FlurryAndroid.records);
		}
	}
}
