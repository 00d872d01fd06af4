/*
 * Scrolls a RawImage texture sideways by setting the uvRect x to start + time × speed, keeping the
 * size read in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundParallax : MonoBehaviour
{
    public float speed = 0.5f;
    public float start = 0;
    Rect offset;

    void Start()
    {
        offset = new Rect(0, 0, GetComponent<RawImage>().uvRect.width, GetComponent<RawImage>().uvRect.height);
    }

    void Update()
    {
        offset.x = start + Time.time * speed;
        GetComponent<RawImage>().uvRect = offset;
    }
}
