/*
 * Plays the clip once each time the player skier comes within minDist, and stops it when effects
 * are switched off.
 */
using UnityEngine;

public class CrowdTriggerSound : MonoBehaviour {
	
	public float minDist;
	public float dist;
	bool close;

	void Update () {
		if (SoundManager.fxOn && GameScript.instance.skierPlayer != null) {
			dist = Vector3.Distance(GameScript.instance.skierPlayer.transform.position, transform.position);
			if (dist < minDist) {
				if (!close) {
					audio.Play();
					close = true;
				}
			} else {
				// Leaving the radius re-arms the trigger so the next approach plays again.
				close = false;
			}
		}
	}

	void OnEnable () {
		SoundManager.OnFxToggleDelegate += OnToggleSound;
	}

	void OnDisable () {
		SoundManager.OnFxToggleDelegate -= OnToggleSound;
	}
	
	void OnToggleSound () {
		if (!SoundManager.fxOn) {
			audio.Stop();
		}
	}
}
