/*
 * Drives the mission intro panel before a level and holds up to three chosen power-ups. Prepare
 * hides the mission image, text box and power-up row at alpha 0 and clears the slots.
 * StartAnimation then fades and scales them in on a fixed timeline and starts the typed mission
 * text. AddPowerupAt and RemovePowerupAt keep the slot images in step with the selection modules
 * stored in _infos.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InitialSettingsHUDView : MonoBehaviour {
    public Image[] powerUpsSelected;
    public Sprite powerUpEmpty;

    public Image missionImage;
    public GameObject missionTextBox;
    public GameObject powerUps;

    public TextTyperView missionText;

    /// <summary>
    /// One entry per visible slot, with null meaning the slot is free; its length of three assumes
    /// powerUpsSelected has at least three images.
    /// </summary>
    private PowerUpSelectionModuleView[] _infos;

    /// <summary>
    /// Must run before AddPowerupAt or RemovePowerupAt, because it allocates _infos; calling it
    /// again forgets all current selections.
    /// </summary>
    public void Prepare() {
        missionImage.gameObject.SetActive(true);
        missionImage.CrossFadeAlpha(0f, 0f, true);
        // The fade coroutine collects children only after its first yield, so the box activated on
        // the next line is already active by then and its children are found.
        StartCoroutine(FadeStatistic(missionTextBox, 0f, 0f, 0f));
        missionTextBox.SetActive(true);

        StartCoroutine(FadeStatistic(powerUps, 0f, 0f, 0f));
        powerUps.SetActive(true);

        _infos = new PowerUpSelectionModuleView[3];
        missionText.Prepare();
    }

    /// <summary>
    /// Timeline in seconds: the image fades in over 0.6 and springs from zero size over 0.7; the
    /// text box starts fading at 0.5 and stretches in from zero width at 0.6; the power-up row
    /// fades in at 1.0; typing starts at 0.9.
    /// </summary>
    public void StartAnimation() {
        missionImage.CrossFadeAlpha(1f, 0.6f, true);
        
        iTween.ScaleFrom(missionImage.gameObject, iTween.Hash("time", 0.7f, "x", 0, "y", 0, "easeType", iTween.EaseType.easeOutElastic));
        StartCoroutine(FadeStatistic(missionTextBox, 0.6f, 0.5f, 1f));
        iTween.ScaleFrom(missionTextBox.gameObject, iTween.Hash("time", 0.6f, "delay", 0.6f, "x", 0, "easeType", iTween.EaseType.easeOutQuad));
        StartCoroutine(FadeStatistic(powerUps, 0.6f, 1f, 1f));
        StartCoroutine(StartText());
    }

    private IEnumerator StartText() {
        yield return new WaitForSeconds(0.9f);
        missionText.AnimateText();
    }

    /// <summary>
    /// Fills the first free slot; if all three are taken, slot keeps its start value of 0 and the
    /// first slot is replaced.
    /// </summary>
    public void AddPowerupAt(PowerUpSelectionModuleView info) {
        int slot = 0;
        for (int i = 0; i < _infos.Length; i++) {
            if (_infos[i] == null) {
                slot = i;
                break;
            }
        }

        powerUpsSelected[slot].sprite = info.powerup.sprite;
        _infos[slot] = info;

        iTween.ScaleFrom(powerUpsSelected[slot].gameObject, iTween.Hash("time", 0.4f, "x", 1.3f, "y", 1.3f));
    }

    /// <summary>
    /// Undoes one selection: drops the ID from GameSettings.selectedPowerUps, gives one unit back
    /// to the module and shows the empty sprite; an empty slot does nothing.
    /// </summary>
    public void RemovePowerupAt(int slot) {
        if (_infos[slot] != null) {
            GameSettings.selectedPowerUps.Remove(_infos[slot].powerupID);
            MusicController.instance.PlaySound("Ok");
            _infos[slot].AddQuantity(1);

            _infos[slot] = null;
            powerUpsSelected[slot].sprite = powerUpEmpty;

            iTween.ScaleFrom(powerUpsSelected[slot].gameObject, iTween.Hash("time", 0.4f, "x", 1.3f, "y", 1.3f));
        }
    }

    /// <summary>
    /// After the delay, fades every Image or Text on the object and its active descendants; an
    /// object with both only has its Image faded. The fade follows Time.timeScale.
    /// </summary>
    private IEnumerator FadeStatistic(GameObject statistic, float time, float delay, float alpha) {
        yield return new WaitForSeconds(delay);
        Transform[] allchildren = statistic.transform.GetComponentsInChildren<Transform>();

        foreach (Transform t in allchildren) {
            if (t.GetComponent<Image>() != null) {
                Image image = t.GetComponent<Image>();
                image.CrossFadeAlpha(alpha, time, false);
            } else if (t.GetComponent<Text>() != null) {
                Text txt = t.GetComponent<Text>();
                txt.CrossFadeAlpha(alpha, time, false);
            }
        }
    }

    
}
