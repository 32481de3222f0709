/*
 * Runs one race between the local player and a recorded opponent. Init activates the male or
 * female skier for each side from its gender and puts the player in the lane the opponent does not
 * use. StartRace replays the opponent's stored JSON race data while the player starts recording
 * fresh input. FinishRace turns the player's frame count into points and passes the encoded run
 * on, and timeInSeconds follows the player's frames each physics step.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class GameScript : MonoBehaviour {

	public static GameScript instance;

	public Skier skierPlayerMale;
	public Skier skierPlayerFemale;
	public Skier skierOpponentMale;
	public Skier skierOpponentFemale;

	[HideInInspector]
	public Skier skierPlayer;
	[HideInInspector]
	public Skier skierOpponent;

	[HideInInspector]
	public float timeInSeconds;

	/// <summary>
	/// Counts StartRace calls since the last FinishRace, so restarts made before finishing are
	/// reported with the result; it is reset to zero after reporting.
	/// </summary>
	int playerStarts;

	void Awake() {
		instance = this;
	}

	void Start() {
		playerStarts = 0;
		skierPlayerMale.gameObject.SetActive(false);
		skierPlayerFemale.gameObject.SetActive(false);
		skierOpponentMale.gameObject.SetActive(false);
		skierOpponentFemale.gameObject.SetActive(false);
	}

	void Reset () {
		timeInSeconds = 0;
		skierPlayerMale.Reset();
		skierPlayerMale.gameObject.SetActive(false);
		skierPlayerFemale.Reset();
		skierPlayerFemale.gameObject.SetActive(false);
		skierOpponentMale.Reset();
		skierOpponentMale.gameObject.SetActive(false);
		skierOpponentFemale.Reset();
		skierOpponentFemale.gameObject.SetActive(false);
	}

	public void Init() {
		Reset();
		// Gender 1 selects the male skier; any other value selects the female one.
		skierPlayer = ServerManager.instance.userInfo.gender == 1 ? skierPlayerMale : skierPlayerFemale;
		skierOpponent = ServerManager.instance.opponentInfo.gender == 1 ? skierOpponentMale : skierOpponentFemale;
		CameraController.instance.SetTarget(skierPlayer);
		skierOpponent.Init(ServerManager.instance.opponentInfo.lane);
		// Opponent lane 0 puts the player in lane 1; any other opponent lane puts the player in
		// lane 0.
		skierPlayer.Init(ServerManager.instance.opponentInfo.lane == 0 ? 1 : 0);
		skierPlayer.gameObject.SetActive(true);
		skierOpponent.gameObject.SetActive(true);
	}

	public void InitTutorial() {
		skierPlayerMale.Reset();
		skierPlayerMale.gameObject.SetActive(false);
		skierPlayerFemale.Reset();
		skierPlayerFemale.gameObject.SetActive(false);
		skierPlayer = ServerManager.instance.userInfo.gender == 1 ? skierPlayerMale : skierPlayerFemale;
		CameraController.instance.SetTarget(skierPlayer);
		skierPlayer.Init(1);
		skierPlayer.gameObject.SetActive(true);
	}

	public void StartRace () {
		var raceData = Json.decode<RaceData>(ServerManager.instance.opponentInfo.racedataAsJson);
		// When the stored JSON decodes to null, the opponent starts in lane 1 with no input
		// events.
		if(raceData == null) {
			raceData = new RaceData();
			raceData.lane = 1;
			raceData.inputEvents = new List<InputEvent>();
		}
		skierOpponent.StartRace(raceData);

		skierPlayer.StartRace(new RaceData { lane = (raceData.lane == 0 ? 1 : 0), inputEvents = new List<InputEvent>() });

		playerStarts++;

		AnalyticsManager.logEvent("Race start");
	}

	public void StartTutorial () {
		skierPlayer.StartRace(new RaceData { lane = 1, inputEvents = new List<InputEvent>()});

		AnalyticsManager.logEvent("Tutorial start");
	}

	public void FinishRace () {
		AnalyticsManager.logEvent("Race finish");
		// Points are elapsed hundredths of a second, floored: 1530 frames at a 0.02 s step give
		// 30.6 s, so 3060.
		var points = Mathf.FloorToInt(skierPlayer.frame * Time.fixedDeltaTime * 100);
		var raceData = skierPlayer.GetRaceData();
		var raceDataAsString = Json.encode(raceData);
		// Removes every null "l" and "v" pair from the encoded text.
		raceDataAsString = raceDataAsString.Replace(",\"l\":null,\"v\":null", string.Empty);
		IngameViewController.instance.FinishRace(raceData.lane, points, ServerManager.instance.opponentInfo.time, raceDataAsString, playerStarts);
		playerStarts = 0;
	}

	/// <summary>
	/// Fewer frames wins when both have finished; the result is null if neither has finished or
	/// both finished on the same frame.
	/// </summary>
	public Skier GetWinner () {
		if(skierPlayer.state == Skier.State.finished && skierOpponent.state != Skier.State.finished) {
			return skierPlayer;
		}
		else if(skierPlayer.state != Skier.State.finished && skierOpponent.state == Skier.State.finished) {
			return skierOpponent;
		}
		else if(skierPlayer.state == Skier.State.finished && skierOpponent.state == Skier.State.finished) {
			if(skierPlayer.frame < skierOpponent.frame) {
				return skierPlayer;
			} else if(skierPlayer.frame > skierOpponent.frame) {
				return skierOpponent;
			}
		}
		return null;
	}

	void FixedUpdate () {
		timeInSeconds = skierPlayer == null ? 0 : skierPlayer.frame * Time.fixedDeltaTime;
	}

}
