/*
 * Backs the match HUD: power-up buttons and their enabled flags, stamina bar, scores, timers,
 * pause button and combo markers. The score, timer and countdown properties write straight to
 * their Text fields on every set. The score setters also replay a pop animation, so assigning the
 * same value again still animates.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GameHUDModel
{
    public Button[] powerUpsButtons;
    public bool[] powerUpsButtonsEnabled;
    public Image staminaBar;
    public Text playerPointsTxt;
    public Text opponentPointsTxt;
    public Image playerImage;
    public Image opponentImage;
    public GameObject playerStatus;
    public GameObject opponentStatus;
    public GameObject timerHolder;
    public Text timerTxt;
    public Text countTxt;
    public Text extraTimeTxt;
    public Button pause;

    int _playerPoints;
    public int playerPoints
    {
        get
        {
            return _playerPoints;
        }
        set
        {
            // Values above 999 are dropped entirely: both the stored score and the label keep
            // their old values. For example, 1000 leaves a score of 999 showing 999.
            if (value <= 999)
            {
                _playerPoints = value;
                playerPointsTxt.text = _playerPoints.ToString();
                // The scale is reset to 1 first so ScaleFrom, which animates from the given scale
                // back to the current one, always ends at normal size. Without the reset, a tween
                // cut short by a quick second point would end up smaller or larger.
                playerPointsTxt.gameObject.transform.localScale = new Vector3(1, 1, 1);
                playerImage.gameObject.transform.localScale = new Vector3(1, 1, 1);
                iTween.ScaleFrom(playerPointsTxt.gameObject, iTween.Hash("time", .8f, "scale", new Vector3(3, 3, 3)));
                iTween.ScaleFrom(playerImage.gameObject, iTween.Hash("time", .8f, "scale", new Vector3(2, 2, 2)));
            }
        }
    }


    int _opponentPoints;
    public int opponentPoints
    {
        get
        {
            return _opponentPoints;
        }
        set
        {
            // Uses the same 999 cap and the same pop animation as the player score.
            if (value <= 999)
            {
                _opponentPoints = value;
                opponentPointsTxt.text = _opponentPoints.ToString();
                opponentPointsTxt.gameObject.transform.localScale = new Vector3(1, 1, 1);
                opponentImage.gameObject.transform.localScale = new Vector3(1, 1, 1);
                iTween.ScaleFrom(opponentPointsTxt.gameObject, iTween.Hash("time", .8f, "scale", new Vector3(3, 3, 3)));
                iTween.ScaleFrom(opponentImage.gameObject, iTween.Hash("time", .8f, "scale", new Vector3(2, 2, 2)));
            }
        }
    }

    int _timer;

    public int timer
    {
        get { return _timer; }
        set
        {
            _timer = value;
            // The label follows every assignment, negative values included.
            timerTxt.text = _timer.ToString();
        }
    }

    int _getReadyCounter;
    public int getReadyCounter
    {
        get { return _getReadyCounter; }
        set
        {
            _getReadyCounter = value;
            countTxt.text = _getReadyCounter.ToString();
        }
    }

    /// <summary>
    /// The initial countdown, initial timer and extension amount are plain fields with no label
    /// update.
    /// </summary>
    public int initialGetReadyCounter;
    public int initialTimer;
    public int extendedTime;

    [HideInInspector]
    public System.Action verifGameCallback;

    public GameObject combox2;
    public GameObject combox3;
}
