/*
 * Lists the game's scenes: a start scene, three levels and an end point.
 */
using UnityEngine;

public enum GameScenes
{
    START_SCENE,
    FIRST_LEVEL,
    LEVEL2,
    LEVEL3,
    END_POINT,
}
