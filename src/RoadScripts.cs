/*
 * Moves this object along a smooth curve through the marker positions at a set speed, looping back
 * to the start at the end. Start first samples the curve into a dense points array and records
 * each segment's length and the total length, then makes the scene camera follow this object. Each
 * frame, Update adds speed times frame time to the traveled distance and searches the sampled
 * points from index el to place and turn the object. The el index carries between frames so each
 * search resumes near the last position.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadScripts : MonoBehaviour {
	
	public Vector3[] markers;
	
	public Vector3[] points;
	
	public float totalDistance;
	
	public float[] distances;																		// distances from marker to marker
	
	private Vector3 newPos;
	
	private float deltaT;
	
	private float traveled;
	
	private Vector3 prevPos = Vector3.zero;
	
	private Vector3 oldDir = Vector3.zero;
	
	private float offset;
	
	private float slope;
	
	private float avSpeed;
	
	private float cSpeed;
	
	private float startTime;
	
	public float speed = 1;
	
	private float speedAdjust = 1;
	
	private float speedHeightAdjust = 1;
	
	private float iDist;																			// intersect distance
	
	private float elDist;																			// elapsed distance
	
	private int el;																					// elapsed arround which point
	
	
	//##################################################################################################
	// initialisation
	
	private void Start() {
		GetDistances();
		ResetVars();
		
		// Overrides whatever speed was set in the inspector.
		speed = 30;
		
		// The first camera found gets a follow component aimed at this object.
		Camera cam = (Camera) GameObject.FindObjectOfType(typeof(Camera));
		if (cam != null) {
			GameObject camObj = cam.gameObject;
			camObj.AddComponent(typeof(SmoothFollowER));
			SmoothFollowER smooth = (SmoothFollowER) camObj.GetComponent(typeof(SmoothFollowER));
			smooth.target = transform;
		}
			
	}
	
	private void ResetVars() {				
		traveled = 0;
		startTime = Time.time;
		el = 1;
	}
	//##################################################################################################
	// follow road
	
	private void Update() {	
		
		if (speed == 0) return;
		
		deltaT = Time.deltaTime;
		float moveBy = deltaT * speed;												// distance based on framrate and speed
		float lastTraveled = traveled;
		
		elDist = traveled;
		traveled += moveBy;
		Vector3 dir = Vector3.zero;
		
		float curDist = 0;
		// Sums sample-to-sample lengths from points[el] until they cover this frame's step. With a
		// step of 0.5 and samples 0.2 apart, the sums are 0.2, 0.4 and then 0.6, so the third
		// segment is chosen.
		for (int k = el; k < points.Length -1; k++) {
			curDist += Vector3.Distance(points[k], points[k+1]);							// cumulative

			if (lastTraveled + curDist >= traveled) {
				dir = (points[k+1] - points[k]).normalized;
				
				// This is how far the sum overshoots the step; in the example above, 0.6 - 0.5 =
				// 0.1.
				iDist = lastTraveled + curDist - traveled;									// traveled from intersection 
				elDist += iDist;
				
				newPos += dir * iDist;
				// Puts the object that overshoot short of the chosen segment's end point.
				newPos = points[k+1] - dir * iDist;
				// The next frame's search starts from this segment instead of from the beginning.
				el = k;																		// set elapsed
				break;
			} 
			else {
				elDist += Vector3.Distance(points[k], points[k+1]);							// set elapsed distance
				iDist = 0;
			}
		}
		
		// Setting el back to 1 sends the next frame's search to the start of the track.
		if (traveled >= totalDistance) {
			ResetVars();																	// reset track
			Debug.Log("End of the Track");
		}
		
		float specDist = 0;
		// On the first frame there is no previous position, so the current speed stays 0.
		if (prevPos != Vector3.zero) specDist = Vector3.Distance(prevPos, newPos);			// set specific distance
		
		Vector3 flatDir = new Vector3(dir.x, 0, dir.z).normalized;
		// The angle in degrees between the heading and its level projection, from 0 to 90; it is
		// made negative when the object moves downhill.
		slope = Vector3.Angle(dir, flatDir);
		if (prevPos.y > newPos.y) slope *= -1;
		
		if (slope == 0) speedHeightAdjust = 1;
		else if (slope > 0) speedHeightAdjust = -slope * 0.05F;
		else if (slope < 0) speedHeightAdjust = -slope * 0.05F;
		
		prevPos = newPos;
		
		// A level vector at right angles to the heading, used for a sideways offset.
		Vector3 sideDir = new Vector3(-dir.z, 0, dir.x).normalized;	
		
		newPos += sideDir * -offset;
		
		transform.position = newPos;
		transform.forward = dir;
		// The factor 3.6 turns units per second into kilometres per hour if one unit is a metre.
		avSpeed = traveled * (3.6f / (Time.time - startTime));						// get average speed
		cSpeed = specDist * (3.6f / deltaT);										// get current speed
		
		oldDir = dir;
	}
	//##################################################################################################
	// get distances
	
	private void GetDistances() {
		distances = GetTrackInfo(markers);
	}
	
	public float[] GetTrackInfo(Vector3[] tr) {
		List<float> d = new List<float>();
		List<Vector3> p = new List<Vector3>();
		
		totalDistance = 0;
		
		float cDist = 0;				// cumulative distance
		Vector3 oldp = Vector3.zero;
		float old_t = 0;
		
		// Each curve segment needs four neighbouring markers, so fewer than four markers give no
		// segments and an empty distances array.
		for (int k = 1; k < tr.Length - 2; k++) {
			if (old_t > 0) old_t--;
			old_t = 0;
			
			float incr = 0.0005f; // accuracy
			
			// With a step of 0.0005, each segment yields about 2000 samples.
			for (float t = old_t; t < 1; t += incr) {
				Vector3 nextp = LinePoint(tr[k-1], tr[k], tr[k+1], tr[k+2], t);
				p.Add(nextp);
				
				if (oldp != Vector3.zero) {
					float newDist = Vector3.Distance(oldp, nextp);
					totalDistance += newDist;
					cDist += newDist;
				}
				
				oldp = nextp;
				
				old_t = t;
			}
			
			// Adds the length of this segment only; cDist is cleared for the next one.
			d.Add(cDist);
			cDist = 0;	
			points = p.ToArray();
		}
		return d.ToArray();
	}
						
	//##################################################################################################
	// spline LinePoint													Main curve algorithm
	
	private Vector3 LinePoint(Vector3 P0, Vector3 P1, Vector3 P2, Vector3 P3, float t) {
		// This is a cubic Hermite curve whose tangents are half the distance between neighbouring
		// markers. At t = 0 it returns P1 and at t = 1 it returns P2.
		float tt = t * t;
		float ttt = tt * t;
		
		Vector3 T1 = 0.5F * (P2 - P0);
		Vector3 T2 = 0.5F * (P3 - P1);
	
		float a = (2.0f * ttt-3.0f * tt + 1.0f);
		float b = (-2.0f * ttt + 3.0f * tt);
		float c = (ttt - 2.0f * tt + t);
		float d = (ttt - tt);
	
		Vector3 p = (a*P1 + b*P2 + c*T1 + d*T2);
		
		return p;
	}
}
