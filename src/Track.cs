/*
 * Keeps a closed loop of track points and answers position queries along it, using fractional
 * indices where the integer part picks a point and the fraction blends toward the next. Lane
 * positions are the centre line shifted sideways by offset, and the closest-index methods map a
 * world position back to a track index. Awake publishes the component through the static instance.
 */
using UnityEngine;

public class Track : MonoBehaviour
{
	public Vector3[] markers;
	public Vector3[] positions;
	public static Track instance;
	public float offset = 0.9f;

	void Awake()
	{
		instance = this;
	}

	public Vector3 GetPosition( float index )
	{
		while( index < 0.0f ) index += positions.Length;
		// Indices wrap both ways: with 10 positions, 3.25 blends positions[3] and positions[4] at
		// 0.25, and 9.5 blends positions[9] and positions[0].
		return Vector3.Lerp( positions[Mathf.FloorToInt( index ) % positions.Length], positions[( Mathf.FloorToInt( index ) + 1 ) % positions.Length], index % 1.0f );
	}

	public Vector3 GetPositionPlusPerpendicular( float index, bool leftLane )
	{
		Vector3 before = GetPosition( Mathf.Floor( index - 1 ) );
		Vector3 after = GetPosition( Mathf.Floor( index + 1 ) );

		Vector3 dir = after - before;
		// The direction comes from the points one before and one after the floored index; (z, 0,
		// -x) turns it 90 degrees in the horizontal plane, is scaled to unit length, then to
		// offset, negated for the left lane.
		Vector3 offset = new Vector3( dir.z, 0, -dir.x ) / Mathf.Sqrt( Mathf.Pow( dir.z, 2 ) + Mathf.Pow( dir.x, 2 ) ) * ( leftLane ? -this.offset : this.offset );

		return GetPosition( index ) + offset;		
	}

	/// <summary>
	/// Walks forward from the given index while each next point is closer, stopping at the first
	/// that is not, so it finds only the nearest point ahead along that run.
	/// </summary>
	public int GetClosestIndex( int index, Vector3 worldPosition )
	{
		float currMinDist = Vector3.Distance( positions[index], worldPosition );

		while( true )
		{
			index = ( index + 1 ) % positions.Length;

			float nextDist = Vector3.Distance( positions[index], worldPosition );

			if( nextDist < currMinDist )
			{
				currMinDist = nextDist;
			}
			else
			{
				break;
			}
		}

		// The stopping index is one past the closest, so step back one, wrapping to the last point
		// when the stop is 0.
		if( index == 0 )
			return positions.Length - 1;
		else
			return index - 1;
	}

	public float GetClosestIndexPlusPerpendicular( float index, Vector3 worldPosition, bool leftLane )
	{		
		index = Mathf.Floor( index );

		Vector3 curr = GetPositionPlusPerpendicular( index, leftLane);
		Vector3 next = GetPositionPlusPerpendicular( index + 1, leftLane);
		Vector3 nextNext = GetPositionPlusPerpendicular( index + 2, leftLane);

		float distToCurr = Vector3.Distance( curr, worldPosition);
		float distToNextNext = Vector3.Distance( nextNext, worldPosition);

		// If the point two ahead is closer than the current one, the search moves forward one
		// segment.
		if( distToNextNext < distToCurr )
		{
			index++;
			curr = next;
			next = nextNext;
		}

		Vector3 currToPosition = worldPosition - curr;
		Vector3 currToNext = next - curr;

		// Projects the position onto the segment; t is clamped so the result stays between index
		// and index + 1.
		float t = Vector3.Dot( currToNext, currToPosition ) / currToNext.sqrMagnitude;
		
		t = Mathf.Clamp01( t );

		index += t;

		return index;
	}

	void OnDrawGizmosSelected()
	{
		// Draws only in edit mode, markers as yellow spheres and each segment with its two lane
		// lines.
		if( markers == null || markers.Length == 0 || Application.isPlaying ) return;

		Gizmos.color = Color.yellow;
		for( int i = 0; i < markers.Length; i++ ) Gizmos.DrawSphere( markers[i] + Vector3.up, 0.5f );

		if( positions == null || positions.Length == 0 ) return;

		Gizmos.color = Color.white;
		for( int i = 0; i < positions.Length; i++ )
		{
			if( i < positions.Length - 1 )
			{
				Vector3 up = Vector3.up * 0.5f;
				Gizmos.color = Color.blue;
				Gizmos.DrawLine( positions[i] + up, positions[i + 1] + up );
				Gizmos.DrawLine( positions[i] + up, GetPositionPlusPerpendicular( i, true ) + up );
				Gizmos.DrawLine( positions[i] + up, GetPositionPlusPerpendicular( i, false ) + up );

				Gizmos.color = Color.red;
				Gizmos.DrawLine( GetPositionPlusPerpendicular( i - 0.5f, true ) + up, GetPositionPlusPerpendicular( i + 0.5f, true ) + up );

				Gizmos.color = Color.green;
				Gizmos.DrawLine( GetPositionPlusPerpendicular( i - 0.5f, false ) + up, GetPositionPlusPerpendicular( i + 0.5f, false ) + up );
			}
		}
	}
}
