/*
 * Exposes the scene's finish box collider through a static instance.
 */
using UnityEngine;

public class FinishTrigger : MonoBehaviour {

	public static FinishTrigger instance;

	public BoxCollider boxCollider;

	void Awake () {
		instance = this;
	}

}
