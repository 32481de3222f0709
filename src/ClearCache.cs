/*
 * In development builds, the click that brings count to zero wipes PlayerPrefs and reloads Main.
 */
using UnityEngine;

public class ClearCache : MonoBehaviour {

	public int count = 3;

	void OnClick () {
		if (!BuildSettings.isDevelopmentBuild) return;
		count--;
		if (count == 0) {
			PlayerPrefs.DeleteAll();
			Application.LoadLevel("Main");
		}
	}

}
