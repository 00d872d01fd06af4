/*
 * Keeps one status bar in the scene showing the player's name, highscore, coins and stamina. Awake
 * registers the first instance and removes the component from any later duplicate. The static
 * UpdatePlayerInfo lets other screens refresh the bar from GameSettings. Start may also replace
 * the star icon with the platform user's avatar.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerStatusScreen : MonoBehaviour {
    
    private static PlayerStatusScreen _instance;
    /// <summary>
    /// Logs and returns null when no bar is registered, so callers must check before use.
    /// </summary>
    public static PlayerStatusScreen instance {
        get {
            if (_instance != null) {
                return _instance;
            } else {
                Debug.Log("PlayerStatus não esta na cena.");
                return null;
            }
        }
    }

    public Text playerName;
    public Text highscore;
    public Text currency;
    public Image starIcon;
    public Image staminaBar;
    public GameObject energyHolder;
    public GameObject currencyHolder;
    public GameObject playerStatusHolder;

    public ParticleSystem staminaParticle;

    // Use this for initialization
    void Awake() {
        if (_instance == null) {
            _instance = this;
        } else {
            // Destroys only this component, not its GameObject.
            Destroy(this);
        }
    }

    void Start() {
        // Treats an avatar whose pixels all equal the first pixel as blank and keeps the default
        // star.
        if (Social.localUser.image != null) {
            bool nonEmpty = false;
            Color[] colors = Social.localUser.image.GetPixels();
            Color firstPixel = colors[0];
            foreach (Color c in colors) {
                if (firstPixel != c) {
                    nonEmpty = true;
                    break;
                }
            }
            if (nonEmpty) {
                starIcon.sprite = Sprite.Create(Social.localUser.image, new Rect(0f, 0f, Social.localUser.image.width, Social.localUser.image.height), new Vector2(0.5f, 0.5f));
            }
        }

        UpdatePlayerInfo();
    }

    /// <summary>
    /// Clears the static slot before destroying, so a bar in the next scene can register in its
    /// Awake.
    /// </summary>
    public void ClearPlayerStatus() {
        _instance = null;
        Destroy(this);
    }

    
    public void OnClickPlayerStatus() {
        iTween.ScaleFrom(playerStatusHolder, iTween.Hash("time", 0.4f, "x", 1.2f, "y", 1.2f));
        // The ranking scene loads additively on top of the current one.
        SceneManager.LoadScene("RankingScreen", LoadSceneMode.Additive);
        MusicController.instance.PlaySound("Ok");
    }
    

    public void OnClickPlayerBar() {
        iTween.ScaleFrom(energyHolder, iTween.Hash("time", 0.4f, "x", 1.2f, "y", 1.2f));
        // Shows an OK alert that joins two localized energy texts under the stamina title.
        AlertScreen.Alert(this, LocalizationController.instance.Localize("startmenu_stamina").ToUpper(), LocalizationController.instance.Localize("tutorial_energy2")+" "+LocalizationController.instance.Localize("tutorial_energy"), AlertScreen.ALERT_OK);
    }

    public void OnClickPlayerCoins() {
        iTween.ScaleFrom(currencyHolder, iTween.Hash("time", 0.4f, "x", 1.2f, "y", 1.2f));
        AlertScreen.Alert(this, LocalizationController.instance.Localize("gameover_earnedCoins").ToUpper(), LocalizationController.instance.Localize("tutorial_coins") + " " + LocalizationController.instance.Localize("promotion_description"), AlertScreen.ALERT_OK);
    }

    public static void UpdatePlayerInfo() {
        if (instance == null) {
            Debug.Log("PlayerStatusScreen: Não existe a instancia");
            return;
        }
        _instance.playerName.text = GameSettings.playerName.ToString();
        _instance.highscore.text = GameSettings.highscore.ToString();
        _instance.currency.text = GameSettings.currency.ToString();

        // The bar's width doubles as the last shown stamina: a width of 40 with stamina 60 plays
        // the particle and pulses the holder, and the line below then sets the width to 60.
        if (GameSettings.stamina > _instance.staminaBar.rectTransform.sizeDelta.x) {
            _instance.staminaParticle.Play();
            iTween.ScaleFrom(_instance.energyHolder, iTween.Hash("time", 0.4f, "x", 1.2f, "y", 1.2f));
        }

        _instance.staminaBar.rectTransform.sizeDelta = new Vector2(GameSettings.stamina, _instance.staminaBar.rectTransform.rect.height);
    }
}
