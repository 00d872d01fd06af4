/*
 * Shows the sequence of tutorial popups over a full-screen background, once per ID for the whole
 * session. A single instance persists across scenes and starts hidden. ShowTutorial picks one of
 * the position views, fills it from the model, optionally freezes time, and turns the background
 * into a click target when the step has no continue button. A continue click or background click
 * waits briefly, then either chains to the next ID or hides everything.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialController : MonoBehaviour
{
    private static TutorialController _instance;
    public TutorialModalPositionView[] views;
    public TutorialModel[] model;
    public Image background;
    public bool ignoreTutorial;

    private Sprite _background;
    int _currentID;
    public static TutorialController instance
    {
        get
        {
            if (_instance == null)
            {
                // The instance is found lazily, so callers can use it before this object's Awake
                // has run.
                _instance = FindObjectOfType<TutorialController>();
            }
            return _instance;
        }
    }
    bool _pauseTimeScale;
	// Use this for initialization
	void Awake () {
        // The first instance survives scene loads and stays inactive until a tutorial is shown.
        // Any later copy destroys itself.
        if (_instance == null || _instance == this)
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
            this.gameObject.SetActive(false);

            // The original background sprite is saved so steps without their own background can
            // fall back to it.
            _background = background.sprite;
        }
        else if (this != _instance)
        {
            Destroy(this.gameObject);
        }
	}

    void HideModals()
    {
        for (int i = 0; i < views.Length; i++)
        {
            views[i].gameObject.SetActive(false);
        }
        
    }
	
    public void ShowTutorial(int id, bool pauseTimeScale = false)
    {
        int selectedPosition = 1;
        // The ID is recorded before the ignore and already-shown checks, so a later continue acts
        // on this ID even when nothing was displayed.
        _currentID = id;
        if (ignoreTutorial) return;

        if (GameSettings.tutorialShowed.Contains(id)) return;
        GameSettings.tutorialShowed.Add(id);
        HideModals();

        // Down, Middle and Up map to view indices 0, 1 and 2, so views needs at least three
        // entries. None maps to 3 and shows no popup, only the background.
        switch (model[id].windowPosition)
        {
            case TutorialModel.WindowPosition.Down:
                selectedPosition = 0;
                break;
            case TutorialModel.WindowPosition.Middle:
                selectedPosition = 1;
                break;
            case TutorialModel.WindowPosition.Up:
                selectedPosition = 2;
                break;
            case TutorialModel.WindowPosition.None:
                selectedPosition = 3;
                break;
            default:
                break;
        }

        if(selectedPosition != 3)
        {
            TutorialModalPositionView selectedView = views[selectedPosition];
            selectedView.textField.text = LocalizationController.instance.Localize(model[id].messageID);
            selectedView.continueButton.gameObject.SetActive(model[id].showContinueButton);


            if (selectedView.exampleImage != null)
            {
                selectedView.exampleImage.sprite = model[id].messageImage;
                selectedView.exampleImage.gameObject.SetActive(model[id].messageImage != null);
            }
            selectedView.gameObject.SetActive(true);
        }
        background.sprite = model[id].background != null ? model[id].background : _background;
        // With no continue button, the background itself becomes the button.
        background.GetComponent<TutorialBackgroundClickController>().backgroundAsButton = !model[id].showContinueButton;
        this.gameObject.SetActive(true);

        _pauseTimeScale = pauseTimeScale;
        // A timeScale of 0 freezes gameplay while the popup is open.
        Time.timeScale = pauseTimeScale ? 0 : 1;
    }

    public void OnClickContinue(bool isBackground = false)
    {
        // Time must run again before the coroutine starts, because WaitForSeconds uses scaled time
        // and would never finish at a timeScale of 0.
        if (Time.timeScale == 0) Time.timeScale = 1;
        // A second click within the wait restarts it, so the step is continued once.
        StopAllCoroutines();
        StartCoroutine(OnContinue());
    }

    public void OnClickSignal()
    {
        // This runs only when the background component is enabled and acting as a button, so
        // background clicks are ignored on steps that have a continue button.
        if (!background.GetComponent<TutorialBackgroundClickController>().isActiveAndEnabled || !background.GetComponent<TutorialBackgroundClickController>().backgroundAsButton) return;
        background.GetComponent<TutorialBackgroundClickController>().CleanBackground();
        OnClickContinue(false);
    }

    IEnumerator OnContinue()
    {
        yield return new WaitForSeconds(.1f);
        if (model[_currentID].makeSequenceOnClick)
        {
            // If the next ID was already shown, ShowTutorial returns early and leaves the current
            // popup up. The following line then reapplies the pause setting either way.
            ShowTutorial(_currentID + 1, _pauseTimeScale);
            Time.timeScale = _pauseTimeScale ? 0 : 1;
        }
        else
        {
            this.gameObject.SetActive(false);
            Time.timeScale = 1;
        }
    }
}
