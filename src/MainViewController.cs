	/*
	 * Starts a race from the main menu. Enabling it resets the game, puts the camera in front and
	 * shows the country score. Play stops the music, cheers and runs a coroutine. The coroutine
	 * waits for the main view to finish appearing, slides in the loading view, fetches race data,
	 * then slides in the in-game view.
	 */
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	
	
	public class MainViewController : MonoBehaviour 
	{
		public static MainViewController instance;
		
		private void Awake()
		{
			instance = this;
		}
		
		private void OnEnable()
		{
			GameScript.instance.Init();
			CameraController.instance.state = CameraController.State.infront;
			CountryScoreController.instance.animator.SetBool("hide", false);
		}
		
		public void Play()
		{
			SoundManager.instance.EndMusic();
			SoundManager.instance.Cheer();
			// The coroutine is hosted on ServerManager, so its lifetime follows that component
			// rather than this one.
			ServerManager.instance.StartCoroutine(Init());
		}
		
		private IEnumerator Init()
		{
			while(Menus.instance.mainView.state != MenuView.State.appeared)
			{
				yield return null;
			}
			
			CameraController.instance.state = CameraController.State.racing;
			Menus.instance.ShowSlidingLeft(Menus.instance.loadingView);
			
			while(Menus.instance.loadingView.state != MenuView.State.appeared)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);
			// The in-game view is shown only after the race data coroutine, hosted on the loading
			// view, has completed.
			yield return Menus.instance.loadingView.StartCoroutine(ServerManager.instance.GetRaceDataCR());
			
			Menus.instance.ShowSlidingLeft(Menus.instance.ingameView);
		}
	}
