/*
 * Controls the player's tank. On Android it reads on-screen touch buttons, and elsewhere it reads
 * the arrow keys and Space; it passes them to the base controller's drive and fire methods and
 * draws the matching HUD in OnGUI. Button rects are laid out once in Start from the screen size.
 * Update picks the pressed or unpressed textures as it reads input, so OnGUI only draws what
 * Update chose. Pickups change top speed and reload time, and OnEnable restores both. In
 * multiplayer, only the instance owned by this peer reads input and draws the HUD, while damage,
 * reset and destruction are broadcast by RPC so that every peer applies them.
 */
using UnityEngine;
using System.Collections;

public class PlayerTank : BaseTankController {

    /// <summary>
    /// Fast-shoot pickup state: while this is set, ShootBullet counts shots and restores the normal
    /// reload time at FAST_SHOOT_COUNT.
    /// </summary>
    private bool isFastShoot;
    private int fastShootCounter;
    private const int FAST_SHOOT_COUNT = 6;
    /// <summary>
    /// Normal reload time; pickups compare RECHARGE_TIME to it exactly to tell whether the fire
    /// bonus is active.
    /// </summary>
    private const float RECHARGE_TIME_CONST = 0.9f;
    public Camera playerCamera;

    /// <summary>
    /// Steps in the heart gauge; heartsTxt is indexed from 0 up to this value, so health 0 to 100
    /// needs heartsCount + 1 textures.
    /// </summary>
    private int heartsCount = 5;

    public Texture menuTxt;
    public Texture leftArrowTxt;
    public Texture rightArrowTxt;
    public Texture upArrowTxt;
    public Texture downArrowTxt;

    public Texture leftArrowPressedTxt;
    public Texture rightArrowPressedTxt;
    public Texture upArrowPressedTxt;
    public Texture downArrowPressedTxt;

    public Texture shootPressedTxt;
    public Texture shootTxt;

    /// <summary>
    /// The speed and fire icons switch between gray and lit textures to show whether a pickup is
    /// active.
    /// </summary>
    public Texture shootBonusGrayTxt;
    public Texture shootBonusTxt;
    private Texture curShootBonusTxt;

    public Texture speedBonusGrayTxt;
    public Texture speedBonusTxt;
    private Texture curSpeedBonusTxt;

    public Texture[] heartsTxt;

    Texture currentHeartTxt;

    /// <summary>
    /// Arrow textures for the current frame, reset to unpressed in each Update and swapped for the
    /// pressed ones while held.
    /// </summary>
    Texture currentLAtxt;
    Texture currentRAtxt;
    Texture currentUAtxt;
    Texture currentDAtxt;

    /// <summary>
    /// Rects are in GUI coordinates with the origin at the top left; Update flips touch positions
    /// to match.
    /// </summary>
    Rect menuRect;
    Rect leftArrowRect;
    Rect rightArrowRect;
    Rect upArrowRect;
    Rect downArrowRect;

    Rect shootRect;
    /// <summary>
    /// Second fire button, placed on the left edge above the left arrow.
    /// </summary>
    Rect shoot2Rect;

    Rect heartRect;
    Rect bonusSpeedRect;
    Rect bonusShootRect;

    /// <summary>
    /// Whether this peer owns the tank in multiplayer; set once in Start from the network view.
    /// </summary>
    bool isMineNetwork;

	
	// Use this for initialization
	void Start () 
    {
        // The base controller's Start runs first, and only then is the reload time set to this
        // tank's constant.
        base.Start();

        RECHARGE_TIME = RECHARGE_TIME_CONST;
        // Rects are computed once from the current screen size and reused by Update and OnGUI.
        menuRect = GetMenuRect();
        leftArrowRect = GetLeftArrowRect();
        rightArrowRect = GetRightArrowRect();
        upArrowRect = GetUpArrowRect();
        downArrowRect = GetDownArrowRect();
        shootRect = GetShootRect();
        shoot2Rect = GetShoot2Rect();
        heartRect = GetHeartRect();

        bonusSpeedRect = GetBonusSpeedRect();
        bonusShootRect = GetBonusShootRect();

        curShootBonusTxt = shootBonusGrayTxt;
        curSpeedBonusTxt = speedBonusGrayTxt;

        isFastShoot = false;
        fastShootCounter = 0;

	    if (isMultiplayer)
        {
            isMineNetwork = networkView.isMine;

		    // A tank owned by another peer gets no camera, and its rigidbody is made kinematic so
		    // that local physics does not move it.
		    if (!isMineNetwork)
            {
			    playerCamera.enabled = false;
			    rigidbody.isKinematic = true;
		    }
        }
	}

