/*
 * On click, opens a Facebook feed dialog for the localized share link. When there is no Facebook
 * session or no stored Facebook id, it first logs in and registers with the server. The login
 * result handlers are attached just before the login call and detached on either outcome. The
 * registering flag stops a second success from starting another registration while one is running.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// This class implements sharing on Facebook.
/// Attach it to a UIButton for sharing.
/// </summary>
public class ButtonFacebookShare : MonoBehaviour
{
    bool registering;

    void OnClick ()
    {
        Debug.Log("ButtonFacebookShare->OnClick");
        // Both a live session and a Facebook id on the server user are needed; if either is
        // missing, the user goes through login and registration first.
        if (!FB.IsLoggedIn || string.IsNullOrEmpty(ServerManager.instance.userInfo.facebook_id))
        {
            Login();
        }
        else
        {
            AnalyticsManager.logEvent("Facebook Share");
            ShowShareDialog();
        }
    }

    void ShowShareDialog()
    {
        Debug.Log("ButtonFacebookShare->ShowShareDialog");
        FB.Feed(string.Empty, Localization.Get("fb-share-link"), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, null);
    }

    public void Login ()
    {
        Debug.Log("ButtonFacebookShare->Login");
        LoginServiceManager.OnLoginToFacebookSucceeded += HandleOnLoginToFacebookSucceeded;
        LoginServiceManager.OnLoginToFacebookFailed += HandleOnLoginToFacebookFailed;
        LoginServiceManager.instance.LoginToFacebook(FB.IsLoggedIn);
    }

    void HandleOnLoginToFacebookSucceeded(LoginServiceManager.LoginServiceType loginServiceType)
    {
        Debug.Log("ButtonFacebookShare->HandleOnLoginToFacebookSucceeded");
        LoginServiceManager.OnLoginToFacebookSucceeded -= HandleOnLoginToFacebookSucceeded;
        LoginServiceManager.OnLoginToFacebookFailed -= HandleOnLoginToFacebookFailed;
        if (!registering)
        {
            registering = true;
            StartCoroutine(Register());
        }
    }

    void HandleOnLoginToFacebookFailed(LoginServiceManager.LoginServiceType loginServiceType, string error)
    {
        Debug.Log("ButtonFacebookShare->HandleOnLoginToFacebookFailed");
        LoginServiceManager.OnLoginToFacebookSucceeded -= HandleOnLoginToFacebookSucceeded;
        LoginServiceManager.OnLoginToFacebookFailed -= HandleOnLoginToFacebookFailed;
    }

    IEnumerator Register ()
    {
        Debug.Log("ButtonFacebookShare->Register");
        FacebookUser me = LoginServiceManager.instance.facebookMeResult;
        // Waits for the server registration to finish before clearing the flag and showing the
        // dialog.
        yield return StartCoroutine(ServerManager.instance.RegisterWithFacebookCR(me.first_name, me.last_name, me.id));
        registering = false;
        ShowShareDialog();
    }
}
