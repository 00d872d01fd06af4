/*
 * Settings for the computer opponent's ball, throw delay and random horizontal range.
 */
using UnityEngine;

[System.Serializable]
public class IAInputModel
{
    public BallController ball;
    public float delayTime;
    public Vector2 randomXTrace;
}
