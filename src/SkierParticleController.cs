/*
 * Scales particle lifetime and opacity with the linked skier's speed, reaching full at 15. Plow
 * systems emit 30 per second while the skier coasts downhill or is in snow.
 */
using UnityEngine;

public class SkierParticleController : MonoBehaviour {
	public Skier skier;
	public ParticleSystem[] plowParticleSystems;
	public float alpha;

	void Update() {
		alpha = Mathf.Clamp01(skier.velocity.magnitude / 15);
		particleSystem.startLifetime = 0.45f * alpha;
		particleSystem.startColor = new Color(1, 1, 1, 1 * alpha);

		for (int i = 0; i < plowParticleSystems.Length; i++) {
			plowParticleSystems[i].emissionRate = (!skier.isPressed && skier.angle < -3) || skier.inSnow ? 30 : 0;
			plowParticleSystems[i].startColor = new Color(1, 1, 1, 1 * alpha);
			plowParticleSystems[i].startLifetime = 0.45f;
		}
	}
}
