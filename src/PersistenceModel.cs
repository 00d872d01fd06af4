using UnityEngine;

/// <summary>
/// The saved game as JSON, and the loading screen prefab.
/// </summary>
[System.Serializable]
public class PersistenceModel
{
    public JSONObject _data;
    public GameObject loadingScreenPrefab;
}
