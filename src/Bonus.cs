/*
 * Spins a pickup in place. When a collider whose name contains "Player" enters its trigger, it
 * moves the pickup far below the level and restores it to its starting position 120 seconds later.
 */
using UnityEngine;
using System.Collections;

public class Bonus : MonoBehaviour 
{
	Vector3 origPos;

	Transform bonusTransform;

	// Use this for initialization
	void Start () {
		bonusTransform = transform;
		origPos = bonusTransform.position;
	}
	
	// Update is called once per frame
	void Update () {
		bonusTransform.RotateAroundLocal( Vector3.up, Time.deltaTime);
	}

	void OnTriggerEnter(Collider _collider)
	{
		if(_collider.name.Contains("Player"))
		{
			Vector3 _pos = bonusTransform.position;
			_pos.y = -1000;
			bonusTransform.position = _pos;

			StartCoroutine(WaitAndRefreshPosition());
		}
	}

	IEnumerator WaitAndRefreshPosition()
	{
		yield return new WaitForSeconds(120);

		bonusTransform.position = origPos;
	}
}
