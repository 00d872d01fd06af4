using UnityEngine;

/// <summary>
/// One tutorial step: where its window shows, its text and image, and how it continues.
/// </summary>
[System.Serializable]
public class TutorialModel
{
    public enum WindowPosition { Down, Middle, Up, None }

    public WindowPosition windowPosition = WindowPosition.Middle;
    public string messageID;
    public Sprite messageImage;
    public Sprite background;
    public bool showContinueButton = true;
    public bool makeSequenceOnClick;
}
