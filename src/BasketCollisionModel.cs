/*
 * References used to react to a basket: both balls, the HUD, and the money and points particle
 * effects.
 */
using UnityEngine;

[System.Serializable]
public class BasketCollisionModel
{
    public BallController playerBall;
    public BallController opponentBall;
    public GameHUDController hudController;
    public ParticleSystem moneyEarned;
    public ParticleSystem[] pointsFX;
}
