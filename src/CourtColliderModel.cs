/*
 * Gives court collision handling access to both balls.
 */
using UnityEngine;

[System.Serializable]
public class CourtColliderModel
{
    public BallController playerBall;
    public BallController opponentBall;
}
