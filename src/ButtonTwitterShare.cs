/*
 * Tries the Twitter app URL with a localized message and, if the app does not pause within one
 * second, opens the web share page instead.
 */
using UnityEngine;
using System.Collections;

public class ButtonTwitterShare : MonoBehaviour {

	public UIButton button;
	bool mIsAppLeft;

	void OnClick () {
		StartCoroutine(OpenTwitter());
	}

	IEnumerator OpenTwitter () {
		button.enabled = false;
		mIsAppLeft = false;
		Application.OpenURL("twitter://post?message="+WWW.EscapeURL(Localization.Get("twitter-message")));
		yield return new WaitForSeconds(1f);
		button.enabled = true;
		if (mIsAppLeft) {
			mIsAppLeft = false;
		} else {
			Application.OpenURL("https://twitter.com/home?status="+WWW.EscapeURL(Localization.Get("twitter-message")));
		}
	}

	/// <summary>
	/// Set on any pause callback, whether pausing or resuming.
	/// </summary>
	void OnApplicationPause(bool paused) { mIsAppLeft = true; }
}
