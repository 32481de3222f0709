/*
 * Handles Facebook sign-in and the friend lookup. Awake initializes the SDK. A login, interactive
 * or silent on an existing session, leads to a /me request. The decoded profile is cached,
 * recorded as the last login type and announced before /me/friends is requested. The friend reply
 * is reduced to the ids of friends who have the app installed, and listeners hear about it only
 * when that id list changed. A failed /me request raises the failed event, while friend-list
 * failures are only logged.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;
using Prime31;

public class LoginServiceManager : MonoBehaviour {

    public delegate void LoginSucceededDelegate(LoginServiceType loginServiceType);
    public delegate void GetFriendsSucceededDelegate(string user_ids);
    public delegate void LoginFailedDelegate(LoginServiceType loginServiceType, string error);
    public static event LoginSucceededDelegate OnLoginToDefaultServiceSucceeded;
    public static event GetFriendsSucceededDelegate OnGetDefaultServiceFriendsSucceeded;
    public static event LoginFailedDelegate OnLoginToDefaultServiceFailed;


    public static event LoginSucceededDelegate OnLoginToFacebookSucceeded;
    public static event GetFriendsSucceededDelegate OnGetFacebookFriendsSucceeded;
    public static event LoginFailedDelegate OnLoginToFacebookFailed;


    public delegate void FacebookInviteDelegate(string recipents);
    public static event FacebookInviteDelegate OnFacebookInviteSucceeded;

    public FacebookUser facebookMeResult;

    public static LoginServiceManager instance;

    public LoginServiceType lastLoginServiceType;

    public enum LoginServiceType {
        none,
        googleplay,
        gamecenter,
        gamecircle,
        facebook
    }


    /// <summary>
    /// Ids of installed friends from the latest successful friends reply; each such reply replaces
    /// the whole list.
    /// </summary>
    public List<string> facebookFriendsIds = new List<string>();


    void Awake() {
        instance = this;

        FB.Init(OnFacebookInitComplete);
    }

    void OnFacebookInitComplete() {
        Debug.Log("LoginServiceManager->OnInitComplete", this);
    }

    public void LoginToDefaultService(bool silently) {
        Debug.Log("LoginServiceManager->LoginToDefaultService");
    }

    public void LogoutDefaultService() {
        Debug.Log("LoginServiceManager->LogoutDefaultService", this);
    }

    public void LoginToFacebook(bool silently) {
        Debug.Log("LoginServiceManager->LoginToFacebook", this);
        // Silent login never prompts: with no existing session nothing happens and no event fires.
        if (!silently) {
            FB.Login("user_friends", OnLoginToFacebook);
        }
        else if (FB.IsLoggedIn) {
            // Passes null because the callback ignores its argument and only starts the /me
            // request.
            OnLoginToFacebook(null);
        }
    }

    public void LogoutFacebook() {
        Debug.Log("LoginServiceManager->LogoutFacebook", this);

        FB.Logout();

        // Only the cached profile is cleared; lastLoginServiceType keeps its value.
        facebookMeResult = null;
    }

    private void OnLoginToFacebook(FBResult result) {
        Debug.Log("LoginServiceManager->OnLoginToFacebook", this);

        // The login result itself isn't checked; success or failure is decided by the /me reply.
        FB.API("/me", HttpMethod.GET, HandleFacebookGetMe);
    }

    private void HandleFacebookGetMe(FBResult result) {
        // Either an error or an empty body counts as a failed login.
        if (!string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.Text)) {
            Debug.Log("LoginServiceManager->VIKTIGT! ERROR: " + result.Error);
            if (OnLoginToFacebookFailed != null) {
                OnLoginToFacebookFailed(LoginServiceType.facebook, result.Error);
            }
        }
        else {
            if (!string.IsNullOrEmpty(result.Text)) {
                // Login success
                facebookMeResult = Json.decode<FacebookUser>(result.Text);
                Debug.Log("LoginServiceManager->HandleFacebookGetMe result: " + facebookMeResult, this);
                // Set before the success event so listeners can read which service logged in.
                lastLoginServiceType = LoginServiceType.facebook;
                if (OnLoginToFacebookSucceeded != null) {
                    OnLoginToFacebookSucceeded(LoginServiceType.facebook);
                }

                // Get Facebook friends
                Dictionary<string, string> facebookMyAppFriendsQueries = new Dictionary<string, string>();
                // The installed field is requested so the reply can be filtered to friends who use
                // the app; at most 50 are asked for.
                facebookMyAppFriendsQueries.Add("fields", "installed,name,first_name,last_name");
                facebookMyAppFriendsQueries.Add("limit", "50");
                FB.API("/me/friends", HttpMethod.GET, HandleFacebookGetFriends, facebookMyAppFriendsQueries);
            }
        }
    }

    private void HandleFacebookGetFriends(FBResult result) {
        if (!string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.Text)) {
            Debug.Log("LoginServiceManager->VIKTIGT! ERROR: " + result.Error);

            // Getting friends failed
            Debug.Log("LoginServiceManager->HandleFacebookGetFriends, error: " + result.Error + ", result: " + result.Text);
        }
        else {
            if (!string.IsNullOrEmpty(result.Text)) {
                FacebookGetFriendsResponse parsedFriendsList = Json.decode<FacebookGetFriendsResponse>(result.Text);
                // Kept as a joined string so the rebuilt list can be compared with the previous
                // one.
                string oldFriendsIds = string.Join(",", facebookFriendsIds.ToArray());
                facebookFriendsIds.Clear();
                for (int i = 0; i < parsedFriendsList.data.Count; i++) {
                    FacebookUser user = parsedFriendsList.data[i];
                    if (user.installed) {
                        facebookFriendsIds.Add(user.id);
                    }
                }

                // Fire event
                if (OnGetFacebookFriendsSucceeded != null) {
                    string newFriendsIds = string.Join(",", facebookFriendsIds.ToArray());
                    // The string comparison is order-sensitive: e.g. "1,2" against "1,2" fires
                    // nothing, while "2,1" would fire. The list itself is updated even when no one
                    // is listening.
                    if (newFriendsIds != oldFriendsIds) {
                        OnGetFacebookFriendsSucceeded(newFriendsIds);
                    }
                }
            }
        }
    }


}
