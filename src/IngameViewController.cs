/*
 * Runs the in-race screen: enabling it hides the country score, resets the game and, once the
 * in-game menu has fully appeared, counts down and starts the race. Each frame the game's running
 * time is written to the timer label. Finishing plays a cheer and waits for the country scores and
 * then the server's finish call before revealing the score and sliding to the result view. Exiting
 * resets the game and waits for a matched-opponent request before returning to the main view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IngameViewController : MonoBehaviour {

    #region inspector properties

    public static IngameViewController instance;
      
    public UILabel timerLabel;
    public UILabel countdownLabel;

    #endregion

    private void Awake() {
        instance = this;
    }


    private void OnEnable() {

        // Hide score
        CountryScoreController.instance.animator.SetBool("hide", true);

        countdownLabel.text = string.Empty;
                
        // Enabling the view always starts a fresh countdown.
        Restart();
    }

    public void Restart() {
        GameScript.instance.Init();

        StartCoroutine(Init());
    }
        
    public void Exit() {

        GameScript.instance.Init();
        
        StartCoroutine(ExitCR());
    }

    private IEnumerator ExitCR() {
        GetMatchedOpponentResponse response = null;
        yield return (StartCoroutine(ServerManager.instance.GetMatchedOpponentCR(result => {
            response = result;
        })));

        // Show country score
        CountryScoreController.instance.animator.SetBool("hide", false);

        Menus.instance.ShowSlidingRight(Menus.instance.mainView);
    }


    private IEnumerator Init() {

        // Waits frame by frame so the countdown doesn't run while the view is still sliding in.
        while (Menus.instance.ingameView.state != MenuView.State.appeared) {
            yield return null;
        }
        
        int count = 3;
        // Shows 3, 2 and 1, each with a blip and a one-second pause. At 0 it shows the localized
        // GO, plays the second blip and starts the race, and the label clears a second later.
        while (count > -1) {
            if (count > 0) {
                countdownLabel.text = count.ToString();
                SoundManager.instance.Blip1();
                yield return new WaitForSeconds(1);
            }
            else {
                countdownLabel.text = count > 0 ? count.ToString() : Localization.Get("GO");
                SoundManager.instance.Blip2();
                GameScript.instance.StartRace();
                yield return new WaitForSeconds(1);
            }
            count--;
        }

        countdownLabel.text = string.Empty;
    }


    void Update() {
        timerLabel.text = ConvertTime(GameScript.instance.timeInSeconds);
    }


    public void FinishRace(int playerLane, int playerTime, int opponentTime, string racedataAsJson, int playerStarts) {
        SoundManager.instance.Cheer();
        
        StartCoroutine(FinishRaceCR(playerLane, playerTime, opponentTime, racedataAsJson, playerStarts));
    }

    private IEnumerator FinishRaceCR(int playerLane, int playerTime, int opponentTime, string racedataAsJson, int playerStarts) {
        // Update country scores
        yield return (StartCoroutine(CountryScoreController.instance.GetCountryScoresCR()));

        // Both requests finish, in this order, before the score is revealed.
        yield return (StartCoroutine(ServerManager.instance.FinishRaceCR(playerLane, playerTime, opponentTime, racedataAsJson, playerStarts)));

        // Show country score
        CountryScoreController.instance.animator.SetBool("hide", false);

        Menus.instance.ShowSlidingLeft(Menus.instance.resultView);
    }


    public static string ConvertTime(float timeInSeconds) {
        // Rounds to whole centiseconds, e.g. 83.5 seconds gives 8350, which formats as 1:23.50.
        int centiSeconds = Mathf.RoundToInt(timeInSeconds * 100);
        return ConvertTime(centiSeconds);
    }

    /// <summary>
    /// E.g. 250 gives 2.50, 7534 gives 1:15.34 and -250 gives -2.50; anything from ten minutes up
    /// is capped at 9:59.99.
    /// </summary>
    public static string ConvertTime(int centiSeconds) {

        string convertedTime = centiSeconds < 0 ? "-" : string.Empty;

        if (centiSeconds < 0) {
            centiSeconds = -centiSeconds;
        }

        if (centiSeconds >= 60000) {
            centiSeconds = 59999;
        }
        
        int seconds = centiSeconds / 100;

        int centi = centiSeconds - (seconds * 100);

        int minutes = seconds / 60;
        if (Mathf.Abs(seconds) >= 60) {
            convertedTime += string.Format("{0:0}:{1:00}.{2:00}", minutes, seconds % 60, centi);
        }
        else {
            convertedTime += string.Format("{0:0}.{1:00}", seconds % 60, centi);
        }
        return convertedTime;
    }
}
