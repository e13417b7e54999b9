/*
 * Tank driving, shooting and damage handling shared by tank subclasses, which call the input
 * methods such as UpPressed, LeftPressed and ShootPressed. Those route through Accelerate, Brake
 * and Steer, which write torque, brake and steer angles to all four wheel colliders at once.
 * currentWheelStatus links the calls: steering uses a small angle while driving, and a pivot turn
 * when the status is NONE. Shooting moves through a READY/RECHARGE state, and collisions spawn a
 * score effect and check the health hooks.
 */
using UnityEngine;
using System.Collections;

public class BaseTankController : MonoBehaviour 
{
	//================================================//
	//sets of opportunities
	protected const float TORQUE_NORMAL = 30;
	protected const float TORQUE_STEER = 6;
	protected const float BRAKE_NORMAL = 50;
	protected const float MAX_SPEED = 220; 

	protected const float STEER_STAY_ANGLE = 80;
	protected const float STEER_MOVING_ANGLE = 5;

	protected const float BULLET_DAMAGE = 10;
	//================================================//
	//wheels
	public WheelCollider wc_1_1;
	public WheelCollider wc_1_2;
	public WheelCollider wc_2_1;
	public WheelCollider wc_2_2;

	//bullet
	public GameObject bulletPrefab;
	public GameObject scoresCounter;

	//smoke
	public GameObject smokePrefab;
	protected GameObject currentSmokeObject;

	//rb position
	public Transform centerOfMass;

	//bullet position
	public Transform bulletPos;

	//current tank rigidbody
	protected Rigidbody tankRigidbody;
	//current tank transform
	protected Transform tankTransform;

	//current states
	protected TankWeaponStatus currentWeaponStatus;
	protected TankWheelStatus currentWheelStatus;

	protected float currentMaxSpeed;
	protected float RECHARGE_TIME = 1.1f;

	protected float health = 100;

	protected bool isDestroyed;
	protected bool isMultiplayer;
	//================================================//
	// Use this for initialization
	protected void Start () {
		// Any GAME_MODE other than 0 counts as multiplayer; an unset key reads as 0, which means
		// single player.
		isMultiplayer = (PlayerPrefs.GetInt("GAME_MODE") == 0) ? false : true;

		tankRigidbody = rigidbody;
		tankTransform = transform;

		// The centre of mass uses the marker's local position, so the marker is expected to sit
		// directly under the tank in the hierarchy.
		tankRigidbody.centerOfMass = centerOfMass.localPosition;

		currentMaxSpeed = MAX_SPEED;
	}

	protected virtual void OnEnable()
	{
		// The gun is re-armed each time the component is enabled.
		currentWeaponStatus = TankWeaponStatus.READY;
	}

	//wheel control block
	#region WHEELS CONTROL
	protected void UpPressed()
	{
		//forward drive
		if(wc_1_1.rpm < 0)
			Brake();
		else
			Accelerate(1);
	}

	protected void DownPressed()
	{
		//backward drive
		if(wc_1_1.rpm > 0)
			Brake();
		else
			Accelerate(-1);
	}

	protected void LeftPressed()
	{
		Steer(-1);
	}

	protected void RightPressed()
	{
		Steer(1);
	}

	protected void NotUpAndDownPressed()
	{
		// Resetting the status to NONE makes the next Steer call pivot in place.
		Brake();
		currentWheelStatus = TankWheelStatus.NONE;
	}

	protected void ShootPressed()
	{
		if(currentWeaponStatus == TankWeaponStatus.READY)
		{
			// RPCMode.All runs ShootBullet on every peer, including this one, so each peer spawns
			// its own bullet.
			if(isMultiplayer)
				networkView.RPC("ShootBullet", RPCMode.All);
			else
				ShootBullet();
		}
	}

	protected void ResetWheels()
	{
		TorqueWC(0);
		BrakeWC(0);
		SetWheelsAngle(0);

		currentWheelStatus = TankWheelStatus.NONE;
	}

	protected void BrakeWC(float _value)
	{
		wc_1_1.brakeTorque = _value;
		wc_1_2.brakeTorque = _value;
		wc_2_1.brakeTorque = _value;
		wc_2_2.brakeTorque = _value;
	}

