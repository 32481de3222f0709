/*
 * Checks start-up behaviour by running scenes in a Harness: the splash sequence with its stored
 * show-vg flag, first-launch player selection at the podium, development-only cache clearing and
 * time speed-up, quitting on Escape, the road follower scene and edit-mode placement in the Main
 * scene. Tests read state through the Shown text and the Screen dump. Several tests set static
 * engine fields such as Debug.isDebugBuild and Application.isPlaying directly to switch behaviour
 * mid-test.
 */
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void SplashShowsVgByStoredFlagThenNextViewThenMain() {
		using (Harness game = new Harness("Splash")) {
			// The flag is stored before any time runs, so the splash reads it at start;
			// relaunching with "false" hides the VG sprite.
			PlayerPrefs.SetString("show-vg", "true");
			game.Run("wait 0.1");
			Assert.Equal("logo_vg", game.Shown("sprite VG: "));
			Assert.Null(game.Shown("sprite NextView: "));
			// The next-view sprite appears by 3 seconds while the scene is still Splash, and Main
			// loads within 2 more seconds.
			game.Run("wait 3");
			Assert.Equal("splash_next", game.Shown("sprite NextView: "));
			Assert.Equal("Splash", game.Shown("scene: "));
			game.Run("wait 2");
			Assert.Equal("Main", game.Shown("scene: "));
			PlayerPrefs.SetString("show-vg", "false");
			game.Relaunch("Splash");
			game.Run("wait 0.1");
			Assert.Null(game.Shown("sprite VG: "));
		}
	}

	[Fact]
	public void FirstLaunchShowsPlayerSelectionAtThePodium() {
		using (Harness game = new Harness()) {
			game.Run("wait 1");
			string screen = game.Screen();
			Assert.Contains("view: ChoosePlayerView", screen);
			foreach (string button in new[] { "SwedishMale", "SwedishFemale", "NorwegianMale", "NorwegianFemale" }) Assert.Contains("tap " + button, screen);
			Assert.Equal(CameraController.State.chooseplayer, CameraController.instance.state);
			Animator podium = Harness.Get<Animator>("Podium");
			// No podium trigger fires in the first second; after the next second exactly one
			// "play" trigger has fired.
			Assert.Empty(podium.GetTriggers());
			game.Run("wait 1");
			Assert.Equal(new[] { "play" }, podium.GetTriggers());
			// The camera must be within one unit of the choose-player offset, taken in the
			// podium's local space.
			Assert.True(Vector3.Distance(Camera.main.transform.position, podium.transform.TransformPoint(CameraController.instance.chooseplayer.offset)) < 1);
		}
	}

	[Fact]
	public void ClearCacheNeedsADevelopmentBuildAndThreeTaps() {
		using (Harness game = new Harness()) {
			game.ToMainView();
			// Taps made before isDebugBuild is set are not counted, so after setting it two taps
			// still do nothing and the third clears the stored lastUserId.
			game.Run("tap ClearCache", "tap ClearCache", "tap ClearCache", "wait 0.1");
			Assert.Equal("MainView", game.Shown("view: "));
			Debug.isDebugBuild = true;
			game.Run("tap ClearCache", "tap ClearCache", "wait 0.1");
			Assert.Equal("MainView", game.Shown("view: "));
			game.Run("tap ClearCache", "wait 0.1");
			Assert.Equal("-1", PlayerPrefs.GetString("lastUserId", "-1"));
			game.Run("wait 1");
			Assert.Equal("ChoosePlayerView", game.Shown("view: "));
		}
	}

	[Fact]
	public void TwoTouchesSpeedUpADevelopmentBuild() {
		using (Harness game = new Harness()) {
			// The fourth space-separated field of the time text stays 1 with two touches until
			// isDebugBuild is set, then reads 10; dropping to one touch restores 1.
			game.Run("touch 2", "wait 0.1");
			Assert.Equal("1", game.Shown("time: ").Split(' ')[3]);
			Debug.isDebugBuild = true;
			game.Run("wait 0.1");
			Assert.Equal("10", game.Shown("time: ").Split(' ')[3]);
			game.Run("touch 1", "wait 0.5");
			Assert.Equal("1", game.Shown("time: ").Split(' ')[3]);
		}
	}

	[Fact]
	public void EscapeQuits() {
		using (Harness game = new Harness()) {
			game.Run("wait 0.1", "key escape");
			Assert.True(Engine.quitRequested);
		}
	}

	[Fact]
	public void RoadFollowerMovesAlongTheSplineWithTheCameraBehind() {
		using (Harness game = new Harness("Road")) {
			game.Run("wait 2");
			RoadScripts road = Harness.Get<RoadScripts>("RoadFollower");
			// The spline is sampled into more than a thousand points, and after 2 seconds the
			// follower is over 40 units from markers[1].
			Assert.True(road.points.Length > 1000);
			Assert.True(Vector3.Distance(road.transform.position, road.markers[1]) > 40);
			SmoothFollowER follow = Camera.main.GetComponent<SmoothFollowER>();
			Assert.Same(road.transform, follow.target);
			Assert.InRange(Vector3.Distance(Camera.main.transform.position, road.transform.position), 5, 15);
			Material surface = Harness.Get<Renderer>("Surface").sharedMaterial;
			// Instantiating a material appends "(Clone)" to its name, so this shows the surface
			// uses its own copy, with alpha 0.8.
			Assert.Equal("surfaceMaterial(Clone)", surface.name);
			Assert.Equal(0.8f, surface.color.a);
		}
	}

	[Fact]
	public void EditModeSnapsSpectatorsAndPreviewsTheCamera() {
		using (Harness game = new Harness(null)) {
			// isPlaying is cleared before Main loads so the scene starts in edit mode.
			Application.isPlaying = false;
			Engine.LoadScene("Main");
			// Spectator1 starts at height 0.5 and is snapped to 0 after the first update; the
			// camera previews the in-front offset at track position 0, and no menu view is shown.
			Assert.Equal(0.5f, Engine.Find("Spectator1").transform.position.y, 3);
			game.Run("wait 0.1");
			Assert.Equal(0f, Engine.Find("Spectator1").transform.position.y, 3);
			Vector3 expected = Track.instance.GetPosition(0) + CameraController.instance.infront.offset;
			Assert.Equal(0f, Vector3.Distance(expected, Camera.main.transform.position), 3);
			Assert.Equal("Main", game.Shown("scene: "));
			Assert.Null(game.Shown("view: "));
		}
	}
}
