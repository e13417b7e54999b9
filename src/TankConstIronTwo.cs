/*
 * Declares enums for bot steering, movement and attack states, and for tank wheel and weapon
 * status.
 */
using UnityEngine;

internal enum BotSteering
{
    LEFT,
    RIGHT,
    ZERO
}

internal enum BotMoving
{
    FORWARD,
    BACK,
    STAY,
    AIMING
}

internal enum BotAttack
{
    SLEEP,
    ATACK
}

public enum TankWheelStatus
{
    ACCELERATE,
    NONE
}

public enum TankWeaponStatus
{
    READY,
    RECHARGE
}
