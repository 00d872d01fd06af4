/*
 * Forwards any click on this UI object to the tutorial controller, and does nothing when no
 * controller exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialBackgroundButtonSignalView : MonoBehaviour, IPointerClickHandler {
    public void OnPointerClick (PointerEventData data) {
        if (TutorialController.instance != null) {
            TutorialController.instance.OnClickSignal();
        }
    }
}
