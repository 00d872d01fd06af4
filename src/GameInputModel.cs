/*
 * Stored as a ScriptableObject asset, this pairs a target GameObject with a method name for each
 * gesture: four swipe directions, click, mouse down and mouse up. It also carries a pause
 * controller reference. The methods are stored only as strings, so renaming a target method means
 * updating the matching string here.
 */
using UnityEngine;

[System.Serializable]
public class GameInputModel : ScriptableObject
{

    public GameObject onSwipeUpTarget;
    public string onSwipeUpMethod;

    public GameObject onSwipeDownTarget;
    public string onSwipeDownMethod;

    public GameObject onSwipeLeftTarget;
    public string onSwipeLeftMethod;

    public GameObject onSwipeRightTarget;
    public string onSwipeRightMethod;

    public GameObject onClickTarget;
    public string onClickMethod;

    public GameObject onMouseDownTarget; 
    public string onMouseDownMethod;

    public GameObject onMouseUpTarget;
    public string onMouseUpMethod;

    public PauseController pauseController;

}
