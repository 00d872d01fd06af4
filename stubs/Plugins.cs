// Replaces small outside plug-ins: TouchGesture (swipe recognition), the in-game log Console,
// UnityDictionary<K,V> (a serializable dictionary) and the spreadsheet connector that LoadingDataModel
// holds, which stands in for the remote spreadsheet and its client by reading <sheet>.json from a folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TouchGesture
{
    [Serializable]
    public class GestureSettings
    {
        /// <summary>Pixels the pointer must travel for a swipe.</summary>
        public float minSwipeDistance = 50f;
    }

    readonly GestureSettings _settings;

    public TouchGesture(GestureSettings settings) { _settings = settings ?? new GestureSettings(); }

    /// <summary>Waits for a press and its release, then reports the swipe by its main direction with both positions.</summary>
    public IEnumerator CheckSingleSwipe(Action<Vector2, Vector2> onLeft, Action<Vector2, Vector2> onRight, Action<Vector2, Vector2> onUp, Action<Vector2, Vector2> onDown)
    {
        while (true)
        {
            while (!Input.GetMouseButtonDown(0)) yield return null;
            Vector2 start = Input.mousePosition;
            while (!Input.GetMouseButtonUp(0)) yield return null;
            Vector2 end = Input.mousePosition;
            Vector2 delta = end - start;
            if (delta.magnitude >= _settings.minSwipeDistance)
            {
                if (Math.Abs(delta.x) > Math.Abs(delta.y)) (delta.x < 0 ? onLeft : onRight)(start, end);
                else (delta.y > 0 ? onUp : onDown)(start, end);
            }
            yield return null;
        }
    }
}

public class Console : MonoBehaviour
{
    /// <summary>Whether the log window shows.</summary>
    public bool show;
}

namespace UnityEngine
{
    [Serializable]
    public abstract class UnityDictionary<K, V>
    {
        public List<K> keys = new List<K>();
        public List<V> values = new List<V>();

        /// <summary>A missing key gives the default value.</summary>
        public V this[K key]
        {
            get
            {
                int i = keys.IndexOf(key);
                return i < 0 ? default(V) : values[i];
            }
            set
            {
                int i = keys.IndexOf(key);
                if (i < 0) { keys.Add(key); values.Add(value); }
                else values[i] = value;
            }
        }
    }
}

public class SpreadsheetConnector : MonoBehaviour
{
    /// <summary>The folder that holds the sheets; none set or a sheet missing is a connection error.</summary>
    public string folder;

    public void Connect(string sheet, Action<string, bool> callback)
    {
        string file = string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, sheet + ".json");
        if (file == null || !File.Exists(file)) callback(null, true);
        else callback(File.ReadAllText(file), false);
    }
}
