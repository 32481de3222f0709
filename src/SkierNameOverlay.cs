/*
 * Positions a name label over the player or opponent skier and fades it in at the start of a race.
 * The label stays hidden while either skier is missing or the ingame view is not shown.
 */
#region

using UnityEngine;

#endregion

public class SkierNameOverlay : MonoBehaviour {
	#region Type enum

	public enum Type {
		player,
		opponent
	}

	#endregion

	public Type type;
	public UILabel label;
	public float offset;
	Vector3 targetPos;
	Transform targetTransform;

	void Update() {
		if (GameScript.instance.skierPlayer == null || GameScript.instance.skierOpponent == null) {
			label.enabled = false;
			label.alpha = 0;
			return;
		}
		if (Menus.instance.currentView != Menus.instance.ingameView) {
			label.enabled = false;
			label.alpha = 0;
			return;
		}

		label.text = type == Type.player ? ServerManager.instance.userInfo.username : ServerManager.instance.opponentInfo.username;
		label.enabled = true;

		targetTransform = type == Type.player ? GameScript.instance.skierPlayer.transform : GameScript.instance.skierOpponent.transform;

		// Viewport coordinates (0..1) multiplied by UIRoot's manual size place the label in UI
		// units. For example, x 0.5 on a 1024 width gives 512.
		targetPos = Camera.main.WorldToViewportPoint(targetTransform.position + Vector3.up * offset);
		targetPos.x *= UIRoot.list[0].manualWidth;
		targetPos.y *= UIRoot.list[0].manualHeight;
		targetPos.z = 0;
		transform.localPosition = targetPos;
		// Fades in at 1 per second while the player is starting, then fades out at half that rate.
		if (GameScript.instance.skierPlayer.state == Skier.State.starting) {
			label.alpha = Mathf.Clamp01(label.alpha + Time.deltaTime);
		}
		else {
			label.alpha = Mathf.Clamp01(label.alpha - Time.deltaTime / 2);
		}
	}
}
