/*
 * Destroys the bullet when it hits a collider whose name contains "Collider".
 */
using UnityEngine;

public class BulletBehaviour : MonoBehaviour 
{
	void OnCollisionEnter ( Collision _collision  ) {

		if(_collision.collider.name.Contains("Collider"))
			Destroy(gameObject, 0);
	}
}
