/*
 * Editor-only helper that, while not playing, keeps an object on the terrain and zeroes every
 * child's local position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SnapToTerrain : MonoBehaviour {	
	public bool align;
	
	void Update () {
		if (!Application.isPlaying) {
			if (align) {
				TerrainTools.AlignToTerrain(transform);
				// Pitching by -90 degrees turns forward to where up pointed, so the 0.1 push lifts
				// the object off the slope.
				transform.Rotate(-90, 0, 0);
				transform.position += transform.forward * 0.1f;		
			} else {
				Vector3 v = transform.position;
				v.y = Terrain.activeTerrain.SampleHeight(transform.position);
				transform.position = v;
			}
			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild(i).localPosition = Vector3.zero;
			}
		}
	}
}
