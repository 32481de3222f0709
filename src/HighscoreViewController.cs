/*
 * Shows a leaderboard that toggles between today's best times and overall gold medals. The chosen
 * tab is stored in PlayerPrefs, so it persists across restarts, and defaults to daily times. Each
 * enable or tab switch fetches the matching list from the server, fills the pooled rows and
 * repositions the table. While a fetch runs, both tab buttons are disabled and SetState is
 * ignored. Continue routes the user to the Facebook, join or main view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HighscoreViewController : MonoBehaviour {

	public static HighscoreViewController instance;

	public UIButton dailyTimeButton;
	public UIButton overallMedalsButton;
	public UIButton rulesButton;
	public UIButton joinButton;
	public UITable table;

	public List<HighscoreListItem> listItems;

	bool loading;

	public int state {
		set {
			PlayerPrefs.SetInt("highscoreState", value);
			PlayerPrefs.Save();
		}
		get {
			return PlayerPrefs.GetInt("highscoreState", (int)State.dailyTime);
		}
	}

	void Awake () {
		instance = this;
	}

	void OnEnable() {
		CameraController.instance.StartHelicopter(false);
		UpdateButtonStates();
		StartCoroutine(GetHighscores());
	}

	IEnumerator GetHighscores () {
		loading = true;
		dailyTimeButton.isEnabled = false;
		overallMedalsButton.isEnabled = false;

		for (int i = 0; i < listItems.Count; i++) {
			listItems[i].gameObject.SetActive(false);
		}

		GetHighscoreResponse response = null;
		// The daily state requests best_times_today; any other stored value requests gold_medals.
		yield return StartCoroutine(ServerManager.instance.GetHighscoreCR(state == (int)State.dailyTime ? "best_times_today" : "gold_medals", (value) => {
			response = value;
		}));

		// Rows beyond the returned list are hidden, and entries beyond the number of rows are not
		// shown.
		for (int i = 0; i < listItems.Count; i++) {
			if(i < response.toplist.Count) {
				listItems[i].Init(response.toplist[i], state == (int)State.dailyTime);
				listItems[i].gameObject.SetActive(true);
			} else {
				listItems[i].gameObject.SetActive(false);
			}
		}

		table.Reposition();
		// The table is repositioned again one frame later, after the newly activated rows have
		// been updated.
		yield return null;
		table.Reposition();

		loading = false;

		UpdateButtonStates();
	}

	public void SetState (State state) {
		if(loading) return;

		this.state = (int)state;
		UpdateButtonStates();
		StartCoroutine(GetHighscores());
	}

	void UpdateButtonStates () {
		// The tab for the current state is disabled, so only the other tab can be clicked.
		dailyTimeButton.isEnabled = (state != (int)State.dailyTime);
		overallMedalsButton.isEnabled = (state != (int)State.overallMedals);
		// The join and rules buttons are mutually exclusive, chosen by whether this userInfo id is
		// empty.
		joinButton.gameObject.SetActive(string.IsNullOrEmpty(ServerManager.instance.userInfo.schibsted_id));
		rulesButton.gameObject.SetActive(!string.IsNullOrEmpty(ServerManager.instance.userInfo.schibsted_id));
		table.Reposition();
	}

	public void Continue() {
		StartCoroutine(ContinueCR());
	}

	IEnumerator ContinueCR () {
		if(string.IsNullOrEmpty(ServerManager.instance.userInfo.facebook_id)) {
			Menus.instance.ShowSlidingLeft(Menus.instance.facebookView);
			FacebookViewController.instance.SetText("facebook-text");
		}
		else if(string.IsNullOrEmpty(ServerManager.instance.userInfo.schibsted_id) && PlayerPrefs.GetString("show-schibsted-login") == "true") {
			Menus.instance.ShowSlidingLeft(Menus.instance.joinView);
		} else {
			GetMatchedOpponentResponse response = null;
			yield return StartCoroutine(ServerManager.instance.GetMatchedOpponentCR((value) => {
				response = value;
			}));
			Menus.instance.ShowSlidingLeft(Menus.instance.mainView);
		}	
	}

	public enum State {
		dailyTime,
		overallMedals
	}

}
