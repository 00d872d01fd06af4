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

    private PowerUpSelectionModuleView[] _infos;

    public void Prepare() {
        missionImage.gameObject.SetActive(true);
        missionImage.CrossFadeAlpha(0f, 0f, true);
        StartCoroutine(FadeStatistic(missionTextBox, 0f, 0f, 0f));
        missionTextBox.SetActive(true);

        StartCoroutine(FadeStatistic(powerUps, 0f, 0f, 0f));
        powerUps.SetActive(true);

        _infos = new PowerUpSelectionModuleView[3];
        missionText.Prepare();
    }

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

    public void AddPowerupAt(PowerUpSelectionModuleView info) {
        int count = 0;
        for (int i = 0; i < _infos.Length; i++) {
            if (_infos[i] == null) {
                count = i;
                break;
            }
        }

        powerUpsSelected[count].sprite = info.powerup.sprite;
        _infos[count] = info;

        iTween.ScaleFrom(powerUpsSelected[count].gameObject, iTween.Hash("time", 0.4f, "x", 1.3f, "y", 1.3f));
    }

    public void RemovePowerupAt(int count) {
        if (_infos[count] != null) {
            GameSettings.selectedPowerUps.Remove(_infos[count].powerupID);
            MusicController.instance.PlaySound("Ok");
            _infos[count].AddQuantity(1);

            _infos[count] = null;
            powerUpsSelected[count].sprite = powerUpEmpty;

            iTween.ScaleFrom(powerUpsSelected[count].gameObject, iTween.Hash("time", 0.4f, "x", 1.3f, "y", 1.3f));
        }
    }

    private IEnumerator FadeStatistic(GameObject sta, float time, float delay, float alpha) {
        yield return new WaitForSeconds(delay);
        Transform[] allchildren = sta.transform.GetComponentsInChildren<Transform>();

        foreach (Transform t in allchildren) {
            if (t.GetComponent<Image>() != null) {
                Image i = t.GetComponent<Image>();
                i.CrossFadeAlpha(alpha, time, false);
            } else if (t.GetComponent<Text>() != null) {
                Text txt = t.GetComponent<Text>();
                txt.CrossFadeAlpha(alpha, time, false);
            }
        }
    }

    
}
