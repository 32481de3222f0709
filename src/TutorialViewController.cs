/*
 * Drives the tutorial: enabling hides the country score and restarts the tutorial run, and each
 * frame the skier's position is tested against trigger volumes to show the press, release and pump
 * overlays. Reaching the end volume runs EndTutorial once, which waits, shows the score again and
 * opens the Facebook, join or main view depending on the stored user info.
 */
using UnityEngine;
using System.Collections;

public class TutorialViewController : MonoBehaviour
{
	public static TutorialViewController instance;

	public Collider pressCollider; 
	public Collider releaseCollider;
	public Collider pumpCollider;
	public Collider endCollider;

	public TutorialScreen pressOverlay;
	public TutorialScreen releaseOverlay;
	public TutorialScreen pumpOverlay;

	Skier skier;
	bool isDone;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		CountryScoreController.instance.animator.SetBool("hide", true);
		Restart();
	}

	public void Restart()
	{
		// Init must run before StartTutorial, and the skier is read afterwards so it refers to the
		// tutorial's player.
		GameScript.instance.InitTutorial();
		CameraController.instance.state = CameraController.State.racing;		
		GameScript.instance.StartTutorial();

		skier = GameScript.instance.skierPlayer;

		isDone = false;
	}

	void Update()
	{
		if( pressCollider.bounds.Contains( skier.transform.position ) ) 
		{
			pressOverlay.Show();
		}
		
		if( releaseCollider.bounds.Contains( skier.transform.position ) ) 
		{
			releaseOverlay.Show();
		}

		if( pumpCollider.bounds.Contains( skier.transform.position ) ) 
		{
			pumpOverlay.Show();
		}

		if( endCollider.bounds.Contains( skier.transform.position ) ) 
		{
			// Without this flag the end coroutine would start again on every frame the skier
			// spends inside the end volume.
			if( !isDone )
			{
				isDone = true;
				StartCoroutine( EndTutorial() );
			}
		}
	}

	IEnumerator EndTutorial()
	{
		AnalyticsManager.logEvent( "Tutorial finish" );

		SoundManager.instance.Cheer();

		yield return new WaitForSeconds( 1f );

		CountryScoreController.instance.animator.SetBool("hide", false);

		if( string.IsNullOrEmpty( ServerManager.instance.userInfo.facebook_id ) )
		{			
			Menus.instance.ShowSlidingLeft( Menus.instance.facebookView );
			FacebookViewController.instance.SetText("Tutorial-facebook-text");
		}
		else if( string.IsNullOrEmpty( ServerManager.instance.userInfo.schibsted_id ) && PlayerPrefs.GetString("show-schibsted-login")=="true")
		{
			Menus.instance.ShowSlidingLeft( Menus.instance.joinView );
		}	
		else
		{
			GetMatchedOpponentResponse response = null;
			// The main view opens only after the matched-opponent request finishes.
			yield return StartCoroutine( ServerManager.instance.GetMatchedOpponentCR( ( value ) =>
			{ 
				response = value;
			} ) );				
			Menus.instance.ShowSlidingLeft( Menus.instance.mainView );
		}
	}
}
