/*
 * Moves the snow emitter, in edit mode too, to a point above the track ahead of the player skier.
 * It returns early until camera, the player skier from GameScript and Track all exist.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SnowController : MonoBehaviour {
	public Transform camera;
	public Vector3 offset;
	public float ahead;
	
	ParticleSystem _particleSystem;
	ParticleSystem cachedParticleSystem {
		get{
			if (!_particleSystem) {
				_particleSystem = particleSystem;
			}
			return _particleSystem;
		}
	}
	
	Transform _transform;
	Transform cachedTransform {
		get{
			if (!_transform) {
				_transform = transform;
			}
			return _transform;
		}
	}
	
	Skier _skier;
	Skier cachedSkier {
		get{
			// Keeps retrying each frame while no player skier is found.
			if (!_skier) {
				if (GameScript.instance != null) {
					_skier = GameScript.instance.skierPlayer;
				}				
			}
			return _skier;
		}
	}
	
	void Update(){
		if (camera == null || cachedSkier == null || Track.instance == null) {
			return;
		}
		
		float distance = Vector3.Distance(cachedSkier.cachedTransform.position, camera.position);
		// Placed ahead of the skier's index by speed times ahead, 5 units up.
		cachedTransform.position = Track.instance.GetPosition(cachedSkier.index + cachedSkier.velocity.magnitude * ahead) + Vector3.up * 5;
		
		if (cachedSkier.state >= Skier.State.racing) {
			// While racing, it rises further by 1.5 times the camera-to-skier distance plus half
			// of any positive pitch.
			cachedTransform.position += Vector3.up * distance * 1.5f + Vector3.up * Mathf.Max(0, cachedSkier.angle * 0.5f);
		}
	}
}
