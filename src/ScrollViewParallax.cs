/*
 * Moves a background image with the scroll content, scaled by difference; 0.5 moves it at half
 * speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewParallax : MonoBehaviour {
    public Image background;
    public RectTransform content;
    public float difference;

    public void OnValueChanged(Vector2 position) {
        background.rectTransform.anchoredPosition = content.anchoredPosition * difference;
    }
}
