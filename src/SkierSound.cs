/*
 * Drives looping speed, snow and wind audio from the linked skier's speed each frame. Step, Pole,
 * Foot and Crash play one-shot sounds. Every sound is gated by SoundManager.fxOn, and wind plays
 * only for the player's skier.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class SkierSound : MonoBehaviour {
	public Skier skier;
	public AudioSource speedSource;
	public AudioSource stepSource;
	public AudioSource poleSource;
	public AudioSource crashSource;
	public AudioSource windSource;
	public AudioClip[] stepClips;
	public AudioClip[] poleClips;
	public AudioClip[] footClips;
	public float maxSpeed;
	public float minSpeed;
	public float maxWind;
	public float minWind;
	public float speed;
	public float volume;
	AudioClip currentStep;
	AudioClip currentPole;
	AudioClip currentFoot;
	float speedSpan;
	float windSpan;

	void Start() {
		currentStep = stepSource.clip;
		speedSpan = maxSpeed - minSpeed;
		windSpan = maxWind - minWind;
	}

	void Update() {
		if (skier != null) {
			Vector3 v = skier.velocity;
			speed = v.magnitude;
			// Volume ramps from 0 at minSpeed to 1 at maxSpeed. For example, min 2, max 12 and
			// speed 7 give 0.5.
			volume = Mathf.Clamp((speed - minSpeed) / speedSpan, 0, 1);
			if (volume > 0 && SoundManager.fxOn) {
				if (!speedSource.isPlaying) {
					// Each loop starts at a random point in its clip.
					speedSource.time = Random.value * speedSource.clip.length;
					speedSource.Play();
				}
			}
			else {
				if (speedSource.isPlaying) {
					speedSource.Stop();
				}
			}
			speedSource.volume = volume;

			if (volume > 0 && SoundManager.fxOn) {
				if (!crashSource.isPlaying) {
					crashSource.time = Random.value * crashSource.clip.length;
					crashSource.Play();
				}
			}
			else {
				if (crashSource.isPlaying) {
					crashSource.Stop();
				}
			}

			// The snow loop runs whenever the speed loop does, but its loudness follows snowBreak,
			// so it stays quiet until snowBreak rises.
			crashSource.volume = skier.snowBreak * volume;

			if (skier == GameScript.instance.skierPlayer) {
				float windVolume = Mathf.Clamp((speed - minWind) / windSpan, 0, 1);
				if (windVolume > 0 && SoundManager.fxOn) {
					if (!windSource.isPlaying) {
						windSource.time = Random.value * windSource.clip.length;
						windSource.Play();
					}
				}
				else {
					if (windSource.isPlaying) {
						windSource.Stop();
					}
				}
				windSource.volume = windVolume;
			}
		}
	}

	public void Step() {
		if (!SoundManager.fxOn) {
			return;
		}
		// Draws clips until one differs from the playing clip, so stepClips must hold a clip other
		// than the current one.
		while (currentStep == stepSource.clip) {
			currentStep = stepClips[Random.Range(0, stepClips.Length)];
		}
		stepSource.clip = currentStep;
		stepSource.Play();
	}

	public void Pole() {
		if (!SoundManager.fxOn) {
			return;
		}
		// The null check forces at least one draw on the first call.
		while (currentPole == null || currentPole == poleSource.clip) {
			currentPole = poleClips[Random.Range(0, poleClips.Length)];
		}
		poleSource.clip = currentPole;
		poleSource.Play();
	}

	public void Foot() {
		if (!SoundManager.fxOn) {
			return;
		}
		while (currentFoot == null || currentFoot == stepSource.clip) {
			currentFoot = footClips[Random.Range(0, footClips.Length)];
		}
		stepSource.clip = currentFoot;
		stepSource.Play();
	}

	public void Crash() {
		if (!SoundManager.fxOn) {
			return;
		}
		crashSource.Play();
	}
}
