/*
 * Switches the highscore view to the state set on this button when clicked.
 */
using UnityEngine;

public class HighscoreStateButton : MonoBehaviour {

	public HighscoreViewController.State state;

	void OnClick () {
		HighscoreViewController.instance.SetState(state);		
	}

}
