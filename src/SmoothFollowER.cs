/*
 * Each LateUpdate, moves the camera to a point distance units behind the target along an eased
 * heading, at an eased height. It keeps the camera at least 2 units above the terrain and turns it
 * to face the target.
 */
using UnityEngine;

public class SmoothFollowER : MonoBehaviour {
	
	public Transform target;
	public float distance = 10.0f;
	public float height = 2.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	
	private void Start () {}
	
	void LateUpdate () {
		if (!target) return;
		
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		
		// Damping times frame time is the fraction of the gap closed per frame; with damping 3 at
		// 60 fps, 5% of the gap is closed.
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		Vector3 targPos = target.position;
		targPos -= currentRotation * Vector3.forward * distance;
		
		// This samples the terrain under the camera's current position and needs an active terrain
		// in the scene.
		float d = Terrain.activeTerrain.SampleHeight(transform.position);
		if (d + 2.0f > currentHeight) currentHeight = d + 2.0f;
		
		targPos.y = currentHeight;
		
		transform.position = targPos;
		transform.LookAt (target);
	}
}
