/*
 * Starts a looping crowd clip at a random point one second after Start if effects are on, and
 * follows the effects toggle afterward.
 */
using UnityEngine;

public class CrowdLoopSound : MonoBehaviour {

	
	void Start () {
		Invoke("StartLoop", 1f);
	}
	
	void StartLoop () {
		if (SoundManager.fxOn) {
			audio.time = Random.value * audio.clip.length;
			audio.Play();
		}
		isStartup = false;
	}

	void OnEnable () {
		SoundManager.OnFxToggleDelegate += OnToggleSound;
	}

	void OnDisable () {
		SoundManager.OnFxToggleDelegate -= OnToggleSound;
	}

	bool isStartup = true;

	void OnToggleSound () {
		// Toggles before the first StartLoop are ignored.
		if (isStartup) return;
		if (SoundManager.fxOn && !audio.isPlaying) {
			audio.time = Random.value * audio.clip.length;
			audio.Play();
		} else {
			audio.Stop();
		}
	}
}
