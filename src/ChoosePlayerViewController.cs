/*
 * Switches the camera to the podium shot, then fires the animator's "play" trigger after 1.5
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class ChoosePlayerViewController : MonoBehaviour {

	public Animator animator;

	IEnumerator Start () {
		CameraController.instance.state = CameraController.State.chooseplayer;
		yield return new WaitForSeconds(1.5f);
		animator.SetTrigger("play");
	}

}
