using UnityEngine;

/// <summary>
/// Named objects set in the Inspector: sounds, music and effects.
/// </summary>
[System.Serializable]
public class ObjectDictionary : UnityDictionary<Object>
{
}
