/*
 * Shows vg only when the "show-vg" pref is "true", reveals nextView after 3 seconds, then loads
 * "Main" 2 seconds later.
 */
using System.Collections;
using UnityEngine;

public class SplashController : MonoBehaviour {
	public GameObject nextView;
	public GameObject vg;
	
	IEnumerator Start() {
		vg.SetActive(PlayerPrefs.GetString("show-vg") == "true");
		nextView.SetActive(false);
		yield return new WaitForSeconds(3);
		nextView.SetActive(true);		
		yield return new WaitForSeconds(2);
		Application.LoadLevel("Main");
	}
}
