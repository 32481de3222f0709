/*
 * Flips both the effects and music flags on each click, restarts music when it turns on, and shows
 * an icon matching the effects flag.
 */
using UnityEngine;

public class ButtonSoundToggle : MonoBehaviour {

	UISprite sprite;

	void Start () {
		sprite = transform.GetChild(0).GetComponent<UISprite>();
		sprite.spriteName = SoundManager.fxOn ? "icon_sound_on" : "icon_sound_off";
	}
	
	void OnClick () {
		SoundManager.fxOn = !SoundManager.fxOn;
		SoundManager.musicOn = !SoundManager.musicOn;
		if (SoundManager.musicOn == true) {
			SoundManager.instance.StartMusic();
		}
		sprite.spriteName = SoundManager.fxOn ? "icon_sound_on" : "icon_sound_off";
	}

}
