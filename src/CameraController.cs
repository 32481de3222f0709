/*
 * Drives the camera as a state machine: FixedUpdate runs the method for the current State, and
 * each method computes a target position and look point from its CameraState values and the skier,
 * Track or podium. During play the camera eases toward that pose each physics step; in the editor,
 * where Update calls FixedUpdate, it snaps to it. Other scripts reach it through the static
 * instance to set state or call SetTarget, StartHelicopter or CutToHelicopter.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraController : MonoBehaviour {


	public static CameraController instance;
	public enum State {
		infront,
		racing,
		finish,
		result,
		helicopter,
		chooseplayer
	}
	public State state = State.infront;
	public CameraState infront;
	public CameraState racing;
	public CameraState finish;
	public CameraState result;
	public CameraState helicopter;
	public CameraState chooseplayer;

	public Transform target;
	public Transform choosePlayerPodium;
	Vector3 offset;
	float ahead;
	float offsetHeight;
	Skier skier;
	Vector3 lookTarget;
	float helicopterStartTime;
	float offsetIndex;
	float distanceToGoalSign;
	Vector3 targetPosition;
	Quaternion targetRotation;

	float tIndex;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Needs target assigned already, because the skier is read from it here.
	/// </summary>
	void OnEnable () {
		offsetHeight = offset.y;
		skier = target.GetComponent<Skier>();
	}

	public void SetTarget (Skier skier) {
		target = skier.transform;
		this.skier = skier;
	}

	void Update () {
		if (!Application.isPlaying) FixedUpdate();
	}

	void FixedUpdate () {
		switch (state) {
			case State.infront:
				Infront();
				break;
			case State.racing:
				Racing();
				break;
			case State.finish:
				Finish();
				break;
			case State.result:
				Result();
				break;
			case State.helicopter:
				Helicopter(false);
				break;
			case State.chooseplayer:
				ChoosePlayer();
				break;
		}
	}

	public void CutToHelicopter () {
		state = State.helicopter;
		StartHelicopter(true);
	}

	void Infront () {
		offset = infront.offset;
		ahead = infront.ahead;
		offsetHeight = infront.offsetHeight;
		if (Track.instance == null) Track.instance = FindObjectOfType<Track>();
		// Placed at the track start plus a fixed offset, looking at a point offsetHeight above the
		// start.
		targetPosition = Track.instance.GetPosition(0f) + offset;
		lookTarget = Track.instance.GetPosition(0f) + Vector3.up * offsetHeight;
		targetRotation = Quaternion.LookRotation(lookTarget - targetPosition);
		if (Application.isPlaying) {
			// A Lerp factor of fixedDeltaTime times 3 closes that fraction of the remaining gap
			// each step, for example 0.06 with a 0.02 s step.
			transform.position = Vector3.Lerp(transform.position, targetPosition, Time.fixedDeltaTime * 3f);
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.fixedDeltaTime * 3f);
		} else {
			transform.position = targetPosition;
			transform.rotation = targetRotation;
		}
	}

	void Racing () {
		ahead = 0.5f;
		offsetHeight = 6.2f;
		// Camera height rises with speed: at speed 10 it is 1.5 + 2 = 3.5.
		offsetHeight = 1.5f + 0.2f * skier.velocity.magnitude;
		if (Track.instance == null) Track.instance = FindObjectOfType<Track>();
		// Distance to the first track position in units of 50, so values below 1 mean within 50
		// units.
		distanceToGoalSign = Mathf.Abs(Vector3.Distance(skier.transform.position, Track.instance.positions[0])/50f);
		if (distanceToGoalSign < 1) {
			// Blends the height toward 1.4 near that point; at 25 units (0.5) with height 3.5 it
			// becomes 0.7 + 1.75 = 2.45.
			offsetHeight = 1.4f * (1f - distanceToGoalSign) + offsetHeight * distanceToGoalSign;
		}
		// Sits four track indices behind the skier and looks 12 indices plus 0.2 per unit of speed
		// ahead of it, since ahead is 0.5.
		targetPosition = Track.instance.GetPosition(skier.index - 4f) + Vector3.up * offsetHeight;
		lookTarget = Track.instance.GetPosition(skier.index + 0.4f * skier.velocity.magnitude * ahead + 12f);
		targetRotation = Quaternion.LookRotation(lookTarget - targetPosition);
		if (Application.isPlaying) {
			transform.position = Vector3.Lerp(transform.position, targetPosition, Time.fixedDeltaTime * 3.2f);
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.fixedDeltaTime * 1.3f);
		} else {
			transform.position = targetPosition;
			transform.rotation = targetRotation;
		}
	}

	void Finish () {
		offset = finish.offset;
		ahead = finish.ahead;
		offsetHeight = finish.offsetHeight;
		// While playing, the height follows the skier's lean.
		if (Application.isPlaying) offset.y = offsetHeight - skier.angle * 0.2f;
		// The offset is in the skier's local space, so the camera turns with the skier.
		targetPosition = target.transform.TransformPoint(offset);
		// Without a Track the look point lies along the skier's facing direction; this state does
		// not search for one.
		if (Track.instance == null) lookTarget = target.position + target.forward * ahead;
		else lookTarget = Track.instance.GetPosition(skier.index + skier.velocity.magnitude * ahead);
		targetRotation = Quaternion.LookRotation(lookTarget - targetPosition);
		if (Application.isPlaying) {
			transform.position = Vector3.Lerp(transform.position, targetPosition, Time.fixedDeltaTime * 6f);
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.fixedDeltaTime * 6f);
		} else {
			transform.position = targetPosition;
			transform.rotation = targetRotation;
		}
	}

	void Result () {
		offset = result.offset;
		ahead = result.ahead;
		offsetHeight = result.offsetHeight;
		if (Track.instance == null) Track.instance = FindObjectOfType<Track>();
		// Same local-space offset, but aimed at a point offsetHeight above the skier rather than
		// along the track.
		targetPosition = target.transform.TransformPoint(offset);
		lookTarget = target.transform.position + Vector3.up * offsetHeight;
		targetRotation = Quaternion.LookRotation(lookTarget - targetPosition);
		if (Application.isPlaying) {
			transform.position = Vector3.Lerp(transform.position, targetPosition, Time.fixedDeltaTime * 3f);
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.fixedDeltaTime * 3f);
		} else {
			transform.position = targetPosition;
			transform.rotation = targetRotation;
		}
	}

	/// <summary>
	/// Requires Track.instance to be set; the sweep starts at 87% of the track's position count,
	/// e.g. index 87 on a 100-point track.
	/// </summary>
	public void StartHelicopter (bool cut) {
		helicopterStartTime = Time.time;
		offsetIndex = Track.instance.positions.Length * 0.87f;
		state = State.helicopter;
		Helicopter(cut);
	}

	void Helicopter (bool cut) {
		offset = helicopter.offset;
		ahead = helicopter.ahead;
		offsetHeight = helicopter.offsetHeight;
		// The track index advances three per second from that start, shifted by the player's index
		// when a player exists.
		tIndex = (Time.time - helicopterStartTime)*3f + offsetIndex;
		if (GameScript.instance.skierPlayer != null) tIndex += GameScript.instance.skierPlayer.index;
		if (Track.instance == null) Track.instance = FindObjectOfType<Track>();
		targetPosition = Track.instance.GetPosition(tIndex) + offset;
		lookTarget = Track.instance.GetPosition(tIndex) + Vector3.up * offsetHeight;
		targetRotation = Quaternion.LookRotation(lookTarget - targetPosition);
		// A cut, or edit mode, places the camera directly on the target pose.
		if (Application.isPlaying && !cut) {
			transform.position = Vector3.Lerp(transform.position, targetPosition, Time.fixedDeltaTime);
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.fixedDeltaTime);
		} else {
			transform.position = targetPosition;
			transform.rotation = targetRotation;
		}
	}

	void ChoosePlayer () {
		offset = chooseplayer.offset;
		ahead = chooseplayer.ahead;
		offsetHeight = chooseplayer.offsetHeight;
		targetPosition = choosePlayerPodium.TransformPoint(offset);
		lookTarget = choosePlayerPodium.position + Vector3.up * offsetHeight;
		targetRotation = Quaternion.LookRotation(lookTarget - targetPosition);
		if (Application.isPlaying) {
			transform.position = Vector3.Lerp(transform.position, targetPosition, Time.fixedDeltaTime * 3f);
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.fixedDeltaTime * 3f);
		} else {
			transform.position = targetPosition;
			transform.rotation = targetRotation;
		}
	}

	/// <summary>
	/// Shows the current look point when the camera is selected in the editor.
	/// </summary>
	void OnDrawGizmosSelected () {
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(lookTarget, 0.25f);
	}
}

/// <summary>
/// Per-state tuning values, serializable so each CameraState can be edited in the Inspector.
/// </summary>
[System.Serializable]
public class CameraState {
	public Vector3 offset;
	public float ahead;
	public float offsetHeight;
}
