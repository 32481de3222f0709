/*
 * Drives the Facebook sign-up screen: Login asks the login service to sign in, and on success
 * registers the user with the game server using the returned first name, last name and id, then
 * moves on. Both result handlers unsubscribe from both events, so each attempt subscribes exactly
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookViewController : MonoBehaviour {

	public static FacebookViewController instance;

	public UILabel textLabel;

	/// <summary>
	/// True from Login until the sign-in fails or server registration returns; Login does nothing
	/// while it is set, which stops duplicate subscriptions.
	/// </summary>
	bool registering;

	void Awake() {
		instance = this;
	}

	public void SetText (string txt) {
		textLabel.text = Localization.Get(txt);
	}

	public void Login() {
		if(!registering) {
			registering = true;
			Debug.Log("FacebookViewController->Login");
			LoginServiceManager.OnLoginToFacebookSucceeded += HandleOnLoginToFacebookSucceeded;
			LoginServiceManager.OnLoginToFacebookFailed += HandleOnLoginToFacebookFailed;
			LoginServiceManager.instance.LoginToFacebook(false);
		}
	}

	void HandleOnLoginToFacebookSucceeded (LoginServiceManager.LoginServiceType loginServiceType) {
		Debug.Log("FacebookViewController->HandleOnLoginToFacebookSucceeded");
		LoginServiceManager.OnLoginToFacebookSucceeded -= HandleOnLoginToFacebookSucceeded;
		LoginServiceManager.OnLoginToFacebookFailed -= HandleOnLoginToFacebookFailed;
		StartCoroutine(Register());
	}

	void HandleOnLoginToFacebookFailed (LoginServiceManager.LoginServiceType loginServiceType, string error) {
		Debug.Log("FacebookViewController->HandleOnLoginToFacebookFailed");
		LoginServiceManager.OnLoginToFacebookSucceeded -= HandleOnLoginToFacebookSucceeded;
		LoginServiceManager.OnLoginToFacebookFailed -= HandleOnLoginToFacebookFailed;
		registering = false;
	}

	IEnumerator Register () {
		Debug.Log("FacebookViewController->Register");
		var me = LoginServiceManager.instance.facebookMeResult;
		// Waits for the server registration to complete before clearing the flag and leaving the
		// screen.
		yield return StartCoroutine(ServerManager.instance.RegisterWithFacebookCR(me.first_name, me.last_name, me.id));

		registering = false;
		Close();
	}

	public void Close() {
		StartCoroutine(ContinueCR());
	}

	IEnumerator ContinueCR () {
		// The join view opens only when this userInfo id is empty and the preference is exactly
		// "true"; otherwise the matched opponent is fetched before the main view opens.
		if(string.IsNullOrEmpty(ServerManager.instance.userInfo.schibsted_id) && PlayerPrefs.GetString("show-schibsted-login") == "true") {
			Menus.instance.ShowSlidingLeft(Menus.instance.joinView);
		} else {
			GetMatchedOpponentResponse response = null;
			yield return StartCoroutine(ServerManager.instance.GetMatchedOpponentCR((value) => {
				response = value;
			}));
			Menus.instance.ShowSlidingLeft(Menus.instance.mainView);
		}
	}

}
