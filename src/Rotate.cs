/*
 * Spins this object around its local z axis by -speed degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	public float speed;
    
	void Update()
    {
		transform.Rotate(new Vector3(0f ,0f ,1f), Time.deltaTime * -speed);
    }
}
