/// <summary>
/// Shared status values of the match and the challenges.
/// </summary>
public static class LBVAValues
{
    /// <summary>
    /// No side has won yet. CheckWinningStatus adds one per objective met, so it is 0.
    /// </summary>
    public const int GAME_STATUS_PLAYING = 0;
    public const int GAME_RESULT_NO_ACTION = 0;
    /// <summary>
    /// The status of an open challenge, the one SaveLevelData advances.
    /// </summary>
    public const int CHALLENGE_STATUS_ACTIVATED = 2;
}
