/*
 * Runs every request from the game client to the game server scripts and keeps the shared player,
 * opponent and race-result state. Each request coroutine follows the same steps: build a
 * checksummed form, POST it with WWW, log it in development builds, decode the JSON, and turn a
 * transport error into code -100 with a localized message. Most calls show a native alert on a
 * server error, wait until the alert is dismissed, then retry by recursion. The retry's outcome
 * replaces the failed one. Start picks the first screen from the saved user id. Login must fill
 * userInfo before matchmaking, race data and finish calls use it. ResultViewController later reads
 * finishRaceResponse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using System;

public class ServerManager : MonoBehaviour
{
	public static ServerManager instance;
	
	/// <summary>
	/// Every endpoint is this prefix plus a script name, such as login.php.
	/// </summary>
	public string baseUrl = "https://game-server.example/scripts002/";

	public string getBaseUrl {
		get {
			return baseUrl;
		}
	}
	
	[HideInInspector]
	public PlayerInfo userInfo;
	[HideInInspector]
	public PlayerInfo opponentInfo;
	[HideInInspector]
	public string secret;
	[HideInInspector]
	public FinishRaceResponse finishRaceResponse;
	
	/// <summary>
	/// "-1" marks "no account yet". Any other value is a user id stored in PlayerPrefs under
	/// "lastUserId" and sent by LoginCR.
	/// </summary>
	private string lastUserId;
	
	/// <summary>
	/// Each flag is set to false just before its alert and polled every frame. The alert handlers
	/// set all of them to true, which releases the waiting retry.
	/// </summary>
	private bool resumeLogin;
	private bool resumeRegisterAsGuest;
	private bool resumeRegisterWithFacebook;
	private bool resumeRegisterWithSchibsted;
	private bool resumeGetMatchedOpponent;
	private bool resumeGetRaceData;
	private bool resumeFinishRace;
	private bool resumeGetHighscore;
	
	private bool isLoggingInWithSPiD;
	
	void Awake()
	{
		instance = this;
		lastUserId = PlayerPrefs.GetString("lastUserId", "-1");
		CameraController.instance.CutToHelicopter();
		
		// The alert events are subscribed once here and are not removed in OnDisable, unlike the
		// handlers below.
		EtceteraAndroidManager.alertButtonClickedEvent += HandleAlertButtonClickedEvent;
		EtceteraAndroidManager.alertCancelledEvent += HandleAlertCancelledEvent;
    }
	
	void OnEnable()
	{
		LanguageManager.OnLoadedLanguage += HandleOnLoadedLanguage;
		LoginServiceManager.OnGetFacebookFriendsSucceeded += HandleOnGetFacebookFriendsSucceeded;
	}
    
    void OnDisable()
    {
        LanguageManager.OnLoadedLanguage -= HandleOnLoadedLanguage;
		LoginServiceManager.OnGetFacebookFriendsSucceeded -= HandleOnGetFacebookFriendsSucceeded;
	}
	
	/// <summary>
	/// The three localized flags are copied into PlayerPrefs and saved, so their values outlive the
	/// session.
	/// </summary>
	void HandleOnLoadedLanguage()
	{
		PlayerPrefs.SetString("show-vg", Localization.Get("show-vg"));
		PlayerPrefs.SetString("show-bridetia", Localization.Get("show-bridetia"));
		PlayerPrefs.SetString("show-schibsted-login", Localization.Get("show-schibsted-login"));
		PlayerPrefs.Save();
	}
	
	void HandleOnGetFacebookFriendsSucceeded(string user_ids)
	{
		StartCoroutine(UpdateFacebookFriendsCR(user_ids));
	}
	
	/// <summary>
	/// Unity runs this as a coroutine. It also restarts itself after a login failure and after
	/// guest registration. With no saved id it shows the choose-player view. Otherwise it logs in,
	/// then routes to one of three views: tutorial on the first login, join view with a message if
	/// the account is flagged, or main view after fetching an opponent.
	/// </summary>
	IEnumerator Start()
	{
		isLoggingInWithSPiD = false;
		
		if (lastUserId == "-1")
		{
			Menus.instance.Show(Menus.instance.choosePlayerView);
			while (Menus.instance.choosePlayerView.state != MenuView.State.appeared)
				yield return null;
		}
		else
		{
			LoginResponse loginResponse = null;
			yield return StartCoroutine(LoginCR(value =>
				{ 
					loginResponse = value;
				}));
			
			yield return new WaitForSeconds(1f);
			
			// LoginCR loops on every error except -1, and for -1 it has already set lastUserId to
			// "-1". So reaching the else branch means the saved account was rejected, and the
			// restarted Start shows the choose-player view.
			if (loginResponse.error == 0)
			{
				if (loginResponse.userinfo.logins == 1)
				{
					Menus.instance.ShowSlidingLeft(Menus.instance.tutorialView);
				}
				else if (loginResponse.userinfo.improper_schibsted_id)
				{
					Menus.instance.ShowSlidingLeft(Menus.instance.joinView);
					JoinViewController.instance.textLabel.text = Localization.Get("improper-schibsted-id");
				}
				else
				{
					GetMatchedOpponentResponse getMatchedOpponentResponse = null;
					yield return StartCoroutine(GetMatchedOpponentCR(value =>
						{ 
							getMatchedOpponentResponse = value;
						}));
					
					Menus.instance.ShowSlidingLeft(Menus.instance.mainView);
				}
			}
			else
			{
				PlayerPrefs.DeleteKey("lastUserId");
				PlayerPrefs.Save();
				StartCoroutine(Start());
			}
		}
	}
    
    /// <summary>
    /// Only development builds log. The URL and the form's debug parameters are joined into one
    /// line.
    /// </summary>
    public void DebugLogPost(string url, string paramUrl)
	{
		if (BuildSettings.isDevelopmentBuild)
			Debug.Log("<color=#4444A0>RSPOST->Post: " + url + paramUrl + "</color>\n\n");
	}
	
	/// <summary>
	/// Always invokes result once, with either success (0), -1, or the outcome of a retry started
	/// from the alert. On success it stores userInfo, persists the id and, if a Facebook id is
	/// linked, starts a silent Facebook login.
	/// </summary>
	public IEnumerator LoginCR(Action<LoginResponse> result)
	{
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("user_id", lastUserId);
		form.AddField("device_type", 2);
		form.AddField("app_version", BuildSettings.instance.version);
		form.AddField("os_version", SystemInfo.operatingSystem);
		form.AddField("platform", SystemInfo.deviceModel);
		
		DebugLogPost(baseUrl + "login.php", form.GetDebugURL());
		WWW www = new WWW(baseUrl + "login.php", form.wwwForm.data, form.getHeaders());
		yield return www;
		if (BuildSettings.isDevelopmentBuild)
			Debug.Log("<color=#338833>" + www.text.Trim() + "</color>: \n\n");
		
		LoginResponse response = new LoginResponse();
		if (string.IsNullOrEmpty(www.error))
		{
			response = Json.decode<LoginResponse>(www.text);
		}
		else
		{
			response.error = -100;
			response.error_desc = Localization.Get("no-internet-text");
		}
		www.Dispose();
		
		if (response.error == 0)
		{
			userInfo = response.userinfo;
			lastUserId = userInfo.user_id;
			PlayerPrefs.SetString("lastUserId", lastUserId);
			
			if (!string.IsNullOrEmpty(userInfo.facebook_id))
				LoginServiceManager.instance.LoginToFacebook(silently: true);
		}
		else if (response.error == -1)
		{
			lastUserId = "-1";
			Start();
		}
		else
		{
			resumeLogin = false;
			ShowAlert("Error: " + response.error, response.error_desc, Localization.Get("TRY AGAIN"));
			while (!resumeLogin)
				yield return null;
			
			// The retry's callback overwrites response, so the caller gets the final result, not
			// the failed attempt.
			yield return  StartCoroutine(LoginCR(value =>
			{
				response = value;
			}));
		}
		result(response);
	}
	
	public void ClickedRegisterAsGuest (int gender, string country_code)
	{
		StartCoroutine(ClickedRegisterAsGuestCR(gender, country_code));
	}
	
	/// <summary>
	/// Logs the analytics event and waits for the loading view to fully appear, then pauses 0.5 s.
	/// Registration returns only after it succeeds. Start is then restarted, and because lastUserId
	/// is now set it follows the login path.
	/// </summary>
	IEnumerator ClickedRegisterAsGuestCR(int gender, string country_code)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("gender", gender.ToString());
		parameters.Add("country_code", country_code);
		AnalyticsManager.logEvent("Register guest", parameters);
		
		Menus.instance.ShowSlidingLeft(Menus.instance.loadingView);
		while (Menus.instance.loadingView.state != MenuView.State.appeared)
			yield return null;
		
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(RegisterAsGuestCR(gender, country_code));
		StartCoroutine(Start());
	}

	/// <summary>
	/// Has no result callback. Success stores and persists the new id. Any failure shows an alert
	/// and repeats the request until it succeeds.
	/// </summary>
	IEnumerator RegisterAsGuestCR(int gender, string country_code)
	{
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("service", "guest");
		form.AddField("gender", gender);
		form.AddField("country_code", country_code);
		
		DebugLogPost(baseUrl + "connect_with_service.php", form.GetDebugURL());
		WWW www = new WWW(baseUrl + "connect_with_service.php", form.wwwForm.data, form.getHeaders());
		yield return www;
		if (BuildSettings.isDevelopmentBuild)
			Debug.Log("<color=#338833>" + www.text.Trim() + "</color>: \n\n");
		
		RegisterResponse response = new RegisterResponse();
		if (string.IsNullOrEmpty(www.error))
			response = Json.decode<RegisterResponse>(www.text);
		else
		{
			response.error = -100;
			response.error_desc = Localization.Get("no-internet-text");
		}
		www.Dispose();
		
		if (response.error == 0)
		{
			lastUserId = response.user_id;
			PlayerPrefs.SetString("lastUserId", lastUserId);
		}
		else
		{
			resumeRegisterAsGuest = false;
			ShowAlert("Error: " + response.error, response.error_desc, Localization.Get("TRY AGAIN"));
			while (!resumeRegisterAsGuest)
				yield return null;
			
			yield return StartCoroutine(RegisterAsGuestCR(gender, country_code));
		}
	}
	
	/// <summary>
	/// Needs userInfo from an earlier login, because it sends the current user_id. On success it
	/// takes the returned id and logs in again, which refreshes userInfo and persists the id.
	/// Failures alert and retry.
	/// </summary>
	public IEnumerator RegisterWithFacebookCR(string firstname, string lastname, string facebook_id)
	{
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("user_id", userInfo.user_id);
		form.AddField("service", "facebook");
		form.AddField("firstname", firstname);
		form.AddField("lastname", lastname);
		form.AddField("facebook_id", facebook_id);
		
		DebugLogPost(baseUrl + "connect_with_service.php", form.GetDebugURL());
		WWW www = new WWW(baseUrl + "connect_with_service.php", form.wwwForm.data, form.getHeaders());
		yield return www;
		if (BuildSettings.isDevelopmentBuild)
			Debug.Log("<color=#338833>" + www.text.Trim() + "</color>: \n\n");
		
		RegisterResponse response = new RegisterResponse();
		if (string.IsNullOrEmpty(www.error))
			response = Json.decode<RegisterResponse>(www.text);
		else
		{
			response.error = -100;
			response.error_desc = Localization.Get("no-internet-text");
		}
		www.Dispose();
		
		if (response.error == 0)
		{
			lastUserId = response.user_id;
			
			LoginResponse loginResponse = null;
			AnalyticsManager.logEvent("Connect Facebook");
			yield return StartCoroutine(LoginCR(value =>
				{ 
					loginResponse = value;
				}));
		}
		else
		{
			resumeRegisterWithFacebook = false;
			ShowAlert("Error: " + response.error, response.error_desc, Localization.Get("TRY AGAIN"));
			while (!resumeRegisterWithFacebook)
				yield return null;
			
			yield return StartCoroutine(RegisterWithFacebookCR(firstname, lastname, facebook_id));
		}
	}
	
	/// <summary>
	/// Follows the same pattern as RegisterWithFacebookCR, with the service, name and id fields
	/// that this registration uses.
	/// </summary>
	public IEnumerator RegisterWithSchibstedCR(string name, string schibsted_id)
	{
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("user_id", userInfo.user_id);
		form.AddField("service", "schibsted");
		form.AddField("name", name);
		form.AddField("schibsted_id", schibsted_id);
		
		DebugLogPost(baseUrl + "connect_with_service.php", form.GetDebugURL());
		WWW www = new WWW(baseUrl + "connect_with_service.php", form.wwwForm.data, form.getHeaders());
		yield return www;
		if (BuildSettings.isDevelopmentBuild)
			Debug.Log("<color=#338833>" + www.text.Trim() + "</color>: \n\n");
		
		RegisterResponse response = new RegisterResponse();
		if (string.IsNullOrEmpty(www.error))
			response = Json.decode<RegisterResponse>(www.text);
		else
		{
			response.error = -100;
			response.error_desc = Localization.Get("no-internet-text");
		}
		www.Dispose();
		
		if (response.error == 0)
		{
			lastUserId = response.user_id;
			
			LoginResponse loginResponse = null;
			AnalyticsManager.logEvent("Connect Schibsted");
			yield return StartCoroutine(LoginCR(value =>
			{
				loginResponse = value;
			}));
		}
		else
		{
			resumeRegisterWithSchibsted = false;
			ShowAlert("Error: " + response.error, response.error_desc, Localization.Get("TRY AGAIN"));
			while (!resumeRegisterWithSchibsted)
				yield return null;
			
			yield return StartCoroutine(RegisterWithSchibstedCR(name, schibsted_id));
		}
	}
	
	public IEnumerator GetMatchedOpponentCR(Action<GetMatchedOpponentResponse> result)
	{
		if (userInfo == null)
			yield break;
		
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("time", userInfo.time);
		form.AddField("user_id", userInfo.user_id);
		
		DebugLogPost(baseUrl + "get_matched_opponent.php", form.GetDebugURL());
		WWW www = new WWW(baseUrl + "get_matched_opponent.php", form.wwwForm.data, form.getHeaders());
		yield return www;
		if (BuildSettings.isDevelopmentBuild)
			Debug.Log("<color=#338833>" + www.text.Trim() + "</color>: \n\n");
		GetMatchedOpponentResponse response = new GetMatchedOpponentResponse();
		if (string.IsNullOrEmpty(www.error))
		{
			response = Json.decode<GetMatchedOpponentResponse>(www.text);
		}
		else
		{
			response.error = -100;
			response.error_desc = Localization.Get("no-internet-text");
		}
		www.Dispose();
		
		if (response.error == 0)
		{
			opponentInfo = response.opponent_info;
		}
		else
		{
			// The fallback opponent has id "-1", localized name and country, gender 1 and lane 1.
			// Lane 1 puts the player in the left column of the results.
			opponentInfo = new PlayerInfo();
			opponentInfo.user_id = "-1";
			opponentInfo.username = Localization.Get("default-opponent-name");
			opponentInfo.country_code = Localization.Get("default-opponent-country-code");
			opponentInfo.gender = 1;
			opponentInfo.lane = 1;
		}
		result(response);
	}
	
	/// <summary>
	/// Asks for race data under opponentInfo.user_id, so opponentInfo must already be set by
	/// GetMatchedOpponentCR.
	/// </summary>
	public IEnumerator GetRaceDataCR()
	{
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("user_id", opponentInfo.user_id);
		
		DebugLogPost(baseUrl + "get_racedata.php", form.GetDebugURL());
		WWW www = new WWW(baseUrl + "get_racedata.php", form.wwwForm.data, form.getHeaders());
		yield return www;
		if (BuildSettings.isDevelopmentBuild)
			Debug.Log("<color=#338833>" + www.text.Trim() + "</color>: \n\n");
		
		GetRaceDataResponse response = new GetRaceDataResponse();
		if (string.IsNullOrEmpty(www.error))
		{
			response = Json.decode<GetRaceDataResponse>(www.text);
		}
		else
		{
			response.error = -100;
			response.error_desc = Localization.Get("no-internet-text");
		}
		www.Dispose();
		
		if (response.error == 0)
		{
			opponentInfo.racedataAsJson = response.racedata;
		}
		else if (response.error == 1)
		{
			// Error 1 is not treated as a failure: the opponent simply gets empty race data and no
			// alert is shown.
			opponentInfo.racedataAsJson = string.Empty;
		}
		else
		{
			resumeGetRaceData = false;
			ShowAlert("Error: " + response.error, response.error_desc, Localization.Get("TRY AGAIN"));
			while (!resumeGetRaceData)
				yield return null;
			
			yield return StartCoroutine(GetRaceDataCR());
		}
	}
	
	/// <summary>
	/// Sends both times, the lane, the recorded race JSON and the start count. On success it
	/// updates userInfo from the outcome. A failure alerts and retries with the same arguments.
	/// </summary>
	public IEnumerator FinishRaceCR(int playerLane, int playerTime, int opponentTime, string racedataAsJson, int starts)
	{
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("user_id", userInfo.user_id);
		form.AddField("opponent_id", opponentInfo.user_id);
		form.AddField("player_time", playerTime);
		form.AddField("opponent_time", opponentTime);
		form.AddField("lane", playerLane);
		form.AddField("racedata", racedataAsJson);
		form.AddField("starts", starts);
		
		DebugLogPost(baseUrl + "finish_race.php", form.GetDebugURL());
		WWW www = new WWW(baseUrl + "finish_race.php", form.wwwForm.data, form.getHeaders());
		yield return www;
		if (BuildSettings.isDevelopmentBuild)
			Debug.Log("<color=#338833>" + www.text.Trim() + "</color>: \n\n");
		
		FinishRaceResponse response = new FinishRaceResponse();
		if (string.IsNullOrEmpty(www.error))
		{
			response = Json.decode<FinishRaceResponse>(www.text);
		}
		else
		{
			response.error = -100;
			response.error_desc = Localization.Get("no-internet-text");
		}
		www.Dispose();
		
		if (response.error == 0)
		{
			if (response.winner_id == userInfo.user_id)
			{
				// On a win the server's medal total replaces the local one. ResultViewController
				// relies on this value already being raised.
				userInfo.gold_medals = response.gold_medals;
				AnalyticsManager.logEvent("Race won");
			}
			else
			{
				AnalyticsManager.logEvent("Race lost");
			}
			
			// A stored time of 0 means no personal best yet, so the first finished race always
			// sets one. The new time is then sent with later matchmaking requests.
			if (response.new_personal_record == 1 || userInfo.time == 0)
			{
				userInfo.time = playerTime;
				AnalyticsManager.logEvent("Race new PR");
			}
		}
		else
		{
			resumeFinishRace = false;
			ShowAlert("Error: " + response.error, response.error_desc, Localization.Get("TRY AGAIN"));
			while (!resumeFinishRace)
				yield return null;
			
			yield return StartCoroutine(FinishRaceCR(playerLane, playerTime, opponentTime, racedataAsJson, starts));
			// The retry has stored its own response.
			yield break;
		}
		// Stored last, so ResultViewController reads the response of the call that succeeded.
		finishRaceResponse = response;
	}
	
	/// <summary>
	/// The server is sent a single placeholder field. There is no alert or retry: result is called
	/// once, with error -100 on a transport failure.
	/// </summary>
	public IEnumerator GetCountryStatsCR(Action<GetCountryStatsResponse> result)
	{
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("empty", "empty");
		
		DebugLogPost(baseUrl + "get_country_stats.php", form.GetDebugURL());
		WWW www = new WWW(baseUrl + "get_country_stats.php", form.wwwForm.data, form.getHeaders());
		yield return www;
		if (BuildSettings.isDevelopmentBuild)
			Debug.Log("<color=#338833>" + www.text.Trim() + "</color>: \n\n");
		
		GetCountryStatsResponse response = new GetCountryStatsResponse();
		if (string.IsNullOrEmpty(www.error))
		{
			response = Json.decode<GetCountryStatsResponse>(www.text);
		}
		else
		{
			response.error = -100;
			response.error_desc = Localization.Get("no-internet-text");
		}
		www.Dispose();
		
		result(response);
	}
	
	/// <summary>
	/// Unlike the other calls, this waits frame by frame until a login sets userInfo, instead of
	/// giving up. Errors alert and retry, and result receives the retry's response.
	/// </summary>
	public IEnumerator GetHighscoreCR(string toplist_type, Action<GetHighscoreResponse> result)
	{
		while (userInfo == null)
			yield return null;
		
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("user_id", userInfo.user_id);
		form.AddField("toplist_type", toplist_type);
		
		DebugLogPost(baseUrl + "get_toplist.php", form.GetDebugURL());
		WWW www = new WWW(baseUrl + "get_toplist.php", form.wwwForm.data, form.getHeaders());
		yield return www;
		if (BuildSettings.isDevelopmentBuild)
			Debug.Log("<color=#338833>" + www.text.Trim() + "</color>: \n\n");
		
		GetHighscoreResponse response = new GetHighscoreResponse();
		if (string.IsNullOrEmpty(www.error))
		{
			response = Json.decode<GetHighscoreResponse>(www.text);
		}
		else
		{
			response.error = -100;
			response.error_desc = Localization.Get("no-internet-text");
		}
		www.Dispose();
		
		if (response.error != 0)
		{
			resumeGetHighscore = false;
			ShowAlert("Error: " + response.error, response.error_desc, Localization.Get("TRY AGAIN"));
			while (!resumeGetHighscore)
				yield return null;
			
			yield return StartCoroutine(GetHighscoreCR(toplist_type, value =>
				{ 
					response = value;
				}));
		}
		result(response);
	}
	
	/// <summary>
	/// Started by the Facebook friends event and skipped without a login. The reply is logged only,
	/// with no decode or retry.
	/// </summary>
	public IEnumerator UpdateFacebookFriendsCR(string facebookFriends)
	{
		if (userInfo == null)
			yield break;
		
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("user_id", userInfo.user_id);
		form.AddField("facebook_friends", facebookFriends);
		
		DebugLogPost(baseUrl + "update_facebook_friends.php", form.GetDebugURL());
		WWW www = new WWW(baseUrl + "update_facebook_friends.php", form.wwwForm.data, form.getHeaders());
		yield return www;
		if (BuildSettings.isDevelopmentBuild)
			Debug.Log("<color=#338833>" + www.text.Trim() + "</color>: \n\n");
		www.Dispose();
	}
	
	/// <summary>
	/// The log message goes under opponentInfo.user_id. There is no alert or retry, and no callback
	/// reports the outcome.
	/// </summary>
	public IEnumerator AddToLogCR(string exceptionString)
	{
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("user_id", opponentInfo.user_id);
		form.AddField("msg", exceptionString);
		
		DebugLogPost(baseUrl + "add_to_log.php", form.GetDebugURL());
		WWW www = new WWW(baseUrl + "add_to_log.php", form.wwwForm.data, form.getHeaders());
		yield return www;
		if (BuildSettings.isDevelopmentBuild)
			Debug.Log("<color=#338833>" + www.text.Trim() + "</color>: \n\n");
		
		Response response = new Response();
		if (string.IsNullOrEmpty(www.error))
		{
			response = Json.decode<Response>(www.text);
		}
		else
		{
			response.error = -100;
			response.error_desc = Localization.Get("no-internet-text");
		}
		www.Dispose();
	}
    
    /// <summary>
    /// Shows a one-button native Android alert. The dismissal comes back through the event handlers
    /// below, not through a return value.
    /// </summary>
    public void ShowAlert(string title, string text, string positiveButton)
	{
		Debug.Log("ShowAlert: " + title + ", " + text);
		EtceteraAndroid.showAlert(title, text, positiveButton);
	}
	
	/// <summary>
	/// Cancelling and pressing the button are handled alike. Every resume flag is set, so every
	/// coroutine currently waiting on an alert retries together.
	/// </summary>
	private void HandleAlertCancelledEvent()
    {
        resumeLogin = true;
		resumeRegisterAsGuest = true;
		resumeRegisterWithFacebook = true;
		resumeRegisterWithSchibsted = true;
		resumeGetMatchedOpponent = true;
		resumeGetRaceData = true;
		resumeFinishRace = true;
		resumeGetHighscore = true;
    }
	
	private void HandleAlertButtonClickedEvent(string obj)
	{
		HandleAlertCancelledEvent();
	}
	
	public static string GetValueFromUrlParams(string url, string key)
	{
		string[] urlItems = url.Split('?');
		string queryString;
		if (urlItems.Length > 1)
			queryString = urlItems[1];
		else
			queryString = url;
		
		string[] queryItems = queryString.Split('&');
		foreach (var queryItem in queryItems)
		{
			string[] keyValue = queryItem.Split('=');
			if (keyValue.Length > 1 && keyValue[0] == key)
				return keyValue[1];
		}
		return null;
	}
}

/// <summary>
/// Filled by Json.decode from server replies, except racedataAsJson, which GetRaceDataCR sets.
/// </summary>
public class PlayerInfo
{
	public string user_id;
	public string username;
	public int gender;
	public string country_code;
	/// <summary>
	/// Personal best, stored in the same integer form that FinishRaceCR receives. 0 means none yet.
	/// </summary>
	public int time;
	/// <summary>
	/// Compared with 1 to decide which results column belongs to the player.
	/// </summary>
	public int lane;
	public int gold_medals;
	public int is_guest;
	public int logins;
	public string facebook_id;
	public string schibsted_id;
	public string racedataAsJson;
	public bool improper_schibsted_id;
}

/// <summary>
/// error 0 means success. -100 is set locally for transport failures. LoginCR treats -1 as an
/// unknown account and GetRaceDataCR treats 1 as no race data.
/// </summary>
public class Response
{
	public int error;
	public string error_desc;
}

public class LoginResponse
	: Response
{
	public PlayerInfo userinfo;
}

public class RegisterResponse
	: Response
{
	public string user_id;
	public string user_name;
}

public class GetMatchedOpponentResponse
	: Response
{
	public PlayerInfo opponent_info;
}

public class GetRaceDataResponse
	: Response
{
	public string racedata;
}

public class FinishRaceResponse
	: Response
{
	/// <summary>
	/// Compared with userInfo.user_id to decide a win, both here and in ResultViewController.
	/// </summary>
	public string winner_id;
	/// <summary>
	/// FinishRaceCR treats 1 as a new record, and ResultViewController shows the label for any
	/// value above 0.
	/// </summary>
	public int new_personal_record;
	public int gold_medals;
}

public class GetCountryStatsResponse
	: Response
{
	public int no;
	public int sv;
}

public class GetHighscoreResponse
	: Response
{
	public List<HighscoreItem> toplist;
}

public class HighscoreItem
{
	public int place;
	public string username;
	public string gender;
	public string country_code;
	public int score;
	public string score_string;
	public string user_id;
}
