/*
 * Inspector checkboxes act as buttons. In each Update, a ticked box is cleared and its matching
 * SoundManager method is called once. Requires SoundManager.instance to be set.
 */
using UnityEngine;

public class SoundTest : MonoBehaviour {
	public bool playMusicButton;
	public bool endMusicButton;
	public bool stopMusicButton;
	public bool fanfareButton;
	public bool mouseClickButton;
	public bool mouseOverButton;
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (playMusicButton) {
			playMusicButton = false;
			SoundManager.instance.StartMusic();
		}
		
		if (endMusicButton) {
			endMusicButton = false;
			SoundManager.instance.EndMusic();
		}
		
		if (stopMusicButton) {
			stopMusicButton = false;
			SoundManager.instance.StopMusic();
		}
		
		if (fanfareButton) {
			fanfareButton = false;
			SoundManager.instance.Fanfare();
		}
		
		if (mouseClickButton) {
			mouseClickButton = false;
			SoundManager.instance.MouseClick();
		}
		
		if (mouseOverButton) {
			mouseOverButton = false;
			SoundManager.instance.MouseOver();
		}
	}
}
