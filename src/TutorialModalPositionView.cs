/*
 * Holds references to a tutorial modal's text, continue button and example image.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialModalPositionView : MonoBehaviour {
    public Text textField;
    public Button continueButton;
    public Image exampleImage;
}
