/*
 * Drives an in-game tutorial bar whose mask height grows as the pointer is dragged upward. The bar
 * fades out while the ball controller is throwing and returns to a level-based alpha afterwards.
 * Start records the mask's full size and collapses it to zero height. The hand hint stays only
 * when the first level is entered immediately.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialInGameView : MonoBehaviour {
    public BallController controller;
    public Image image;
    public Image mask;
    public Image hand;

    private float _barWidth;
    private float _barMaxHeight;

    private float _initialYPosition;
    private float _yPosition;

    private float _currentAlpha;

    private bool _justStartMouseDown;
    private bool _isThrowing;
    private bool _showTutorialHand = true;

    void Start() {
        _barWidth        = mask.rectTransform.sizeDelta.x;
        _barMaxHeight    = mask.rectTransform.sizeDelta.y;
        mask.rectTransform.sizeDelta = new Vector2(_barWidth,0);
        _currentAlpha = 1;
        _showTutorialHand = GameSettings.gotoFirstLevelImmediatly;
        if (!_showTutorialHand) {        
            Destroy(hand.gameObject);
        }
    }
    public void SetTutorialAlpha () {
        // There are four challenges per level: level 1, challenge 2 gives index 6 and alpha 1 -
        // 6/8 = 0.25. An index of 8 or more clamps to 0, and any quest above 0 forces 0.06.
        int challengeIndex = GameSettings.currentLevel * 4 + GameSettings.currentChallenge;

        _currentAlpha = 1 - (challengeIndex/8f);
        _currentAlpha = _currentAlpha < 0 ? 0 : _currentAlpha;
        
        _currentAlpha = GameSettings.currentQuest > 0 ? 0.06f : _currentAlpha;

        Alpha (_currentAlpha);
    }

    public void Alpha (float alpha, float time = 0.6f) {
        image.CrossFadeAlpha(alpha,time,false);
        mask.CrossFadeAlpha(alpha,time,false);
    }
    
    void Update () {
        if (Time.timeScale == 0 || PauseController.isPaused) {
            return;
        }

        // Acts only on the frame where throwing starts or stops, using _isThrowing as the previous
        // state. The hand is destroyed on the first throw.
        if (!_isThrowing && controller.startThrowing) {
            Alpha (0,0.6f);
            if (_showTutorialHand) {
                _showTutorialHand = false;
                Destroy (hand.gameObject);
            }
        }
        else if (_isThrowing && !controller.startThrowing) {
            Debug.Log("TESTE ALPHA: " + _currentAlpha);
            Alpha (_currentAlpha);
        }
        _isThrowing = controller.startThrowing;

        if (Input.GetMouseButton (0)) {
            
            if (!_justStartMouseDown) {
                _justStartMouseDown = true;
                _initialYPosition = Input.mousePosition.y;
                _yPosition = 0;
            }
            _yPosition = Input.mousePosition.y - _initialYPosition;

        } else if (Input.GetMouseButtonUp(0)) {
            _justStartMouseDown = false;
            _yPosition = 0;
        }
        // Drag distance is amplified 2.5 times and then clamped to 0..max height. For example, a
        // 40 px drag with a max height of 80 gives 100, which clamps to a full bar.
        _yPosition *= 2.5f;

        if (_yPosition < 0) {
            _yPosition = 0;
        } else if (_yPosition > _barMaxHeight) {
            _yPosition = _barMaxHeight;
        }
        
        mask.rectTransform.sizeDelta = new Vector2(_barWidth,_yPosition);
    }
}
