using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh run of the game for one test: its own game server stand-in on a free loopback port, its
/// own prefs file, the host's scenes and commands, and the printed output captured.
/// </summary>
public sealed class Harness : IDisposable {
	public readonly int port = FreePort();
	public readonly string localizationFolder = Directory.CreateTempSubdirectory().FullName;
	public GameServer server;
	readonly string prefsFile = Path.GetTempFileName();
	readonly TextWriter originalOut = Console.Out;
	readonly StringWriter output = new StringWriter();

	public Harness(string scene = "Main", bool withServer = true) {
		Console.SetOut(TextWriter.Synchronized(output));
		File.Delete(prefsFile);
		if (withServer) StartServer();
		Scenes.serverUrl = "http://127.0.0.1:" + port + "/";
		Application.systemLanguage = SystemLanguage.Swedish;
		Debug.isDebugBuild = false;
		FB.accountFile = Path.Combine(AppContext.BaseDirectory, "account.json");
		FB.Logout();
		Relaunch(scene);
	}

	static int FreePort() {
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public void StartServer() {
		server = new GameServer(port, localizationFolder);
		server.Start();
	}

	/// <summary>Quits the game (prefs saved) and starts it again at the given scene, as a new process would.</summary>
	public void Relaunch(string scene = "Main") {
		if (Engine.sceneName != null) PlayerPrefs.Save();
		Engine.Reset();
		Application.isPlaying = true;
		PlayerPrefs.file = prefsFile;
		FB.deepLink = string.Empty;
		FlurryAndroid.records.Clear();
		EtceteraAndroid.AnswerAlert(false);
		Scenes.Register();
		if (scene != null) Engine.LoadScene(scene);
	}

	public string Output {
		get { return output.ToString(); }
	}

	/// <summary>Runs the host's commands, one a line, and answers what they printed.</summary>
	public string Run(params string[] commands) {
		int start = output.GetStringBuilder().Length;
		foreach (string command in commands) Commands.Execute(command);
		return output.ToString().Substring(start);
	}

	public string Screen() {
		return Run("screen");
	}

	/// <summary>A new player taps a country and gender button and lands in the tutorial.</summary>
	public void RegisterGuest(string button = "SwedishMale") {
		Run("wait 2", "tap " + button, "wait 4");
		Assert.Contains("view: TutorialView", Screen());
	}

	/// <summary>Holds, and pumps in the pump section, until the player's skier has finished; answers the game time taken.</summary>
	public float Drive() {
		float start = Time.time;
		bool pressed = false;
		Skier skier = GameScript.instance.skierPlayer;
		while (skier.state != Skier.State.finished && Time.time - start < 200) {
			bool press = skier.index > 215 && skier.index < 264 ? !pressed : true;
			if (press != pressed) Run(press ? "hold" : "release");
			pressed = press;
			Run("wait 0.1");
		}
		Run("release");
		return Time.time - start;
	}

	/// <summary>Registers, rides the tutorial, skips Facebook and join, and stands in the main view.</summary>
	public void ToMainView(string button = "SwedishMale") {
		RegisterGuest(button);
		Drive();
		Run("wait 2", "tap ButtonFacebookX", "wait 2", "tap ButtonJoinX", "wait 2");
		Assert.Contains("view: MainView", Screen());
	}

	/// <summary>Plays a race from the main view to the result view.</summary>
	public void PlayRace() {
		Run("tap ButtonMainViewPlay", "wait 6");
		Drive();
		Run("wait 4");
		Assert.Contains("view: ResultView", Screen());
	}

	/// <summary>The rest of the screen's first line that starts with the prefix, or null.</summary>
	public string Shown(string prefix) {
		Match match = Regex.Match(Screen(), "^" + Regex.Escape(prefix) + "(.*)$", RegexOptions.Multiline);
		return match.Success ? match.Groups[1].Value.Trim() : null;
	}

	public static T Get<T>(string name) where T : Component {
		return Engine.Find(name).GetComponent<T>();
	}

	public void Dispose() {
		Engine.Reset();
		if (server != null) server.Stop();
		Console.SetOut(originalOut);
		File.Delete(prefsFile);
		Directory.Delete(localizationFolder, true);
	}
}
