/*
 * In development builds, two or more touches set timeScale to 10; fewer touches restore 1 from
 * exactly 10.
 */
using UnityEngine;

public class SpeedUp : MonoBehaviour {
	
	void Update () {
		if (BuildSettings.isDevelopmentBuild) {
			if (Input.touchCount > 1 && Time.timeScale == 1) {
				Time.timeScale = 10;
			} else if (Input.touchCount < 2 && Time.timeScale == 10) {
				Time.timeScale = 1;
			}
		}
	}
}