    /// <summary>
    /// Restores base speed, normal fire rate and gray bonus icons.
    /// </summary>
    protected override void OnEnable()
    {
        RECHARGE_TIME = RECHARGE_TIME_CONST;
        currentMaxSpeed = MAX_SPEED;
        curSpeedBonusTxt = speedBonusGrayTxt;
        curShootBonusTxt = shootBonusGrayTxt;
        base.OnEnable();
    }
	
	void ResetTank()
	{
        // In multiplayer the reset goes to every peer, including this one, so all copies restore
        // the same state.
        if (isMultiplayer)
        {
            networkView.RPC("NetworkResetTank", RPCMode.All);
        }
        else
        {
            LocalResetTank();
        }
	}

    [RPC]
    void NetworkResetTank()
    {
        LocalResetTank();
    }

    void LocalResetTank()
    {
        isDestroyed = false;
        // Full health is restored, and any damage smoke is destroyed at once.
        health = 100;
        if (currentSmokeObject != null)
        {
            Destroy(currentSmokeObject, 0.0f);
            currentSmokeObject = null;
        }
        // Stops the pickup and recharge timers, then reuses OnEnable to clear any active pickups
        // on respawn.
        StopAllCoroutines();
        OnEnable();
    }
	
	
	// Update is called once per frame
    void Update()
    {
        if (isMultiplayer)
        {
            // Only the owning peer reads input, and only while the multiplayer controller allows
            // the GUI.
            if (!isMineNetwork || !GameApp.Instance.SharedLevelMPController.CanDrawGui)
            {
                return;
            }
        }

        // ResetWheels and NotUpAndDownPressed run before any input is read; the keyboard branch
        // calls NotUpAndDownPressed again when neither Up nor Down is held.
        ResetWheels();
        NotUpAndDownPressed();

        // Textures start unpressed each frame, and any control held below swaps in its own pressed
        // texture.
        currentLAtxt = leftArrowTxt;
        currentDAtxt = downArrowTxt;
        currentRAtxt = rightArrowTxt;
        currentUAtxt = upArrowTxt;

        // Scales health to heartsCount steps and truncates: health 100 picks index 5, health 50
        // picks index 2 (2.5 rounded down), and health 19 picks index 0.
        currentHeartTxt = heartsTxt[(int)(heartsCount * (health / 100.0f))];

        if (Application.platform == RuntimePlatform.Android)
        {
            foreach (Touch item in Input.touches)
            {
                Vector2 guiPos = item.position;
                // Touch positions measure y from the bottom and GUI rects from the top, so y is
                // flipped: on a 720-high screen a touch at y 100 becomes 620.
                guiPos.y = Screen.height - guiPos.y;

                // For one touch, up wins over down; separate fingers on up and down each call
                // their own method in the same frame.
                if (upArrowRect.Contains(guiPos))
                {
                    currentUAtxt = upArrowPressedTxt;
                    UpPressed();
                }
                else if (downArrowRect.Contains(guiPos))
                {
                    currentDAtxt = downArrowPressedTxt;
                    DownPressed();
                }

                // Either fire button works, and ShootPressed runs once for each touch on them in a
                // frame.
                if (shootRect.Contains(guiPos) || shoot2Rect.Contains(guiPos))
                {
                    ShootPressed();
                }

                if (menuRect.Contains(guiPos))
                {
                    // The menu button pauses through whichever level controller matches the mode.
                    if (isMultiplayer)
                    {
                        GameApp.Instance.SharedLevelMPController.SetPauseMenu(true);
                    }
                    else
                    {
                        GameApp.Instance.SharedLevelController.SetPauseMenu(true);
                    }
                }
            }

            // Steering is read in a second pass over the same touches; for one touch, left wins
            // over right.
            foreach (Touch item in Input.touches)
            {
                Vector2 guiPos = item.position;
                guiPos.y = Screen.height - guiPos.y;


                if (leftArrowRect.Contains(guiPos))
                {
                    currentLAtxt = leftArrowPressedTxt;
                    LeftPressed();
                }
                else if (rightArrowRect.Contains(guiPos))
                {
                    currentRAtxt = rightArrowPressedTxt;
                    RightPressed();
                }
            }


        }
        else
        {
            // On the keyboard, Up wins over Down and Left wins over Right when both are held;
            // Space fires.
            if (Input.GetKey(KeyCode.UpArrow))
            {
                currentUAtxt = upArrowPressedTxt;
                UpPressed();
            }
            else if (Input.GetKey(KeyCode.DownArrow))
            {
                currentDAtxt = downArrowPressedTxt;
                DownPressed();
            }
            else
            {
                NotUpAndDownPressed();
            }

            if (Input.GetKey(KeyCode.LeftArrow))
            {
                currentLAtxt = leftArrowPressedTxt;
                LeftPressed();
            }
            else if (Input.GetKey(KeyCode.RightArrow))
            {
                currentRAtxt = rightArrowPressedTxt;
                RightPressed();
            }

            if (Input.GetKey(KeyCode.Space))
            {
                ShootPressed();
            }
        }
    }

