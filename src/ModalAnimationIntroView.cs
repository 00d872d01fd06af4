/*
 * Opens a modal panel with a pop-in that works while the game is paused. Start makes every Image
 * and Text under the panel invisible and scales it up from 0.7. A 0.1-second value tween acts only
 * as a timer whose completion fades the contents back in over 0.3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalAnimationIntroView : MonoBehaviour {
    public GameObject pannel;

    void Start() {
        FadeStatistic(pannel, 0f, 0f, 0f);

        // ignoreTimeScale lets the timer finish even when Time.timeScale is 0.
        iTween.ValueTo(this.gameObject, iTween.Hash("time", 0.1f, "ignoreTimeScale", true, "oncomplete", "FadeImage", "onupdate", "FakeFunction", "from", 0, "to", 1f));
        iTween.ScaleFrom(pannel, iTween.Hash("time", 0.4f, "x", 0.7f, "y", 0.7f, "easeType", iTween.EaseType.easeOutQuad, "ignoreTimeScale", true));
    }

    /// <summary>
    /// Receives the tweened value from ValueTo and discards it.
    /// </summary>
    public void FakeFunction(float v) { }

    void FadeImage() {
        FadeStatistic(pannel, 0.3f, 0f, 1f);
    }

    /// <summary>
    /// Fades all active Image and Text components under the object at once, ignoring time scale;
    /// the delay argument is not read here.
    /// </summary>
    void FadeStatistic(GameObject statistic, float time, float delay, float alpha) {
        Transform[] allchildren = statistic.transform.GetComponentsInChildren<Transform>();
        foreach (Transform t in allchildren) {
            if (t.GetComponent<Image>() != null) {
                Image image = t.GetComponent<Image>();
                image.CrossFadeAlpha(alpha, time, true);
            } else if (t.GetComponent<Text>() != null) {
                Text txt = t.GetComponent<Text>();
                txt.CrossFadeAlpha(alpha, time, true);
            }
        }
    }
}
