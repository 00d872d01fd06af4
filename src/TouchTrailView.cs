/*
 * Follows the held mouse or touch in world space, fading to half opacity as a press starts and
 * back to transparent after release. It starts hidden and freezes while paused or when the player
 * cannot interact.
 */
using UnityEngine;

public class TouchTrailView : MonoBehaviour {
    public AppGameMechanicController app;

    private bool	_isClicking;
    private float	_alpha;

	void Start () {
        iTween.FadeTo(this.gameObject, iTween.Hash("alpha", 0, "time", 0.2f));
	}
	
	void Update () {
        if (PauseController.isPaused || !app.model.playerCanInteract) {
            return;
        }

        if (Input.GetMouseButton(0)) {
            if (!_isClicking) {
                _isClicking = true;
                iTween.FadeTo(this.gameObject, iTween.Hash("alpha", 0.5f, "time", 0.2f));
            }

            Vector3 touchPos = Input.mousePosition;
            // ScreenToWorldPoint treats z as the distance from the camera, so the trail sits one
            // unit ahead of it.
            touchPos.z = 1f;

            this.transform.position = Camera.main.ScreenToWorldPoint(touchPos);
        } else {
            if (_isClicking) {
                _isClicking = false;
                iTween.FadeTo(this.gameObject, iTween.Hash("alpha", 0, "time", 0.6f, "delay", 0.3f));
            }
        }
	}
}