    void OnTriggerEnter(Collider _collider)
    {
        // Pickups are recognized only by the name of the collider's object.
        if (_collider.name == "BonusHealth")
        {
            health = 100;
            if (currentSmokeObject != null)
            {
                Destroy(currentSmokeObject, 0.0f);
                currentSmokeObject = null;
            }
        }
        else if (_collider.name == "BonusSpeed")
        {
            // Applied only at base speed, so a second pickup during the bonus neither stacks nor
            // restarts the timer; for example, MAX_SPEED 10 becomes 15 for 50 seconds.
            if (currentMaxSpeed == MAX_SPEED)
            {
                currentMaxSpeed *= 1.5f;
                curSpeedBonusTxt = speedBonusTxt;
                StartCoroutine(WaitAndSetNormalSpeed(50));
            }
        }
        else if (_collider.name == "BonusFastShoot")
        {
            // Applied only at the normal reload time, so it does not stack: 0.9 becomes 0.27 for
            // the next FAST_SHOOT_COUNT shots, which are counted in ShootBullet.
            if (RECHARGE_TIME == RECHARGE_TIME_CONST)
            {
                isFastShoot = true;
                fastShootCounter = 0;
                curShootBonusTxt = shootBonusTxt;
                RECHARGE_TIME *= 0.3f;
            }
        }
    }


    void OnCollisionEnter(Collision _collision)
    {
        // Any collider whose name contains Bullet counts as a hit.
        if (_collision.collider.name.Contains("Bullet"))
        {
            if (isMultiplayer)
            {
                // Only the owner reports the hit, with an RPC to all peers, so each copy takes the
                // damage once rather than once for each peer that saw the collision.
                if (isMineNetwork)
                {
                    networkView.RPC("NetworkCollisionBulletEvent", RPCMode.All);
                }
            }
            else
            {
                NetworkCollisionBulletEvent();
            }
		}
    }

    [RPC]
    void NetworkCollisionBulletEvent()
    {
        // Damage is subtracted before the base handler runs, so the base handler runs with the
        // reduced health.
        health -= BULLET_DAMAGE;
        base.OnCollisionEnter();
    }