	protected void TorqueWC(float _value)
	{
		wc_1_1.motorTorque = _value;
		wc_1_2.motorTorque = _value;
		wc_2_1.motorTorque = _value;
		wc_2_2.motorTorque = _value;
	}

	/// <summary>
	/// The wc_1 pair and the wc_2 pair get opposite angles; for example, Steer(1) at rest gives +80
	/// on wc_1 and -80 on wc_2.
	/// </summary>
	protected void SetWheelsAngle(float _angle)
	{
		wc_1_1.steerAngle = _angle;
		wc_1_2.steerAngle = _angle;
		wc_2_1.steerAngle = -_angle;
		wc_2_2.steerAngle = -_angle;
	}
	#endregion
	//=================================================//
	//tank control methods
	#region INTERNAL METHODS
	protected void Accelerate(float _plusOrMinus)
	{
		currentWheelStatus = TankWheelStatus.ACCELERATE;

		BrakeWC(0);
		TorqueWC(TORQUE_NORMAL * _plusOrMinus);

		// Torque is cut while wc_1_1 spins faster than the cap (220 rpm), so speed hovers near the
		// cap.
		if(Mathf.Abs(wc_1_1.rpm) > currentMaxSpeed)
			TorqueWC(0);
	}

	protected void Brake()
	{
		currentWheelStatus = TankWheelStatus.ACCELERATE;

		TorqueWC(0);
		BrakeWC(BRAKE_NORMAL);
	}

	protected void Steer(float _plusOrMinus)
	{
		//steer in control
		if(currentWheelStatus != TankWheelStatus.NONE)
			SetWheelsAngle(STEER_MOVING_ANGLE * _plusOrMinus);
		else
		{
			BrakeWC(0);
			TorqueWC(TORQUE_STEER);

			//for more Angels of steering and more speed on round corners
			if(Mathf.Abs(wc_1_1.rpm) > MAX_SPEED)
				TorqueWC(0);
			
			SetWheelsAngle(STEER_STAY_ANGLE * _plusOrMinus);
		}
	}

	[RPC]
	protected virtual void ShootBullet()
	{
		// The bullet spawns at bulletPos, is pushed along its own forward axis, and is removed
		// after 3 seconds even if it hits nothing.
		GameObject _bullet = (GameObject)Instantiate( bulletPrefab, bulletPos.position, bulletPos.rotation);
		_bullet.rigidbody.AddRelativeForce( Vector3.forward * 300);

		Destroy(_bullet, 3);

		//we can fire after RECHARGE_TIME
		StartCoroutine(WaitAndRecharge(RECHARGE_TIME));
	}

	/// <summary>
	/// Holds the weapon in RECHARGE for _time seconds; ShootPressed ignores presses until the state
	/// is READY again.
	/// </summary>
	protected IEnumerator WaitAndRecharge(float _time)
	{
		currentWeaponStatus = TankWeaponStatus.RECHARGE;
		yield return new WaitForSeconds(_time);
		currentWeaponStatus = TankWeaponStatus.READY;
	}
	#endregion

	protected virtual void OnCollisionEnter()
	{
		//onBulletCollision
		Destroy(Instantiate(scoresCounter, tankTransform.position,tankTransform.rotation), 1);

		// Health is compared exactly and is lowered by subclasses: at 10 damage per hit from 100,
		// the 8th hit reaches 20 and the 10th reaches 0. isDestroyed keeps OnZeroHealth to one
		// call.
		if(health == 0 && !isDestroyed)
		{
			isDestroyed = true;
			OnZeroHealth();
		}
		else if(health == 20)
		{
			OnSmallHealth();
		}
	}

	protected virtual void OnSmallHealth()
	{
		// Only one smoke object is created, and it is parented to the tank so it moves with it.
		if(currentSmokeObject == null)
		{
			currentSmokeObject = (GameObject)Instantiate( smokePrefab, tankTransform.position, Quaternion.identity);
			currentSmokeObject.transform.parent = tankTransform;
		}
	}

	protected virtual void OnZeroHealth()
	{
		Destroy(gameObject, 0);
	}
}
