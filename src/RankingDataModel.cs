using UnityEngine;

/// <summary>
/// One row of a leaderboard.
/// </summary>
public class RankingDataModel
{
    public int rank;
    public string id;
    public string name;
    public long points;
    public Texture2D image;
    public bool me;
}