    [RPC]
    protected override void ShootBullet()
    {
        // Counts shots fired under the bonus; the 6th shot restores the normal reload time and the
        // gray icon, and then still fires through the base method.
        if (isFastShoot)
        {
            fastShootCounter++;
            if (fastShootCounter >= FAST_SHOOT_COUNT)
            {
                isFastShoot = false;
                fastShootCounter = 0;
                curShootBonusTxt = shootBonusGrayTxt;
                RECHARGE_TIME = RECHARGE_TIME_CONST;
            }
        }
        base.ShootBullet();
    }

    IEnumerator WaitAndSetNormalSpeed(float _time)
    {
        yield return new WaitForSeconds(_time);
        curSpeedBonusTxt = speedBonusGrayTxt;
        // Ends the speed bonus after _time seconds by restoring MAX_SPEED and the gray icon.
        currentMaxSpeed = MAX_SPEED;
    }

    IEnumerator WaitAndSetNormalShoot(float _time)
    {
        yield return new WaitForSeconds(_time);
        RECHARGE_TIME = RECHARGE_TIME_CONST;
    }

    protected override void OnZeroHealth()
    {
        // In multiplayer only the owner broadcasts the destruction, so each peer's controller is
        // called once with this tank's GameObject.
        if (isMultiplayer)
        {
            if (isMineNetwork)
            {
                networkView.RPC("SendMultiplayerDestroy", RPCMode.All);
            }
        }
        else
        {
            GameApp.Instance.SharedLevelController.OnPlayerDestroy();
        }
    }

    [RPC]
    void SendMultiplayerDestroy()
    {
        GameApp.Instance.SharedLevelMPController.OnPlayerDestroy(gameObject);
    }

    void EnableCamera()
    {
        playerCamera.enabled = true;
    }

    void DisableCamera()
    {
        playerCamera.enabled = false;
    }


    void OnGUI()
    {
        if (isMultiplayer)
        {
            if (!isMineNetwork || !GameApp.Instance.SharedLevelMPController.CanDrawGui)
            {
                return;
            }
        }
        GUI.DrawTexture(menuRect, menuTxt);
        GUI.DrawTexture(heartRect, currentHeartTxt);
        GUI.DrawTexture(leftArrowRect, currentLAtxt);
        GUI.DrawTexture(rightArrowRect, currentRAtxt);
        GUI.DrawTexture(upArrowRect, currentUAtxt);
        GUI.DrawTexture(downArrowRect, currentDAtxt);

        // Both fire buttons show the pressed texture for as long as the weapon is recharging.
        if (currentWeaponStatus == TankWeaponStatus.RECHARGE)
        {
            GUI.DrawTexture(shootRect, shootPressedTxt);
            GUI.DrawTexture(shoot2Rect, shootPressedTxt);
        }
        else
        {
            GUI.DrawTexture(shootRect, shootTxt);
            GUI.DrawTexture(shoot2Rect, shootTxt);
        }

        GUI.DrawTexture(bonusSpeedRect, curSpeedBonusTxt);
        GUI.DrawTexture(bonusShootRect, curShootBonusTxt);
    }

