/*
 * Places a transform on the active terrain's surface and tilts it to the slope, keeping its
 * heading.
 */
using UnityEngine;

public static class TerrainTools {
	static Vector3 _vec;
	static Vector3 back;
	static Vector3 front;
	static float _x, _y;

	public static void AlignToTerrain(Transform transform) {
		// Terrain-local x and z divided by the terrain size give the 0..1 coordinates that the
		// interpolation calls take.
		_vec = Terrain.activeTerrain.transform.InverseTransformPoint(transform.position);
		_x = _vec.x / Terrain.activeTerrain.terrainData.size.x;
		_y = _vec.z / Terrain.activeTerrain.terrainData.size.z;
		_vec.x = transform.position.x;
		_vec.z = transform.position.z;
		_vec.y = Terrain.activeTerrain.terrainData.GetInterpolatedHeight(_x, _y);
		transform.position = _vec;
		_vec = Terrain.activeTerrain.terrainData.GetInterpolatedNormal(_x, _y);
		// Heading comes from terrain heights sampled one unit behind and one unit ahead, so the
		// yaw is kept while the pitch matches the slope. Up is the terrain normal.
		back = transform.position - transform.forward;
		back.y = Terrain.activeTerrain.SampleHeight(back);
		front = transform.position + transform.forward;
		front.y = Terrain.activeTerrain.SampleHeight(front);
		transform.rotation = Quaternion.LookRotation(front - back, _vec);
	}
}
