/*
 * Edit-mode component with a serialized offset; its Update does nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FinishLine : MonoBehaviour {

	public Vector3 offset;

	Track track;

	void Update () {
	}
}