    /// <summary>
    /// On a 720-high screen, sideHeight is 180 and the up arrow is 232.2 wide at x = Screen.width
    /// − 232.2, y = 360.
    /// </summary>
    Rect GetUpArrowRect()
    {
        float x, y, width, height;

        float sideHeight = Screen.height * 0.25f;
        width = sideHeight * 1.29f;

        x = Screen.width - width;
        y = Screen.height - sideHeight * 2;
        height = sideHeight;

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// Sits directly below the up arrow in the bottom-right corner, with the same width of 1.29 × a
    /// quarter of the screen height.
    /// </summary>
    Rect GetDownArrowRect()
    {
        float x, y, width, height;

        float sideHeight = Screen.height * 0.25f;
        width = sideHeight * 1.29f;

        x = Screen.width - width;
        y = Screen.height - sideHeight;
        height = sideHeight;

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// Bottom-left, 1.4 × a quarter of the screen height wide; the right arrow starts at x = width,
    /// exactly where this one ends.
    /// </summary>
    Rect GetLeftArrowRect()
    {
        float x, y, width, height;

        float sideHeight = Screen.height * 0.25f;
        width = sideHeight * 1.4f;

        x = 0;
        y = Screen.height - sideHeight;
        height = sideHeight;

        return new Rect(x, y, width, height);
    }

    Rect GetRightArrowRect()
    {
        float x, y, width, height;

        float sideHeight = Screen.height * 0.25f;
        width = sideHeight * 1.4f;

        x = width;
        y = Screen.height - sideHeight;
        height = sideHeight;

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// Square button just left of the down arrow: on 1280×720, sideHeight is 180, x = 1280 − 232.2
    /// − 180 = 867.8 and y = 540.
    /// </summary>
    Rect GetShootRect()
    {
        float x, y, width, height;

        float sideHeight = Screen.height * 0.25f;
        width = sideHeight;

        x = Screen.width - GetDownArrowRect().width - width;
        y = Screen.height - sideHeight;
        height = sideHeight;

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// Square on the left edge, stacked directly above the left arrow: on a 720-high screen, y =
    /// 540 − 180 = 360.
    /// </summary>
    Rect GetShoot2Rect()
    {
        float x, y, width, height;

        float sideHeight = Screen.height * 0.25f;
        width = sideHeight;

        x = 0;
        y = GetLeftArrowRect().y - sideHeight;
        height = sideHeight;

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// Screen.width / 2 is integer division; on 1280×720, sideHeight is 72 and x = 640 + 36 = 676.
    /// </summary>
    Rect GetScoreRect()
    {
        float x, y, width, height;

        float sideHeight = Screen.height * 0.1f;
        width = sideHeight;

        x = Screen.width / 2 + width / 2;
        y = sideHeight;
        height = sideHeight;

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// Same size as GetScoreRect's box: x = 640 − 36 = 604 on a 1280-wide screen, so it ends at
    /// 676, exactly where that box starts.
    /// </summary>
    Rect GetScoreDivRect()
    {
        float x, y, width, height;

        float sideHeight = Screen.height * 0.1f;
        width = sideHeight;

        x = Screen.width / 2 - width / 2;
        y = sideHeight;
        height = sideHeight;

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// Top-left square, 15% of the screen height: 108 on a 720-high screen.
    /// </summary>
    Rect GetMenuRect()
    {
        float x, y, width, height;

        float sideHeight = Screen.height * 0.15f;
        width = sideHeight;

        x = 0;
        y = 0;
        height = sideHeight;

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// On 1280×720, a 108 square at x = 1280 − 162 = 1118 and y = 54.
    /// </summary>
    Rect GetHeartRect()
    {
        float x, y, width, height;

        float sideHeight = Screen.height * 0.15f;
        width = sideHeight;

        x = Screen.width - width * 1.5f;
        y = sideHeight * 0.5f;
        height = sideHeight;

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// On a 720-high screen, a 72 square at x = 36 and y = 108 + 72 = 180, leaving a one-icon gap
    /// under the menu button.
    /// </summary>
    Rect GetBonusSpeedRect()
    {
        float x, y, width, height;

        float sideHeight = Screen.height * 0.1f;
        width = sideHeight;

        x = width / 2;
        y = GetMenuRect().height  + sideHeight;
        height = sideHeight;

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// One icon height below the speed icon, with no gap: y = 252 on a 720-high screen.
    /// </summary>
    Rect GetBonusShootRect()
    {
        float x, y, width, height;

        float sideHeight = Screen.height * 0.1f;
        width = sideHeight;

        x = width / 2;
        y = GetMenuRect().height + sideHeight + sideHeight;
        height = sideHeight;

        return new Rect(x, y, width, height);
    }
}
