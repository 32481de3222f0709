/*
 * Simulates one skier along the track each physics step, either the local player or a replayed
 * opponent. Init sets the lane and calls Reset, which places the skier at the start. StartRace
 * then supplies the input events and switches to racing; FixedUpdate needs that state before it
 * reads input or advances frame. The player records press changes and periodic position snapshots
 * into inputEvents, which GetRaceData hands out, while the opponent consumes a recorded list by
 * frame. Update reads the speed, angle, tapRate and isPressed that FixedUpdate computes and uses
 * them to drive the animator.
 */
#region

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class Skier : MonoBehaviour {
	#region State enum

	public enum State {
		starting,
		racing,
		finishing,
		finished
	}

	#endregion

	#region Owner enum

	public enum Owner {
		player,
		opponent
	}

	#endregion

	public State state;
	public Owner owner;
	public Animator animator;
	public Renderer skierRenderer;
	public Material materialSwe;
	public Material materialSweB;
	public Material materialNor;
	public Material materialNorB;
	public float angle;

	public float snowBreak;
	public Vector3 velocity;

	public bool isPressed;
	public float index;


	public int frame;
	public bool outsideMyTrack;
	public bool inSnow;
	public float maxTurnSpeed = 85f;
	public float extraTurnSpeedWhenNotAccelerating = 70f;
	public float damp = 0.98f;
	public float mass = 1;
	public float thrust = 12;
	public float offset = 0.1f;
	public float distanceToSnow = 0.75f;
	public float snowRange = 1;
	public float snowDamp = 0.95f;
	Vector3 closestPosition;
	Vector3 targetPosition;
	int acceleratingUpHillHash = Animator.StringToHash("Base Layer.AcceleratingUpHill");
	int glidingUpHillHash = Animator.StringToHash("Base Layer.GlidingUpHill");
	List<InputEvent> inputEvents;
	int lane;
	int lap;
	int inputInterval = 100;
	float tapRate;
	int inputIntervalCount;
	bool tWasPressed, tIsPressedNow;
	float tAngle;
	float tSpeed;
	float tAcc;
	float tGravity;
	float tAngleX;
	float tAngleZ;
	float tDistanceToMyTrack;
	float tLaneDamp;
	float tSnowDamp;
	float tDistanceFromTrack;
	float tTurnSpeed;
	float tMagnitude;
	float tProjectedDistance;
	Quaternion tTargetRotation;
	Vector3 tGoalLineDirection;
	Vector3 rhs;
	Vector3 lhs;
	Vector3 tLineVector;
	Vector3 tGoalToPlayerDirection;

	Transform _cachedTransform;

	public Transform cachedTransform {
		get {
			if (_cachedTransform == null) {
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	public void Reset() {
		state = State.starting;
		index = 0;
		isPressed = false;
		velocity = Vector3.zero;
		frame = 0;
		lap = 0;
		tapRate = 0;
		// lane == 0 picks the side of the track line. The skier faces track point 1, is aligned to
		// the terrain, then raised by offset.
		cachedTransform.position = Track.instance.GetPositionPlusPerpendicular(0, lane == 0);
		cachedTransform.LookAt(Track.instance.GetPositionPlusPerpendicular(1, lane == 0));
		TerrainTools.AlignToTerrain(cachedTransform);
		cachedTransform.position += Vector3.up * offset;
		// The player gets materialSwe when the user's country_code is "sv", else materialNor. The
		// opponent gets a B variant when both codes agree on "sv" (both or neither), otherwise the
		// plain material for its own code.
		if (owner == Owner.player) {
			if (ServerManager.instance.userInfo.country_code == "sv") {
				skierRenderer.material = materialSwe;
			}
			else {
				skierRenderer.material = materialNor;
			}
		}
		else {
			if (ServerManager.instance.userInfo.country_code == "sv") {
				if (ServerManager.instance.opponentInfo.country_code == "sv") {
					skierRenderer.material = materialSweB;
				}
				else {
					skierRenderer.material = materialNor;
				}
			}
			else {
				if (ServerManager.instance.opponentInfo.country_code == "sv") {
					skierRenderer.material = materialSwe;
				}
				else {
					skierRenderer.material = materialNorB;
				}
			}
		}
	}

	public void Init(int lane) {
		this.lane = lane;

		Reset();
	}

	public void StartRace(RaceData racedata) {
		if (owner == Owner.player) {
			// The player starts with an empty list that it fills. The opponent copies the recorded
			// list, so RemoveAt during replay leaves racedata.inputEvents intact.
			inputEvents = new List<InputEvent>();
		}
		else {
			inputEvents = new List<InputEvent>(racedata.inputEvents.ToArray());
		}
		state = State.racing;
	}


	void Update() {
		// In an uphill animator state, accelerating follows tapping alone. Elsewhere it follows
		// the button, or, late in the race (frame above 1200), steady tapping while pitched up
		// more than 3 degrees.
		if (animator.GetCurrentAnimatorStateInfo(0).nameHash == acceleratingUpHillHash ||
			animator.GetCurrentAnimatorStateInfo(0).nameHash == glidingUpHillHash) {
			animator.SetBool("accelerating", tapRate > 0.5f);
		}
		else {
			animator.SetBool("accelerating", isPressed || (frame > 1200 && tapRate > 0.5f && angle > 3));
		}
		animator.SetFloat("speed", velocity.magnitude);
		animator.SetFloat("angle", angle);
		// Coasting nose-down sets a small snowBreak for sound; FixedUpdate recomputes it on each
		// racing step.
		if (!isPressed) {
			if (angle < -3) {
				snowBreak = 0.1f;
			}
		}
	}

	void FixedUpdate() {
		if (state == State.racing) {
			// Input state before this step, compared below to detect a flip.
			tWasPressed = isPressed;
			if (owner == Owner.player) {
				inputIntervalCount++;

				tIsPressedNow = Input.GetKey("space") || Input.GetMouseButton(0);
				// Press changes are logged without position or velocity.
				if (tIsPressedNow != isPressed) {
					isPressed = tIsPressedNow;
					var inputEvent = new InputEvent(frame, isPressed ? 1 : 0, null, null);
					inputEvents.Add(inputEvent);
				}

				// Every inputInterval (100) steps, a snapshot with position and velocity is
				// logged; replay writes these back onto the opponent.
				if (inputIntervalCount == inputInterval) {
					inputIntervalCount = 0;
					var inputEvent = new InputEvent(frame, isPressed ? 1 : 0, V3.FromVector3(transform.position),
						V3.FromVector3(velocity));
					inputEvents.Add(inputEvent);
				}
			}
			else {
				// Applies every event due at or before this frame, in list order; snapshots
				// overwrite position and velocity.
				while (inputEvents.Count > 0 && frame >= inputEvents[0].f) {
					if (inputEvents[0].l != null) {
						transform.position = inputEvents[0].l.ToVector3();
					}
					if (inputEvents[0].v != null) {
						velocity = inputEvents[0].v.ToVector3();
					}
					isPressed = inputEvents[0].p == 1;
					inputEvents.RemoveAt(0);
				}
				// Once the recording runs out, the opponent keeps pushing.
				if (inputEvents.Count == 0) {
					isPressed = true;
				}
			}

			// Example: from 0, a flip gives 0.6; a later step without a flip decays it to 0.576.
			tapRate = 0.96f * tapRate + (tWasPressed != isPressed ? 0.6f : 0);
			if (tapRate > 4.2f)
				tapRate = 4.2f;

			tSpeed = velocity.magnitude;
			// A flip while slow (under 5) and tapping lightly jumps tapRate to 5.5. That is above
			// the cap, which ran earlier; the next step decays it to 5.28, and the cap brings it
			// down to 4.2.
			if (tWasPressed != isPressed && tapRate < 2.3f && tSpeed < 5f) {
				tapRate = 5.5f;
			}
			frame++;
		}
		else if (state >= State.finishing) {
			isPressed = false;
			if (velocity.magnitude < 0.5f) {
				state = State.finished;
			}
		}

		if (state >= State.racing) {
			angle = CalculateAngle();

			tSpeed = velocity.magnitude;

			// Between track indices 225 and 264, thrust comes from tapRate instead of the button.
			// For example, tapRate 3.8 and thrust 12 give 0.45 * 3.8 * 14 = 23.94.
			if (index > 225 && index < 264) {
				tAcc = 0.45f * Mathf.Min(tapRate, 3.8f) * (thrust + 2);
			}
			else {
				tAcc = isPressed ? thrust : 0;
				// Just before that stretch, a slow skier who is pressing gets a push of 30.
				if (index > 215 && index < 225 && tSpeed < 3) {
					tAcc = isPressed ? 30 : 0;
				}
			}
			tGravity = 9.8f;
			// Pitch and roll are converted to radians with the sign flipped. Only their sines are
			// used, so the 0–360 Euler range needs no wrapping here.
			tAngleX = -cachedTransform.localRotation.eulerAngles.x * Mathf.PI / 180;
			tAngleZ = -cachedTransform.localRotation.eulerAngles.z * Mathf.PI / 180;
			// Example on flat ground with thrust 12, damp 0.98 and a 0.02 step: speed 10 becomes
			// 9.8 + 0.24 - 0.04 = 10, so pressing holds about speed 10.
			tSpeed = damp * tSpeed + (tAcc - mass * tGravity * (Mathf.Sin(tAngleX) + Mathf.Sin(tAngleZ))) * Time.fixedDeltaTime;
			tSpeed -= 0.04f;

			// Distance from the skier to its lane's segment between index-1 and index. Close to
			// the lane the factor 1.0015 adds speed; farther out it drains speed. Either way it
			// applies only above speed 9.
			tDistanceToMyTrack = DistancePointLine(cachedTransform.position, Track.instance.GetPositionPlusPerpendicular(index - 1, lane == 0) + Vector3.up * offset, Track.instance.GetPositionPlusPerpendicular(index, lane == 0) + Vector3.up * offset);
			tLaneDamp = 1.0015f;
			if (tDistanceToMyTrack > 0.1f) {
				tLaneDamp = 0.999f;
			}
			if (tDistanceToMyTrack > 0.2f) {
				tLaneDamp = 0.998f;
			}
			if (tDistanceToMyTrack > 0.4f) {
				tLaneDamp = 0.996f;
			}
			outsideMyTrack = tDistanceToMyTrack > 0.4f;
			if (tSpeed > 9f) {
				tSpeed *= tLaneDamp;
			}

			// Distance from the track centre beyond distanceToSnow, capped at snowRange, sets the
			// snow damping. For example, 1.25 gives 0.5, a factor of 0.975 and snowBreak 0.25.
			// Lerp clamps its fraction, so no gap damps harder than snowDamp.
			closestPosition = Track.instance.GetPosition(index) + Vector3.up * offset;
			tDistanceFromTrack = Vector3.Distance(cachedTransform.position, closestPosition);
			tDistanceFromTrack = Mathf.Max(0, tDistanceFromTrack - distanceToSnow);
			tDistanceFromTrack = Mathf.Min(tDistanceFromTrack, snowRange);
			inSnow = tDistanceFromTrack > 0;
			tSnowDamp = Mathf.Lerp(1f, snowDamp, tDistanceFromTrack);
			tSpeed *= tSnowDamp;
			snowBreak = 10 * (1 - tSnowDamp);

			// Speed is a scalar; its direction always comes from the skier's facing.
			velocity = cachedTransform.forward * tSpeed;
			cachedTransform.position += velocity * Time.fixedDeltaTime;

			// index can run past the last track point. On lap 0 it is wrapped back; in the ingame
			// view the lane then swaps for lap 1, and elsewhere the race ends with "won".
			index = Track.instance.GetClosestIndexPlusPerpendicular(index, cachedTransform.position, lane == 0);
			if (lap == 0 && index > Track.instance.positions.Length - 1 && state == State.racing) {
				index -= Track.instance.positions.Length;
				lap++;
				if (Menus.instance.currentView == Menus.instance.ingameView) {
					lane = (lane == 0 ? 1 : 0);
				}
				else {
					state = State.finished;
					animator.SetTrigger("won");
				}
			}
			else if (lap == 1 && index > Track.instance.positions.Length - 7 && state == State.racing) {
				lap++;
				state = State.finishing;
				animator.SetTrigger("finish");
				if (owner == Owner.player) {
					CameraController.instance.state = CameraController.State.finish;
				}
			}

			// Steers toward a point 1 plus a tenth of the speed ahead of index. It turns at up to
			// maxTurnSpeed degrees per second, plus extraTurnSpeedWhenNotAccelerating while
			// coasting.
			targetPosition = Track.instance.GetPositionPlusPerpendicular(
				index + 1 + tSpeed * 0.1f + (tDistanceToMyTrack > 0.5f ? 0 : 0), lane == 0) + Vector3.up * offset;
			tTargetRotation = Quaternion.LookRotation(targetPosition - cachedTransform.position);
			tTurnSpeed = maxTurnSpeed + (isPressed ? 0 : extraTurnSpeedWhenNotAccelerating);
			cachedTransform.rotation = Quaternion.RotateTowards(cachedTransform.rotation, tTargetRotation, tTurnSpeed * Time.fixedDeltaTime);

			// Re-seats the skier on the terrain after moving and rotating, then lifts it by offset
			// as Reset does.
			TerrainTools.AlignToTerrain(cachedTransform);
			cachedTransform.position += Vector3.up * offset;

			// A positive dot means the skier has passed track point 0 in the direction of travel;
			// that ends the race and starts CheckWin.
			if (state == State.finishing) {
				tGoalLineDirection = Track.instance.GetPositionPlusPerpendicular(1, lane == 0) - Track.instance.GetPositionPlusPerpendicular(0, lane == 0);
				tGoalToPlayerDirection = cachedTransform.position - Track.instance.GetPositionPlusPerpendicular(0, lane == 0);
				float dot = Vector3.Dot(tGoalLineDirection, tGoalToPlayerDirection);
				if (dot > 0) {
					state = State.finished;
					StartCoroutine(CheckWin());
				}
			}
		}
	}

	/// <summary>
	/// After 0.75 s, plays win or lose; a null winner counts as a win. Only the player's instance
	/// calls FinishRace.
	/// </summary>
	IEnumerator CheckWin() {
		yield return new WaitForSeconds(0.75f);
		Skier winner = GameScript.instance.GetWinner();
		if (winner == this || winner == null) {
			animator.SetTrigger("win");
		}
		else {
			animator.SetTrigger("lose");
		}

		if (owner == Owner.player) {
			GameScript.instance.FinishRace();
		}
	}

	/// <summary>
	/// Hands out the recorded list itself, not a copy, together with the opposite lane.
	/// </summary>
	public RaceData GetRaceData() {
		RaceData raceData = new RaceData();
		raceData.lane = lane == 0 ? 1 : 0;
		raceData.inputEvents = inputEvents;
		return raceData;
	}

	/// <summary>
	/// Wraps the nose-up pitch into -180..180. For example, Euler x 350 gives -350, which becomes
	/// 10.
	/// </summary>
	float CalculateAngle() {
		tAngle = -cachedTransform.localRotation.eulerAngles.x;
		while (tAngle > 180) {
			tAngle -= 360;
		}
		while (tAngle < -180) {
			tAngle += 360;
		}
		return tAngle;
	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(closestPosition, 0.5f);

		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(targetPosition, 0.5f);
	}


	/// <summary>
	/// Distance to the closest point on the segment, not on the infinite line.
	/// </summary>
	float DistancePointLine(Vector3 point, Vector3 lineStart, Vector3 lineEnd) {
		return Vector3.Magnitude(ProjectPointLine(point, lineStart, lineEnd) - point);
	}

	Vector3 ProjectPointLine(Vector3 point, Vector3 lineStart, Vector3 lineEnd) {
		// Get heading
		rhs = point - lineStart;
		tLineVector = lineEnd - lineStart;
		tMagnitude = tLineVector.magnitude;
		lhs = tLineVector;
		// For a segment shorter than 1e-6, lhs stays unnormalised and the clamp range is near 0,
		// so the result is about lineStart.
		if (tMagnitude > 1E-06f) {
			lhs = lhs / tMagnitude;
		}
		tProjectedDistance = Mathf.Clamp(Vector3.Dot(lhs, rhs), 0f, tMagnitude);
		return lineStart + lhs * tProjectedDistance;
	}
}

public class RaceData {
	public int lane;
	public List<InputEvent> inputEvents;

	public RaceData() {
	}

	public RaceData(int lane, List<InputEvent> inputEvents) {
		this.lane = lane;
		this.inputEvents = inputEvents;
	}
}

/// <summary>
/// One recorded input step. l and v are null for press changes and set for periodic snapshots.
/// </summary>
public class InputEvent {
	//"F", frame
	public int f;

	//"P", pressed
	public int p;
	//"L", location
	public V3 l;

	//"V", velocity
	public V3 v;

	public InputEvent() {
	}

	public InputEvent(int f, int p, V3 l, V3 v) {
		this.f = f;
		this.p = p;
		this.l = l;
		this.v = v;
	}
}

/// <summary>
/// Plain float triple that carries Vector3 values inside InputEvent.
/// </summary>
public class V3 {
	public float x;
	public float y;
	public float z;

	public V3() {
	}

	public V3(float x, float y, float z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static V3 FromVector3(Vector3 vector3) {
		return new V3(vector3.x, vector3.y, vector3.z);
	}

	public Vector3 ToVector3() {
		return new Vector3(x, y, z);
	}
}
