using UnityEngine;
using System.Collections;
using Prime31;
public class JoinViewController : MonoBehaviour {

    #region inspector properties

    public static JoinViewController instance;
        
    public UIButton button;
    public UIButton closeButton;
    public UILabel buttonLabel;
    public UILabel textLabel;

    #endregion

    // Private properties
    private bool clickedOnce;
    private bool checkingDeeplink;
    
    private void Awake() {
        instance = this;
    }


    private void OnEnable() {
        textLabel.text = Localization.Get("join-text");
        buttonLabel.text = Localization.Get("I WANT TO COMPETE");
    }

    /// <summary>
    /// The first click clears the Valroza id and opens the login page. Both buttons stay disabled
    /// until the app resumes or registration ends. Once registration has succeeded, the button
    /// reads "CONTINUE" and a click closes the view.
    /// </summary>
    public void ClickedButton() {
        button.isEnabled = false;
        closeButton.isEnabled = false;

        if (!clickedOnce) {
            clickedOnce = true;
            ServerManager.instance.userInfo.schibsted_id = string.Empty;
            Application.OpenURL(Localization.Get("valroza-login-page-android"));
        }
        else {
            Close();            
        }
        
    }
    
    // Detect when app resumes and has an url set from Valroza Account
    void OnApplicationPause(bool paused) {
        Debug.Log("JoinViewController->OnApplicationPause: " + paused);
        if (!paused) {
            // An empty id means the login page flow is pending, so the deep link is read.
            // Otherwise the buttons are unlocked again.
            if (ServerManager.instance.userInfo != null && string.IsNullOrEmpty(ServerManager.instance.userInfo.schibsted_id)) {
                FB.GetDeepLink(DeeplinkCallback);
            }
            else {
                clickedOnce = false;
                button.isEnabled = true;
                closeButton.isEnabled = true;
            }
        }
    }


    private void DeeplinkCallback(FBResult result) {
        Debug.Log("JoinViewController->DeeplinkCallback result.Text:" + result.Text, this);
        
        string unEscapedText = WWW.UnEscapeURL(result.Text);
        Debug.Log("UnEscaped: " + unEscapedText);

        string userIdValue = ServerManager.GetValueFromUrlParams(unEscapedText, "userId");
        string nameValue = ServerManager.GetValueFromUrlParams(unEscapedText, "name");
        Debug.Log("valrozaName: " + nameValue);
        // If we got a value, try to register
        if (!string.IsNullOrEmpty(userIdValue)) {
            // Keeps a second deep link callback from starting another registration while one is
            // running.
            if (!checkingDeeplink) {
                StartCoroutine(Register(nameValue, userIdValue));
            }
        }
        else {
            // No userId came back, so everything is reset and the player can try again.
            checkingDeeplink = false;
            clickedOnce = false;
            
            button.isEnabled = true;
            closeButton.isEnabled = true;
        }
    }


    public IEnumerator Register(string valrozaName, string valrozaId) {
        checkingDeeplink = true;

        yield return ServerManager.instance.StartCoroutine(ServerManager.instance.RegisterWithSchibstedCR(valrozaName, valrozaId));

        checkingDeeplink = false;

        textLabel.text = Localization.Get("join-succeeded");
        buttonLabel.text = Localization.Get("CONTINUE");

        // Buttons come back only after the server call has completed.
        button.isEnabled = true;
        closeButton.isEnabled = true;
    }


    public void Close() {
        StartCoroutine(ContinueCR());
    }


    private IEnumerator ContinueCR() {
        // We want the opponent even though race is not finished...
        GetMatchedOpponentResponse getMatchedOpponentResult = null;
        yield return (StartCoroutine(ServerManager.instance.GetMatchedOpponentCR(value => {
            getMatchedOpponentResult = value;
        })));
        
        // Reset for next time...
        clickedOnce = false;
        button.isEnabled = true;
        closeButton.isEnabled = true;


        Menus.instance.ShowSlidingLeft(Menus.instance.mainView); 
    }
}
