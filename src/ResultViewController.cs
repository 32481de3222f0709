/*
 * Shows the end-of-race result screen: each racer's time, the player's time gap, medal counts,
 * country sprites and a win animation, with the player on the left or right depending on lanes.
 * Init runs on every enable, reads the race outcome from ServerManager and frame counts from
 * GameScript, then waits for the menu to finish appearing before starting the animator. When the
 * animation reports it is done, a win briefly lowers and then restores the player's medal count
 * with a scale tween, and the country score goes up one.
 */
using UnityEngine;
using System.Collections;

public class ResultViewController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static ResultViewController instance;
	
	public Animator animator;
	
	public UILabel leftTime;
	public UILabel leftTimeDiff;
	public UILabel leftMedals;
	public UILabel rightTime;
	public UILabel rightTimeDiff;
	public UILabel rightMedals;
	public UILabel newPersonalBest;
	
	public UISprite leftMedalImage;
	public UISprite rightMedalImage;
		
	public UISprite leftRibbon;
	public UISprite rightRibbonBanner;
	
	public GameObject giantMedal;
	
	public TweenScale leftMedalScale;
	public TweenScale rightMedalScale;
	
	void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Init is restarted on each enable, so every visit to the result view re-reads the latest race
	/// and server data.
	/// </summary>
	void OnEnable()
	{
		StartCoroutine(Init());
	}
	
	IEnumerator Init()
	{
		CameraController.instance.state = CameraController.State.result;
		
		// The player takes the left column whenever the opponent is in lane 1. This includes the
		// fallback opponent that GetMatchedOpponentCR builds with lane 1.
		bool playerIsLeft = ServerManager.instance.opponentInfo.lane == 1;
		bool playerWon = ServerManager.instance.finishRaceResponse.winner_id == ServerManager.instance.userInfo.user_id;
		
		// Race time is fixed-update frames times the fixed step, for example 3000 frames at 0.02 s
		// gives 60 s.
		float playerTime = GameScript.instance.skierPlayer.frame * Time.fixedDeltaTime;
		float opponentTime = GameScript.instance.skierOpponent.frame * Time.fixedDeltaTime;
		
		leftTime.text = playerIsLeft ? IngameViewController.ConvertTime(playerTime) : IngameViewController.ConvertTime(opponentTime);
		rightTime.text = !playerIsLeft ? IngameViewController.ConvertTime(playerTime) : IngameViewController.ConvertTime(opponentTime);
		
		// Negative means the player was faster. With 58.5 s against 60 s the diff is -1.5: no "+"
		// is added and the label is green. Only the player's column shows a diff.
		float playerTimeDiff = playerTime - opponentTime;
		if (playerIsLeft)
		{
			leftTimeDiff.text = "" + (playerTimeDiff > 0 ? "+" : string.Empty) + IngameViewController.ConvertTime(playerTimeDiff);
			leftTimeDiff.color = playerTimeDiff <= 0 ? Color.green : Color.red;
			leftTimeDiff.enabled = true;
			rightTimeDiff.enabled = false;
		}
		else
		{
			rightTimeDiff.text = "" + (playerTimeDiff > 0 ? "+" : string.Empty) + IngameViewController.ConvertTime(playerTimeDiff);
			rightTimeDiff.color = playerTimeDiff <= 0 ? Color.green : Color.red;
			rightTimeDiff.enabled = true;
			leftTimeDiff.enabled = false;
		}
		
		// FinishRaceCR already stored the post-win medal count, so one is taken off here to show
		// the old count. TweenScaleMedalLabels adds it back with an animation.
		if (playerWon)
			ServerManager.instance.userInfo.gold_medals--;
		leftMedals.text = playerIsLeft ? ServerManager.instance.userInfo.gold_medals + "" : ServerManager.instance.opponentInfo.gold_medals + "";
		rightMedals.text = !playerIsLeft ? ServerManager.instance.userInfo.gold_medals + "" : ServerManager.instance.opponentInfo.gold_medals + "";
		
		string playerMedalSpriteName = ServerManager.instance.userInfo.country_code == "sv" ? "medal_small_swe" : "medal_small_nor";
		string opponentMedalSpriteName = ServerManager.instance.opponentInfo.country_code == "sv" ? "medal_small_swe" : "medal_small_nor";
		
		leftMedalImage.spriteName = playerIsLeft ? playerMedalSpriteName : opponentMedalSpriteName;
		rightMedalImage.spriteName = !playerIsLeft ? playerMedalSpriteName : opponentMedalSpriteName;
		
		leftRibbon.spriteName = ServerManager.instance.userInfo.country_code == "sv" ? "ribbon_swe" : "ribbon_nor";
		rightRibbonBanner.spriteName = ServerManager.instance.userInfo.country_code == "sv" ? "ribbon_swe" : "ribbon_nor";
		
		
		// The giant medal, the record label and the animation stay off until the result menu
		// reports it has fully appeared.
		giantMedal.SetActive(false);
		newPersonalBest.enabled = false;
		animator.SetBool("play", false);
		while (Menus.instance.resultView.state != MenuView.State.appeared)
			yield return null;
		
		giantMedal.SetActive(ServerManager.instance.finishRaceResponse.winner_id == ServerManager.instance.userInfo.user_id);
		newPersonalBest.enabled = ServerManager.instance.finishRaceResponse.new_personal_record > 0;
		animator.SetBool("play", true);
	}
	
	/// <summary>
	/// Only a win starts the medal count-up; a loss leaves the labels as Init set them.
	/// </summary>
	public void AnimationFinished()
	{
		if (ServerManager.instance.finishRaceResponse.winner_id == ServerManager.instance.userInfo.user_id)
		{
			StartCoroutine(TweenScaleMedalLabels());
		}
	}
	
	IEnumerator TweenScaleMedalLabels()
	{
		// Undoes the decrement from Init, returning the count to the value the server sent.
		ServerManager.instance.userInfo.gold_medals++;
		bool playerIsLeft = ServerManager.instance.opponentInfo.lane == 1;
		
		if (playerIsLeft)
		{
			// The scale is reset before the tween restarts, so a replay begins from normal size.
			leftMedals.transform.localScale = Vector3.one;
			leftMedals.text = ServerManager.instance.userInfo.gold_medals + "";
			leftMedalScale.ResetToBeginning();
			leftMedalScale.Play();
		}
		else
		{
			rightMedals.transform.localScale = Vector3.one;
			rightMedals.text = ServerManager.instance.userInfo.gold_medals + "";
			rightMedalScale.ResetToBeginning();
			rightMedalScale.Play();
		}
		// After a quarter-second pause, the player's country score is raised by one.
		yield return new WaitForSeconds(0.25f);
		CountryScoreController.instance.AddByOne(ServerManager.instance.userInfo.country_code);
	}
	
	public void Continue()
	{
		SoundManager.instance.StartMusic();
		StartCoroutine(ContinueCR());
	}
	
	IEnumerator ContinueCR()
	{
		// The highscore view slides in one frame after the music has started.
		yield return null;
		Menus.instance.ShowSlidingLeft(Menus.instance.highscoreView);
	}
}
