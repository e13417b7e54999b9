/*
 * AI tank that clears its wheel inputs each frame, decides where to face and whether to fire, then
 * replays those decisions through the base input methods. When idle (STAY), it checks whether the
 * player is in range and starts a random timed move. MoveAndStop returns it to STAY afterwards.
 * Without a visible player, it follows waitPoints in a loop.
 */
using UnityEngine;
using System.Collections;

public class BotTank : BaseTankController 
{
	enum BotMoving{FORWARD, BACK, STAY, AIMING}
	enum BotSteering{LEFT, RIGHT, ZERO}
	enum BotAttack{SLEEP, ATACK}

	//==============================================//
	public bool isStayWait;

	public Transform[] waitPoints;

	public Transform playerTankTransform;

	BotMoving botMoving;

	/// <summary>
	/// Random moves are drawn from this pair only; BACK and STAY come from the rules in
	/// ChooseNextWork and MoveAndStop.
	/// </summary>
	BotMoving[] moves = new BotMoving[]{BotMoving.FORWARD, BotMoving.AIMING};

	BotSteering botSteering;

	BotAttack botAttack;

	Quaternion targetRotation;

	public float ATTACK_DISTANCE = 200;

	int currentWaitPointIndex;

	bool isPlayerVisible;

	bool isBotDestroyed;
	//==============================================//

	protected override void OnEnable ()
	{
		botMoving = BotMoving.STAY;
		base.OnEnable ();
	}

	// Use this for initialization
	void Start () {
		base.Start();

		botMoving = BotMoving.STAY;
	}
	
	// Update is called once per frame
	void Update () {
		if( isBotDestroyed)
			return;

		// The wheels are zeroed each frame, so only the inputs UpdateBot sends in this frame drive
		// the tank.
		ResetWheels();

		UpdateLogic();
		UpdateBot();
	}

	void UpdateLogic()
	{
		//find player
		if( botMoving == BotMoving.STAY)
		{
			CheckPlayerVisibility();
			ChooseNextWork();
		}

		//set target
		if(isPlayerVisible)
			CalculateTargetRotation(playerTankTransform.position);
		else if(waitPoints.Length != 0)
		{
			// Within 15 units of the current point, the index advances and wraps from the last
			// point to 0; with 3 points, index 2 becomes 0.
			if(Vector3.Distance(tankTransform.position, waitPoints[currentWaitPointIndex].position) < 15)
				currentWaitPointIndex = (currentWaitPointIndex == waitPoints.Length-1) ? 0 : ++currentWaitPointIndex;

			CalculateTargetRotation(waitPoints[currentWaitPointIndex].position);
		}

		float _targetAngle = targetRotation.eulerAngles.y;
		float _currentAngle = tankTransform.rotation.eulerAngles.y;

		// Yaw angles run from 0 to 360; when they differ by more than 180, both are shifted into
		// the -180 to 180 range. For example, current 350 and target 10 become -10 and 10, so the
		// bot steers right.
		if( Mathf.Abs(_currentAngle - _targetAngle) > 180)
		{
			if(_currentAngle > 180 )
				_currentAngle -= 360;
			if(_targetAngle > 180 )
				_targetAngle -= 360;
		}

		// Differences under 2 degrees count as aligned, and being aligned with a visible player is
		// the only case that arms an attack.
		if(Mathf.Abs(_targetAngle - _currentAngle) < 2)
			_targetAngle = _currentAngle;

		if( _targetAngle > _currentAngle)
			botSteering = BotSteering.RIGHT;
		else if(_targetAngle < _currentAngle)
			botSteering = BotSteering.LEFT;
		else 
		{
			botSteering = BotSteering.ZERO;
			if(isPlayerVisible && botAttack == BotAttack.SLEEP)
				botAttack = BotAttack.ATACK;
		}

		// A bot with isStayWait set does not turn unless the player is visible.
		if(isStayWait && !isPlayerVisible)
			botSteering = BotSteering.ZERO;
	}

	void UpdateBot()
	{
		//moving
		if(botMoving == BotMoving.FORWARD)
			UpPressed();
		else if(botMoving == BotMoving.BACK)
			DownPressed();
		else 
			NotUpAndDownPressed();

		//steering
		if(botSteering == BotSteering.LEFT)
			LeftPressed();
		else if(botSteering == BotSteering.RIGHT)
			RightPressed();

		//attack
		if(botAttack == BotAttack.ATACK)
		{
			// The attack is consumed at once; ShootPressed still ignores it while the gun
			// recharges.
			botAttack = BotAttack.SLEEP;
			ShootPressed();
		}
	}

	void CheckPlayerVisibility()
	{
		// Visible means within ATTACK_DISTANCE and less than 20 units apart in height; no
		// line-of-sight test is made.
		if(Vector3.Distance(tankTransform.position, playerTankTransform.position) <= ATTACK_DISTANCE)
		{
			if( Mathf.Abs(tankTransform.position.y - playerTankTransform.position.y ) < 20)
			{
				isPlayerVisible = true;
				return;
			}
		}

		isPlayerVisible = false;
	}

	void ChooseNextWork()
	{
		//random work
		int _randomValue = Random.Range(0, moves.Length);
		BotMoving _bm = moves[_randomValue];

		if(_bm == BotMoving.FORWARD)
		{
			// A forward move becomes backing up when the player is closer than 30 units.
			if( Vector3.Distance(tankTransform.position, playerTankTransform.transform.position) < 30)
				_bm = BotMoving.BACK;
		}

		if(isStayWait)
			_bm = BotMoving.AIMING;

		StartCoroutine( MoveAndStop(_bm));
	}

	/// <summary>
	/// Gets the facing toward _pos by turning the transform with LookAt and then restoring it;
	/// UpdateLogic uses only the yaw.
	/// </summary>
	void CalculateTargetRotation(Vector3 _pos)
	{
		Quaternion _origRot = tankTransform.rotation;
		tankTransform.LookAt( _pos);
		targetRotation = tankTransform.rotation;
		tankTransform.rotation = _origRot;
	}

	//move and stopping
	IEnumerator MoveAndStop(BotMoving _bm)
	{
		botMoving = _bm;
		
		// Integer Random.Range excludes the upper bound, so the wait runs from 1.50 to 2.99
		// seconds.
		float _waitTime = Random.Range(150,300) / 100f;
		yield return new WaitForSeconds( _waitTime);
		
		botMoving = BotMoving.STAY;
	}

	//destroy bot
	void OnCollisionEnter(Collision _collision)
	{
		if(_collision.collider.name.Contains("Bullet"))
		{
			health -= BULLET_DAMAGE;
			base.OnCollisionEnter();
		}
	}
	//================================================//
	protected override void OnZeroHealth ()
	{
		// This is set before the base destroys the object so Update stops driving; the level
		// controller then counts the loss.
		isBotDestroyed = true;
		Brake();
		GameApp.Instance.SharedLevelController.OnBotDestroy();

		base.OnZeroHealth ();
	}
}
