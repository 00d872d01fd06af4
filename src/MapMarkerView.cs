/*
 * Shows one level marker on the road map with a check mark, a padlock and a selection ring. The
 * static _selectedMarker keeps at most one marker selected at a time. Unlocking is chained through
 * iTween callbacks: UnlockChallenge shakes the padlock, BreakChainAnimation fades and grows it,
 * and BreakChainCallback finally hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MapMarkerView : MonoBehaviour {

    /// <summary>
    /// Shared by all markers; selecting another marker clears the ring on this one.
    /// </summary>
    private static MapMarkerView _selectedMarker;

    public Image checker;
    public Image padlock;
    public Image selected;

    private bool _isChecked;
    private bool _isSelected;

    private bool _isLocked = true;
    public bool isLocked {
        get {
            return _isLocked;
        }
        set {
            _isLocked = value;
            padlock.gameObject.SetActive(value);
        }
    }

    public bool isChecked {
        get {
            return _isChecked;
        }
        set {
            _isChecked = value;
            checker.gameObject.SetActive(value);
        }
    }

    public bool isSelected {
        get {
            return _isSelected;
        }
        set {
            _isSelected = value;

            if (value) {
                // Setting false on the current marker hides its ring but leaves it stored here.
                if (_selectedMarker != null && _selectedMarker != this) {
                    _selectedMarker.isSelected = false;
                }
                _selectedMarker = this;
            }

            selected.gameObject.SetActive(value);

            // Pops the ring to 1.2 scale over 0.1 seconds, then back to 1 after a 0.1-second
            // delay.
            if (value) {
                iTween.ScaleTo(selected.gameObject, iTween.Hash("time", 0.1f, "scale", new Vector3(1.2f, 1.2f, 1.2f)));
                iTween.ScaleTo(selected.gameObject, iTween.Hash("time", 0.1f, "scale", new Vector3(1f, 1f, 1f), "delay", 0.1f));
            }
        }
    }

    private int _challengeID;
    private int _levelID;

    // Use this for initialization
    private void Start() {
        // Re-runs the setters so the check, ring and padlock images match the fields, including
        // values assigned before Start.
        isChecked = _isChecked;
        isSelected = _isSelected;
        isLocked = _isLocked;
    }

    internal void SetChallenge(int lvlID, int chID) {
        _levelID = lvlID;
        _challengeID = chID;
    }

    public void ShakeChallenge() {
        iTween.ShakePosition(padlock.gameObject, iTween.Hash("time", 0.2f, "x", 10f));
    }

    /// <summary>
    /// A coroutine, so the caller must run it with StartCoroutine; it waits 1.2 seconds before
    /// playing the chain sound and shaking.
    /// </summary>
    public IEnumerator UnlockChallenge() {
        yield return new WaitForSeconds(1.2f);
        MusicController.instance.PlaySound("ChainBreak");
        // iTween calls BreakChainAnimation by name, so that method must stay public and keep its
        // name.
        iTween.ShakePosition(padlock.gameObject, iTween.Hash("time", 0.6f, "x", 2f, "onComplete", "BreakChainAnimation", "onCompleteTarget", this.gameObject));
    }

    public void BreakChainAnimation() {
        padlock.CrossFadeAlpha(0f, 0.4f, false);
        // Fades and grows the padlock to 2.5 times its size over 0.4 seconds, then calls
        // BreakChainCallback by name.
        iTween.ScaleTo(padlock.gameObject, iTween.Hash("scale", new Vector3(2.5f, 2.5f, 2.5f), "time", 0.4f, "oncomplete", "BreakChainCallback", "oncompletetarget", this.gameObject));
    }

    public void BreakChainCallback() {
        isLocked = false;
    }

}
