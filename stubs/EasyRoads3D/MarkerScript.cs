// Stands in for the EasyRoads3D road tool's marker and road object scripts, which can't be had here:
// only the surface settings that SurfaceScript reads.
using UnityEngine;

public class MarkerScript : MonoBehaviour {
	public RoadObjectScript objectScript;
}

public class RoadObjectScript : MonoBehaviour {
	public int materialType;
	public float surfaceOpacity = 1f;
}
