/*
 * Builds each of the three scenes in code and registers every builder with the engine under its
 * scene name. Small helpers create named objects, add components, and fill the references the game
 * scripts read. BuildMain makes the track first, because its evenly spaced positions place the
 * crowd, spectators, banner, finish and tutorial zones. It then passes those positions to BuildUI.
 * The podium animator made in BuildMain waits in a static field until BuildUI hands it to the
 * player-choice view. BuildRoad stands alone and shapes its own terrain before sampling marker
 * heights from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's three scenes, built in code with the objects and inspector references that the scripts
/// use, in the order Unity would wake them. Registered with the engine so Application.LoadLevel works.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Main replaces this value from --server before any scene is built. BuildMain copies it into
	/// the ServerManager, so a later change does not reach a scene that is already built.
	/// </summary>
	public static string serverUrl = "http://127.0.0.1:5080/";
	/// <summary>
	/// The points are one unit apart, so this count is also the lap length in units. Every index
	/// used by BuildMain and BuildUI must stay below it.
	/// </summary>
	public const int trackLength = 300;
	/// <summary>
	/// BuildMain fills this and BuildUI reads it, so BuildUI has to run after BuildMain.
	/// </summary>
	static Animator podiumAnimator;

	public static void Register() {
		Engine.RegisterScene("Splash", BuildSplash);
		Engine.RegisterScene("Main", BuildMain);
		Engine.RegisterScene("Road", BuildRoad);
	}

	static GameObject Make(string name, Transform parent = null, bool active = true) {
		GameObject go = new GameObject(name);
		// Passing false keeps the local transform as it is, so a child starts at its parent's
		// origin until it is moved.
		if (parent != null) go.transform.SetParent(parent, false);
		// Objects made inactive are switched off straight after creation. View relies on this so
		// that every menu view starts hidden.
		if (!active) go.SetActive(false);
		return go;
	}

	static T Make<T>(string name, Transform parent = null) where T : Component {
		return Make(name, parent).AddComponent<T>();
	}

	static UILabel Label(string name, Transform parent, string text = "") {
		UILabel label = Make<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	static UISprite Sprite(string name, Transform parent, string spriteName) {
		UISprite sprite = Make<UISprite>(name, parent);
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// UIButton is added before the script, so the caller can fetch it from the returned component.
	/// Commands later checks it to refuse taps on disabled buttons.
	/// </summary>
	static T Button<T>(string name, Transform parent) where T : Component {
		GameObject go = Make(name, parent);
		go.AddComponent<UIButton>();
		return go.AddComponent<T>();
	}

	static AudioClip Clip(string name, float length) {
		return new AudioClip { name = name, length = length };
	}

	static AudioClip[] Clips(string name, float length) {
		// The three clips share one length and are named with suffixes 1 to 3, for example step1,
		// step2 and step3.
		return new AudioClip[] { Clip(name + "1", length), Clip(name + "2", length), Clip(name + "3", length) };
	}

	static AudioSource Sound(string name, Transform parent, AudioClip clip, bool loop = false) {
		AudioSource source = Make<AudioSource>(name, parent);
		source.clip = clip;
		source.loop = loop;
		return source;
	}

	static Material NamedMaterial(string name) {
		return new Material { name = name };
	}

	static Terrain MakeTerrain() {
		Terrain terrain = Make<Terrain>("Terrain");
		// The height of 600 is the scale that Hills' normalized heights are measured against.
		terrain.terrainData.size = new Vector3(1000, 600, 1000);
		return terrain;
	}

	/// <summary>Rolling hills up to 30 units high.</summary>
	static void Hills(Terrain terrain) {
		// Each height is 0.025 × (1 + sin(0.3x) × cos(0.2z)), so it lies between 0 and 0.05 of
		// 600, that is 0 to 30 units. Where x is 0 the sine is 0, giving 0.025, or 15 units.
		float[,] heights = new float[65, 65];
		for (int z = 0; z < 65; z++) {
			for (int x = 0; x < 65; x++) heights[z, x] = 0.025f * (1 + Mathf.Sin(x * 0.3f) * Mathf.Cos(z * 0.2f));
		}
		// The grid is written from the terrain's corner, with the array indexed [z, x].
		terrain.terrainData.SetHeights(0, 0, heights);
	}

	static void BuildSplash() {
		SplashController splash = Make<SplashController>("Splash");
		splash.gameObject.AddComponent<UISprite>().spriteName = "splash_logo";
		splash.nextView = Sprite("NextView", splash.transform, "splash_next").gameObject;
		splash.vg = Sprite("VG", splash.transform, "logo_vg").gameObject;
	}

	/// <summary>A closed loop of positions one unit apart, leaving index 0 along +x.</summary>
	public static Vector3[] TrackPositions() {
		// A regular polygon whose sides are one unit long has a circumradius of 0.5 / sin(π / n).
		// With n = 300 that is about 47.75 units, which is what makes neighbouring points exactly
		// one unit apart.
		float radius = 0.5f / Mathf.Sin(Mathf.PI / trackLength);
		Vector3[] positions = new Vector3[trackLength];
		for (int i = 0; i < trackLength; i++) {
			float angle = 2 * Mathf.PI * i / trackLength;
			// The circle is centred at (500, 0, 500) on the flat terrain. Index 0 sits at (500, 0,
			// about 452.25), and as the angle grows x rises first. Every point has y = 0.
			positions[i] = new Vector3(500 + radius * Mathf.Sin(angle), 0, 500 - radius * Mathf.Cos(angle));
		}
		return positions;
	}

	/// <summary>A box over the track from one index to another, both lanes and some snow included.</summary>
	static Collider Zone(string name, Vector3[] positions, int from, int to) {
		// The box bounds the points from index from to index to, both included, flattened to y =
		// 0. from must not exceed to, so a zone cannot wrap past index 0.
		Vector3 min = positions[from];
		Vector3 max = positions[from];
		for (int i = from; i <= to; i++) {
			min = new Vector3(Mathf.Min(min.x, positions[i].x), 0, Mathf.Min(min.z, positions[i].z));
			max = new Vector3(Mathf.Max(max.x, positions[i].x), 0, Mathf.Max(max.z, positions[i].z));
		}
		BoxCollider box = Make<BoxCollider>(name);
		box.transform.position = (min + max) / 2;
		// The bounds are padded by 6 units in x and z and given a height of 10. For indices 0 to
		// 30, x runs 500 to about 528.07 and z about 452.25 to 461.37. That gives a centre near
		// (514.03, 0, 456.81) and a size near (34.07, 10, 15.12).
		box.size = max - min + new Vector3(6, 10, 6);
		return box;
	}

	static CameraState CameraAt(Vector3 offset, float ahead, float offsetHeight) {
		return new CameraState { offset = offset, ahead = ahead, offsetHeight = offsetHeight };
	}

	/// <summary>
	/// All four skiers get the same materials array, indexed 0 to 3. Each skier's sound sources are
	/// child objects, while its animator, renderer, scripts and main particle system sit on the
	/// skier itself.
	/// </summary>
	static Skier MakeSkier(string name, Skier.Owner owner, Material[] materials) {
		GameObject go = Make(name);
		Skier skier = go.AddComponent<Skier>();
		skier.owner = owner;
		skier.animator = go.AddComponent<Animator>();
		// Within the accelerating state, the Pole event is registered at 0.1 and the Step event at
		// 0.3.
		skier.animator.AddEvent("accelerating", 0.1f, "Pole");
		skier.animator.AddEvent("accelerating", 0.3f, "Step");
		skier.skierRenderer = go.AddComponent<Renderer>();
		skier.materialSwe = materials[0];
		skier.materialSweB = materials[1];
		skier.materialNor = materials[2];
		skier.materialNorB = materials[3];
		SkierSound sound = go.AddComponent<SkierSound>();
		sound.skier = skier;
		sound.stepClips = Clips("step", 0.3f);
		sound.poleClips = Clips("pole", 0.3f);
		sound.footClips = Clips("foot", 0.3f);
		sound.speedSource = Sound("SpeedSound", go.transform, Clip("glide", 4), true);
		// The step and pole sources start with the first clip of their set of three.
		sound.stepSource = Sound("StepSound", go.transform, sound.stepClips[0]);
		sound.poleSource = Sound("PoleSound", go.transform, sound.poleClips[0]);
		sound.crashSource = Sound("CrashSound", go.transform, Clip("plough", 3), true);
		sound.windSource = Sound("WindSound", go.transform, Clip("wind", 6), true);
		sound.minSpeed = 2;
		sound.maxSpeed = 12;
		sound.minWind = 8;
		sound.maxWind = 16;
		// The skier's own ParticleSystem is added before SkierParticleController, and the two
		// plough systems are separate child objects.
		go.AddComponent<ParticleSystem>();
		SkierParticleController particles = go.AddComponent<SkierParticleController>();
		particles.skier = skier;
		particles.plowParticleSystems = new ParticleSystem[] { Make<ParticleSystem>("PlowLeft", go.transform), Make<ParticleSystem>("PlowRight", go.transform) };
		return skier;
	}

	static MenuView View(string name, Transform parent) {
		// Views are created inactive through Make, so nothing in a view shows until it is switched
		// on.
		return Make(name, parent, false).AddComponent<MenuView>();
	}

	static VsBarController VsBar(string name, Transform parent) {
		VsBarController bar = Make<VsBarController>(name, parent);
		bar.leftName = Label("LeftName", bar.transform);
		bar.rightName = Label("RightName", bar.transform);
		bar.leftTime = Label("LeftTime", bar.transform);
		bar.rightTime = Label("RightTime", bar.transform);
		bar.leftImage = Sprite("LeftAvatar", bar.transform, "");
		bar.rightImage = Sprite("RightAvatar", bar.transform, "");
		return bar;
	}

	static TweenScale Pulse(UILabel label) {
		// The scale goes from 1.5 back to 1 over 0.3 s. The tween is added disabled, so it plays
		// only once its owner enables it.
		TweenScale tween = label.gameObject.AddComponent<TweenScale>();
		tween.from = Vector3.one * 1.5f;
		tween.to = Vector3.one;
		tween.duration = 0.3f;
		tween.enabled = false;
		return tween;
	}

	static void BuildMain() {
		MakeTerrain();
		Track track = Make<Track>("Track");
		track.positions = TrackPositions();
		track.offset = 0.6f;
		// Every placement below indexes this one array.
		Vector3[] positions = track.positions;

		GameScript game = Make<GameScript>("GameScript");
		Material[] materials = { NamedMaterial("skier_swe"), NamedMaterial("skier_swe_b"), NamedMaterial("skier_nor"), NamedMaterial("skier_nor_b") };
		// The player and opponent pairs differ only in their Owner value. They share the materials
		// array and the skier build.
		game.skierPlayerMale = MakeSkier("PlayerMale", Skier.Owner.player, materials);
		game.skierPlayerFemale = MakeSkier("PlayerFemale", Skier.Owner.player, materials);
		game.skierOpponentMale = MakeSkier("OpponentMale", Skier.Owner.opponent, materials);
		game.skierOpponentFemale = MakeSkier("OpponentFemale", Skier.Owner.opponent, materials);

		Transform podium = Make("Podium").transform;
		// (500, 0, 470) lies inside the loop, about 17.75 units past index 0 towards the centre.
		podium.position = new Vector3(500, 0, 470);
		podiumAnimator = podium.gameObject.AddComponent<Animator>();

		GameObject mainCamera = Make("MainCamera");
		// The camera is tagged MainCamera so it can be found by that tag.
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		CameraController cameraController = mainCamera.AddComponent<CameraController>();
		cameraController.infront = CameraAt(new Vector3(8, 2.5f, 0), 0, 1);
		cameraController.racing = CameraAt(new Vector3(0, 2, -4), 0.5f, 1.5f);
		cameraController.finish = CameraAt(new Vector3(1.5f, 1.5f, 4), 0.5f, 1.5f);
		cameraController.result = CameraAt(new Vector3(0, 1.5f, 3.5f), 0, 1);
		cameraController.helicopter = CameraAt(new Vector3(0, 25, -20), 0, 0);
		cameraController.chooseplayer = CameraAt(new Vector3(0, 1.6f, 5), 0, 1);
		// The camera starts aimed at the male player skier.
		cameraController.target = game.skierPlayerMale.transform;
		cameraController.choosePlayerPodium = podium;

		UIViewport viewport = Make<UIViewport>("UICamera");
		// Both corners are children of the podium, one at (−1, 2, 0) and one at (1, 0, 0), so they
		// move with it.
		viewport.topLeft = Make("ViewportTopLeft", podium).transform;
		viewport.topLeft.localPosition = new Vector3(-1, 2, 0);
		viewport.bottomRight = Make("ViewportBottomRight", podium).transform;
		viewport.bottomRight.localPosition = new Vector3(1, 0, 0);

		BuildSettings buildSettings = Make<BuildSettings>("BuildSettings");
		buildSettings.version = "1.0";
		buildSettings.identifier = "com.example.skirace";
		Make<AnalyticsManager>("AnalyticsManager");
		Make<LoginServiceManager>("LoginServiceManager");
		Make<LanguageManager>("LanguageManager");
		SoundManager sound = Make<SoundManager>("SoundManager");
		sound.introSource = Sound("Intro", sound.transform, Clip("intro", 2));
		sound.musicSource = Sound("Music", sound.transform, Clip("music", 30), true);
		sound.musicEndSource = Sound("MusicEnd", sound.transform, Clip("music_end", 4));
		sound.fanfareSource = Sound("Fanfare", sound.transform, Clip("fanfare", 2));
		sound.mouseClickSource = Sound("MouseClick", sound.transform, Clip("click", 0.2f));
		sound.mouseOverSource = Sound("MouseOver", sound.transform, Clip("over", 0.2f));
		sound.blip1Source = Sound("Blip1", sound.transform, Clip("blip1", 0.3f));
		sound.blip2Source = Sound("Blip2", sound.transform, Clip("blip2", 0.6f));
		sound.cheerSource = Sound("Cheer", sound.transform, Clip("cheer", 3));
		// serverUrl is copied here at build time.
		Make<ServerManager>("ServerManager").baseUrl = serverUrl;
		Make<BackToQuit>("BackToQuit");
		Make<SpeedUp>("SpeedUp");
		Make<SoundTest>("SoundTest");

		SnowController snow = Make<SnowController>("Snow");
		snow.gameObject.AddComponent<ParticleSystem>();
		snow.camera = mainCamera.transform;
		snow.offset = new Vector3(0, 5, 0);
		snow.ahead = 0.5f;
		for (int i = 0; i < 2; i++) {
			Sound("CrowdLoop" + (i + 1), null, Clip("crowd", 12), true).gameObject.AddComponent<CrowdLoopSound>();
			CrowdTriggerSound cheer = Sound("CrowdCheer" + (i + 1), null, Clip("crowd_cheer", 3)).gameObject.AddComponent<CrowdTriggerSound>();
			// Each pass makes a looping crowd source at the world origin and a cheer placed 4
			// units along +z from track index 60 on the first pass and 280 on the second.
			cheer.transform.position = positions[i == 0 ? 60 : 280] + new Vector3(0, 0, 4);
			cheer.minDist = 12;
		}
		for (int i = 0; i < 6; i++) {
			GameObject spectator = Make("Spectator" + (i + 1));
			// Spectators sit at indices 20, 65, 110, 155, 200 and 245. The whole position is
			// scaled by 1.02 and then shifted. Index 20 at (519.42, 0, 456.38) becomes about
			// (529.81, 0, 465.51) and ends near (519.81, 0.5, 455.51).
			spectator.transform.position = positions[20 + i * 45] * 1.02f - new Vector3(10, -0.5f, 10);
			spectator.AddComponent<Renderer>().sharedMaterial = NamedMaterial("spectator");
			spectator.AddComponent<SpectatorAnimationController>().animator = spectator.AddComponent<Animator>();
			spectator.AddComponent<SnapToTerrain>();
		}
		AdBanner banner = Make<AdBanner>("AdBanner");
		banner.gameObject.AddComponent<Renderer>();
		banner.materials = new List<Material> { NamedMaterial("banner_vgsporten"), NamedMaterial("banner_raketspel"), NamedMaterial("banner_skiwax") };
		// The banner is placed 2 units up and 6 units along −z from index 10.
		banner.transform.position = positions[10] + new Vector3(0, 2, -6);
		Make<CountrySpecific>("FlagNorway").language = SystemLanguage.Norwegian;
		Make<CountrySpecific>("FlagSweden").language = SystemLanguage.Swedish;
		FinishTrigger finishTrigger = Make<FinishTrigger>("FinishTrigger");
		finishTrigger.boxCollider = finishTrigger.gameObject.AddComponent<BoxCollider>();
		finishTrigger.transform.position = positions[0];
		// At index 0 the track runs along +x, so the trigger is 1 unit thick in the direction of
		// travel and 6 units wide across z.
		finishTrigger.boxCollider.size = new Vector3(1, 4, 6);
		Make<FinishLine>("FinishLine").transform.position = positions[0];
		Make<Rotate>("WindTurbine").speed = 45;

		// This runs last, after the podium animator is set and the positions exist.
		BuildUI(positions);
	}

	static void BuildUI(Vector3[] positions) {
		Transform root = Make<UIRoot>("UIRoot").transform;

		CountryScoreController score = Make<CountryScoreController>("CountryScore", root);
		score.animator = score.gameObject.AddComponent<Animator>();
		score.swedishFlag = Sprite("SwedishFlag", score.transform, "flag_swe");
		score.norwegianFlag = Sprite("NorwegianFlag", score.transform, "flag_nor");
		score.swedishScore = Label("SwedishScore", score.transform);
		score.norwegianScore = Label("NorwegianScore", score.transform);
		score.scaleSwe = Pulse(score.swedishScore);
		score.scaleNor = Pulse(score.norwegianScore);

		// The two overlays differ only in object name and Type, and both float 2.2 units up.
		foreach (SkierNameOverlay.Type type in new[] { SkierNameOverlay.Type.player, SkierNameOverlay.Type.opponent }) {
			SkierNameOverlay overlay = Make<SkierNameOverlay>(type == SkierNameOverlay.Type.player ? "PlayerName" : "OpponentName", root);
			overlay.type = type;
			overlay.label = overlay.gameObject.AddComponent<UILabel>();
			overlay.offset = 2.2f;
		}

		Menus menus = Make<Menus>("Menus", root);
		// The ease curve runs from 0 to 1 over one unit of time.
		menus.slideAnimationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		menus.popups = new List<MenuView>();

		menus.loadingView = View("LoadingView", menus.transform);
		Sprite("Spinner", menus.loadingView.transform, "loading");

		menus.choosePlayerView = View("ChoosePlayerView", menus.transform);
		menus.choosePlayerView.gameObject.AddComponent<ChoosePlayerViewController>().animator = podiumAnimator;
		// The nested loops make four buttons named by country then gender, for example SwedishMale
		// and NorwegianFemale.
		foreach (ButtonChoosePlayer.Country country in new[] { ButtonChoosePlayer.Country.sweden, ButtonChoosePlayer.Country.norway }) {
			foreach (ButtonChoosePlayer.Gender gender in new[] { ButtonChoosePlayer.Gender.male, ButtonChoosePlayer.Gender.female }) {
				string name = (country == ButtonChoosePlayer.Country.sweden ? "Swedish" : "Norwegian") + (gender == ButtonChoosePlayer.Gender.male ? "Male" : "Female");
				ButtonChoosePlayer button = Button<ButtonChoosePlayer>(name, menus.choosePlayerView.transform);
				button.country = country;
				button.gender = gender;
			}
		}

		menus.tutorialView = View("TutorialView", menus.transform);
		TutorialViewController tutorial = menus.tutorialView.gameObject.AddComponent<TutorialViewController>();
		// Zones cover track indices 0–30, 120–150, 215–264 and 280–290. Each is a top-level object
		// rather than a child of the inactive tutorial view.
		tutorial.pressCollider = Zone("PressZone", positions, 0, 30);
		tutorial.releaseCollider = Zone("ReleaseZone", positions, 120, 150);
		tutorial.pumpCollider = Zone("PumpZone", positions, 215, 264);
		tutorial.endCollider = Zone("EndZone", positions, 280, 290);
		tutorial.pressOverlay = Sprite("PressOverlay", tutorial.transform, "tutorial_press").gameObject.AddComponent<TutorialScreen>();
		tutorial.releaseOverlay = Sprite("ReleaseOverlay", tutorial.transform, "tutorial_release").gameObject.AddComponent<TutorialScreen>();
		tutorial.pumpOverlay = Sprite("PumpOverlay", tutorial.transform, "tutorial_pump").gameObject.AddComponent<TutorialScreen>();
		// The overlays are switched off after creation, so TutorialScreen.Show is what first makes
		// each one visible.
		foreach (TutorialScreen overlay in new[] { tutorial.pressOverlay, tutorial.releaseOverlay, tutorial.pumpOverlay }) overlay.gameObject.SetActive(false);

		menus.mainView = View("MainView", menus.transform);
		menus.mainView.gameObject.AddComponent<MainViewController>();
		Button<ButtonMainViewPlay>("ButtonMainViewPlay", menus.mainView.transform);
		Sprite("Icon", Button<ButtonSoundToggle>("ButtonSoundToggle", menus.mainView.transform).transform, "");
		Sprite("ClearCache", menus.mainView.transform, "logo").gameObject.AddComponent<ClearCache>();
		VsBar("VsBar", menus.mainView.transform);

		menus.ingameView = View("IngameView", menus.transform);
		IngameViewController ingame = menus.ingameView.gameObject.AddComponent<IngameViewController>();
		ingame.timerLabel = Label("Timer", ingame.transform);
		ingame.countdownLabel = Label("Countdown", ingame.transform);
		Button<ButtonRestart>("ButtonRestart", ingame.transform);
		ButtonAccelerate accelerate = Button<ButtonAccelerate>("ButtonAccelerate", ingame.transform);
		accelerate.button = accelerate.GetComponent<UIButton>();

		menus.resultView = View("ResultView", menus.transform);
		ResultViewController result = menus.resultView.gameObject.AddComponent<ResultViewController>();
		result.animator = result.gameObject.AddComponent<Animator>();
		// AnimationFinished is registered on the play state at 2.
		result.animator.AddEvent("play", 2f, "AnimationFinished");
		result.leftTime = Label("LeftTime", result.transform);
		result.leftTimeDiff = Label("LeftTimeDiff", result.transform);
		result.leftMedals = Label("LeftMedals", result.transform);
		result.rightTime = Label("RightTime", result.transform);
		result.rightTimeDiff = Label("RightTimeDiff", result.transform);
		result.rightMedals = Label("RightMedals", result.transform);
		// Only this label starts with text. The other result labels begin empty.
		result.newPersonalBest = Label("NewPersonalBest", result.transform, "NEW PB!");
		result.leftMedalImage = Sprite("LeftMedal", result.transform, "");
		result.rightMedalImage = Sprite("RightMedal", result.transform, "");
		result.leftRibbon = Sprite("LeftRibbon", result.transform, "");
		result.rightRibbonBanner = Sprite("RightRibbon", result.transform, "");
		result.giantMedal = Sprite("GiantMedal", result.transform, "medal_giant").gameObject;
		result.leftMedalScale = Pulse(result.leftMedals);
		result.rightMedalScale = Pulse(result.rightMedals);
		Button<ButtonResultContinue>("ButtonResultContinue", result.transform);
		Button<ButtonFacebookShare>("ButtonFacebookShare", result.transform);
		ButtonTwitterShare twitter = Button<ButtonTwitterShare>("ButtonTwitterShare", result.transform);
		twitter.button = twitter.GetComponent<UIButton>();
		VsBar("ResultVsBar", result.transform);

		menus.highscoreView = View("HighscoreView", menus.transform);
		HighscoreViewController highscore = menus.highscoreView.gameObject.AddComponent<HighscoreViewController>();
		HighscoreStateButton daily = Button<HighscoreStateButton>("ButtonDailyTimes", highscore.transform);
		daily.state = HighscoreViewController.State.dailyTime;
		highscore.dailyTimeButton = daily.GetComponent<UIButton>();
		HighscoreStateButton overall = Button<HighscoreStateButton>("ButtonOverallMedals", highscore.transform);
		overall.state = HighscoreViewController.State.overallMedals;
		highscore.overallMedalsButton = overall.GetComponent<UIButton>();
		highscore.rulesButton = Button<ButtonRules>("ButtonRules", highscore.transform).GetComponent<UIButton>();
		highscore.joinButton = Button<ButtonJoinFromHighscore>("ButtonJoinFromHighscore", highscore.transform).GetComponent<UIButton>();
		highscore.table = Make<UITable>("Table", highscore.transform);
		highscore.listItems = new List<HighscoreListItem>();
		// The ten items are named Item01 to Item10, because the "00" format pads single digits.
		for (int i = 1; i <= 10; i++) {
			HighscoreListItem item = Make<HighscoreListItem>("Item" + i.ToString("00"), highscore.table.transform);
			item.avatarImage = Sprite("Avatar", item.transform, "");
			item.medalImage = Sprite("MedalIcon", item.transform, "");
			item.timeImage = Sprite("TimeIcon", item.transform, "icon_time");
			item.nameLabel = Label("Name", item.transform);
			item.medalsLabel = Label("Medals", item.transform);
			item.timeLabel = Label("Time", item.transform);
			highscore.listItems.Add(item);
		}
		Button<ButtonHighscoreContinue>("ButtonHighscoreContinue", highscore.transform);

		menus.facebookView = View("FacebookView", menus.transform);
		menus.facebookView.gameObject.AddComponent<FacebookViewController>().textLabel = Label("FacebookText", menus.facebookView.transform);
		Button<ButtonFacebookLogin>("ButtonFacebookLogin", menus.facebookView.transform);
		Button<ButtonFacebookX>("ButtonFacebookX", menus.facebookView.transform);

		menus.joinView = View("JoinView", menus.transform);
		JoinViewController join = menus.joinView.gameObject.AddComponent<JoinViewController>();
		join.textLabel = Label("JoinText", join.transform);
		ButtonJoin joinButton = Button<ButtonJoin>("ButtonJoin", join.transform);
		join.button = joinButton.GetComponent<UIButton>();
		join.buttonLabel = Label("JoinButtonLabel", joinButton.transform);
		join.closeButton = Button<ButtonJoinX>("ButtonJoinX", join.transform).GetComponent<UIButton>();

		// This list holds six of the views built above. The tutorial, facebook and join views are
		// created but not added to it.
		menus.views = new List<MenuView> { menus.loadingView, menus.mainView, menus.ingameView, menus.resultView, menus.highscoreView, menus.choosePlayerView };
	}

	static void BuildRoad() {
		Terrain terrain = MakeTerrain();
		Hills(terrain);
		GameObject mainCamera = Make("MainCamera");
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		RoadScripts road = Make<RoadScripts>("RoadFollower");
		road.markers = new Vector3[] {
			new Vector3(100, 0, 100), new Vector3(150, 0, 120), new Vector3(200, 0, 180), new Vector3(260, 0, 200),
			new Vector3(320, 0, 170), new Vector3(380, 0, 200), new Vector3(420, 0, 260)
		};
		// Marker heights are sampled after Hills has shaped the terrain, so each marker's y lands
		// on the hills. Sampling before Hills would leave every marker on flat ground.
		for (int i = 0; i < road.markers.Length; i++) road.markers[i].y = terrain.SampleHeight(road.markers[i]);
		RoadObjectScript roadObject = Make<RoadObjectScript>("RoadObject");
		roadObject.surfaceOpacity = 0.8f;
		MarkerScript marker = Make<MarkerScript>("Marker1");
		marker.objectScript = roadObject;
		// The single MarkerScript sits at the second road marker and points to the RoadObject made
		// just above.
		marker.transform.position = road.markers[1];
		// The surface is a child of the marker, so it takes the marker's position.
		Make<SurfaceScript>("Surface", marker.transform).gameObject.AddComponent<Renderer>();
	}
}
