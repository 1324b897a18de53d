/*
 * Clamps each velocity axis of a rigidbody entering this trigger between minVelocity and
 * maxVelocity. It does this once on entry, and only while activated.
 */
using UnityEngine;

public class VelocityLimitZone : MonoBehaviour
{
	public bool debugLog = false;
	public bool activated = true;
	/// <summary>
	/// With these defaults every positive component is cut to zero, so a velocity of (5, -3, 2)
	/// becomes (0, -3, 0).
	/// </summary>
	public Vector3 maxVelocity = new Vector3(0,0,0);
	public Vector3 minVelocity = new Vector3(-1000,-1000,-1000);

	void OnTriggerEnter(Collider collider)
	{
		// The body may sit on a parent of the collider; a collider without one is not limited.
		Rigidbody rigidbody = collider.attachedRigidbody;
		if (rigidbody == null)
			return;

		if(debugLog)
			Debug.Log(rigidbody.velocity);

		if (activated)
		{
			Vector3 rigidbodyVelocity = rigidbody.velocity;

			// On each axis the max is applied before the min, so the min wins if it exceeds the
			// max. With max.x 0 and min.x 2, an x of 5 becomes 0 and then 2.
			if (rigidbodyVelocity.x > maxVelocity.x)
			{
				rigidbodyVelocity.x = maxVelocity.x;
			}
			if (rigidbodyVelocity.x < minVelocity.x)
			{
				rigidbodyVelocity.x = minVelocity.x;
			}

			if (rigidbodyVelocity.y > maxVelocity.y) 
			{
				rigidbodyVelocity.y = maxVelocity.y;
			}
			if (rigidbodyVelocity.y < minVelocity.y)
			{
				rigidbodyVelocity.y = minVelocity.y;
			}

			if (rigidbodyVelocity.z > maxVelocity.z) 
			{
				rigidbodyVelocity.z = maxVelocity.z;
			}
			if (rigidbodyVelocity.z < minVelocity.z)
			{
				rigidbodyVelocity.z = minVelocity.z;
			}
			rigidbody.velocity = rigidbodyVelocity;
		}
	}
}
