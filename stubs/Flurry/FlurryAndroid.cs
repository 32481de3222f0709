// Stands in for the Flurry analytics plug-in for Android, which can't be had here: it records the
// sessions, events and errors it is given and prints each.
using System;
using System.Collections.Generic;
using System.Linq;

public static class FlurryAndroid {
	public static List<string> records = new List<string>();

	static void Record(string entry) {
		records.Add(entry);
		Console.WriteLine("Flurry: " + entry);
	}

	public static void onStartSession(string apiKey, bool enableLogging, bool enableTestAds) {
		Record("session " + apiKey);
	}

	public static void logEvent(string eventName) {
		Record("event " + eventName);
	}

	public static void logEvent(string eventName, bool isTimed) {
		Record((isTimed ? "timed event " : "event ") + eventName);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters) {
		logEvent(eventName, parameters, false);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) {
		Record((isTimed ? "timed event " : "event ") + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
	}

	public static void onError(string errorId, string message, string errorClass) {
		Record("error " + errorId + ": " + message);
	}
}
