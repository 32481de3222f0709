/*
 * Audio switchboard on a scene singleton. It persists the music and effects toggles in
 * PlayerPrefs, plays an intro that hands off to a music loop, and gates one-shot effects on fxOn.
 * Setting musicOn stops all music, and StartMusic must be called again to resume. Setting fxOn
 * raises OnFxToggleDelegate.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public static SoundManager instance;
	public AudioSource introSource;
	public AudioSource musicSource;
	public AudioSource musicEndSource;
	public AudioSource fanfareSource;
	public AudioSource mouseClickSource;
	public AudioSource mouseOverSource;
	public AudioSource blip1Source;
	public AudioSource blip2Source;
	public AudioSource cheerSource;
	public float volume = 0.5f;
	static bool _musicOn;

	public static bool musicOn {
		get { return _musicOn; }
		set {
			_musicOn = value;
			PlayerPrefs.SetInt("musicOn", _musicOn ? 1 : 0);
			PlayerPrefs.Save();
			instance.StopMusic();
		}
	}

	static bool _fxOn;

	public static bool fxOn {
		get { return _fxOn; }
		set {
			_fxOn = value;
			PlayerPrefs.SetInt("fxOn", _fxOn ? 1 : 0);
			PlayerPrefs.Save();
			if (OnFxToggleDelegate != null) {
				OnFxToggleDelegate();
			}
		}
	}

	void Awake() {
		// Must come before the musicOn assignment, whose setter calls instance.StopMusic. The
		// stored toggles default to on and are written straight back.
		instance = this;
		musicOn = PlayerPrefs.GetInt("musicOn", 1) == 1;
		fxOn = PlayerPrefs.GetInt("fxOn", 1) == 1;
		introSource.volume = volume;
		musicSource.volume = volume;
		musicEndSource.volume = volume;
	}

	void Start() {
		// Music begins one second after Start.
		Invoke("StartMusic", 1);
	}
	
	public void StartMusic() {
		// Returns while the intro or the loop is playing, so repeated calls don't restart the
		// music.
		if (introSource.isPlaying || musicSource.isPlaying) {
			return;
		}
		if (musicOn) {
			StopMusic();
			introSource.Play();
			// Cancelling first leaves only one pending StartLoop, which starts the loop two
			// seconds after the intro.
			CancelInvoke("StartLoop");
			Invoke("StartLoop", 2f);
		}
	}

	void StartLoop() {
		musicSource.Play();
	}

	public void StopMusic() {
		introSource.Stop();
		CancelInvoke("StartLoop");
		musicSource.Stop();
		musicEndSource.Stop();
	}

	public void EndMusic() {
		// Plays the end track only if the intro or the loop was playing.
		if (!introSource.isPlaying && !musicSource.isPlaying) {
			return;
		}
		introSource.Stop();
		CancelInvoke("StartLoop");
		musicSource.Stop();
		musicEndSource.Play();
	}

	public void Fanfare() {
		if (!fxOn) {
			return;
		}
		fanfareSource.Play();
	}

	public void MouseClick() {
		if (!fxOn) {
			return;
		}
		mouseClickSource.Play();
	}

	public void MouseOver() {
		if (!fxOn) {
			return;
		}
		mouseOverSource.Play();
	}

	public void Blip1() {
		if (!fxOn) {
			return;
		}
		blip1Source.Play();
	}

	public void Blip2() {
		if (!fxOn) {
			return;
		}
		blip2Source.Play();
	}

	public void Cheer() {
		if (!fxOn) {
			return;
		}
		cheerSource.Play();
	}

	public delegate void FxToggleDelegate();

	public static event FxToggleDelegate OnFxToggleDelegate;
}
