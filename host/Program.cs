using System;
using UnityEngine;

/// <summary>
/// The start, in place of the Unity player: dotnet run --project host -- [--server URL]
/// [--scene Splash|Main|Road] [--development] [--edit] [--prefs FILE], then one command a line.
/// </summary>
public static class Program {
	public static int Main(string[] args) {
		string scene = "Splash";
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
				case "--server":
					Scenes.serverUrl = args[++i].EndsWith("/") ? args[i] : args[i] + "/";
					break;
				case "--scene":
					scene = args[++i];
					break;
				case "--development":
					Debug.isDebugBuild = true;
					break;
				case "--edit":
					Application.isPlaying = false;
					break;
				case "--prefs":
					PlayerPrefs.file = args[++i];
					break;
				default:
					Console.Error.WriteLine("usage: Host [--server URL] [--scene Splash|Main|Road] [--development] [--edit] [--prefs FILE]");
					return 2;
			}
		}
		Scenes.Register();
		Engine.LoadScene(scene);
		Engine.Frame();
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) Commands.Execute(line);
		PlayerPrefs.Save();
		return 0;
	}
}
