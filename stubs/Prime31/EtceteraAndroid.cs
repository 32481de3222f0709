// Stands in for Prime31's Etcetera plug-in for Android (native alerts and web views), which can't be had
// here: an alert is printed and stays open until the host answers it; a web view prints its URL.
using System;

public static class EtceteraAndroid {
	/// <summary>The open alert as printed, or null when no alert is open.</summary>
	public static string openAlert;
	static string openAlertButton;

	public static void showAlert(string title, string message, string positiveButton) {
		openAlert = title + " - " + message + " [" + positiveButton + "]";
		openAlertButton = positiveButton;
		Console.WriteLine("Alert: " + openAlert);
	}

	public static void showCustomWebView(string url, bool disableTitle, bool disableBackButton) {
		Console.WriteLine("WebView: " + url);
	}

	/// <summary>Closes the open alert with its button, or cancels it; false when none is open.</summary>
	public static bool AnswerAlert(bool clicked) {
		string button = openAlertButton;
		if (openAlert == null) return false;
		openAlert = null;
		EtceteraAndroidManager.AlertClosed(clicked ? button : null);
		return true;
	}
}

public static class EtceteraAndroidManager {
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;

	internal static void AlertClosed(string button) {
		if (button != null) {
			if (alertButtonClickedEvent != null) alertButtonClickedEvent(button);
		}
		else if (alertCancelledEvent != null) {
			alertCancelledEvent();
		}
	}
}
