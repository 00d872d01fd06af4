using UnityEngine;

/// <summary>
/// The targets of the power-ups. The power-up data names a field here by its target and
/// powerUpTarget joined, e.g. "self" + "BallController".
/// </summary>
[System.Serializable]
public class PowerUpsModel
{
    /// <summary>
    /// Power-ups are used only while this input is active and enabled.
    /// </summary>
    public Behaviour input;
    public BallController selfBallController;
    public BallController opponentBallController;
    public GameObject selfBasket;
}
