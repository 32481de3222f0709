/*
 * Gives a spectator one of three Resources textures and animates about 30% of spectators; the rest
 * have their animator disabled.
 */
using UnityEngine;
using System.Collections;

public class SpectatorAnimationController : MonoBehaviour {
	public Animator animator;
	float r;
	
	void Start () {
		string[] letters = new string[]{"A", "B", "C"};
		
		string textureName = "spectator" + letters[Random.Range(0, letters.Length)];
		Texture2D texture = Resources.Load<Texture2D>(textureName);
		renderer.material.SetTexture("_MainTex", texture);
		
		if (Random.value < 0.3f) {
			StartCoroutine(Animate());
		} else {
			animator.enabled = false;
		}
	}
	
	IEnumerator Animate () {
		r = Random.value;
		// 20% idle, 20% wave, 60% neither. The choice is held for 3 to 6 seconds, then a new
		// coroutine repeats it.
		if (r < 0.2f) {
			animator.SetBool("idle", true);
			animator.SetBool("wave", false);
		} else if (r < 0.4f) {
			animator.SetBool("idle", false);
			animator.SetBool("wave", true);
		} else {
			animator.SetBool("idle", false);
			animator.SetBool("wave", false);
		}
		yield return new WaitForSeconds(3 + Random.value * 3);
		
		StartCoroutine(Animate());
	}
}
