/*
 * Turns touch swipes and mouse button presses into SendMessage calls on GameObjects set in the
 * inspector. Each event has a target and a method string. A TouchGesture built from GestureSetting
 * runs a swipe-detection coroutine while the component is enabled. Mouse down and up are polled in
 * Update. PauseController.isPaused blocks every dispatch.
 */
using UnityEngine;
using UnityEngine.Events;


[System.Serializable]
public class GameInputController : MonoBehaviour
{

	[HideInInspector][SerializeField] public GameObject onSwipeUpTarget;
	/// <summary>
	/// Method strings are read as "Type.Method": the text after the first dot is the message name,
	/// so a non-empty value other than "-" must contain a dot. Empty or "-" means no handler.
	/// </summary>
	[HideInInspector] public string onSwipeUpMethod;

	[HideInInspector] public GameObject onSwipeDownTarget;
	[HideInInspector] public string onSwipeDownMethod;

	[HideInInspector] public GameObject onSwipeLeftTarget;
	[HideInInspector] public string onSwipeLeftMethod;

	[HideInInspector] public GameObject onSwipeRightTarget;
	[HideInInspector] public string onSwipeRightMethod;

	[HideInInspector] public GameObject onMouseDownTarget;
	[HideInInspector] public string onMouseDownMethod;
		
	[HideInInspector] public GameObject onMouseUpTarget;
	[HideInInspector] public string onMouseUpMethod;

	[HideInInspector] public GameObject onClickTarget;
	[HideInInspector] public string onClickMethod;

	public TouchGesture.GestureSettings GestureSetting;
	
	[HideInInspector]
	public PauseController pauseController;

	TouchGesture  _touch;

	Coroutine _swipeRoutine;

	/// <summary>
	/// Separator used to take the method name out of the stored method strings.
	/// </summary>
	char[] split = new char[]{'.'};
	
	void Awake() {
		_touch = new TouchGesture(GestureSetting);
	}
	
	void OnEnable()
	{
		Debug.Log ("controle ativo");
		// Restarted on every enable, with handlers passed in left, right, up, down order;
		// OnDisable stops it so only one detection loop runs at a time.
		_swipeRoutine = StartCoroutine(_touch.CheckSingleSwipe((startPos, finalPos) =>
		                                 {
			LeftSwipeBehavior(startPos, finalPos);
		},
		                                 (startPos, finalPos) =>
		                                 {
			RightSwipeBehavior(startPos, finalPos);
		},
		                                 (startPos, finalPos) =>
		                                 {
			UpSwipeBehavior(startPos, finalPos);
		},
		                                 (startPos, finalPos) =>
		                                 {
			DownSwipeBehavior(startPos, finalPos);
		}));
	}
	
	void OnDisable()
	{
		Debug.Log ("controle desativo");
		// The handle is cleared so a second disable does not stop an ended routine.
		if (_swipeRoutine != null) {
			StopCoroutine(_swipeRoutine);
			_swipeRoutine = null;
		}
	}

	void Update(){

		if (PauseController.isPaused) {
			return;
		}
		if(Input.GetMouseButtonDown(0)) {
			Debug.Log ("on mouse down...");
			// SendMessage passes the object array as one argument, so the receiving method gets an
			// object[] that holds the mouse position.
			if(onMouseDownTarget != null && onMouseDownMethod != string.Empty && onMouseDownMethod != "-")
				onMouseDownTarget.SendMessage(onMouseDownMethod.Split(split)[1], new object[]{Input.mousePosition});
		}
		
		if(Input.GetMouseButtonUp(0)) {
			Debug.Log ("on mouse up...");
			if(onMouseUpTarget != null && onMouseUpMethod != string.Empty && onMouseUpMethod != "-")
				onMouseUpTarget.SendMessage(onMouseUpMethod.Split(split)[1], new object[]{Input.mousePosition});
		}
	}

	void LeftSwipeBehavior(Vector2 startPos, Vector2 finalPos) 
	{
		Debug.Log ("Left");
		// Swipe handlers receive an object[] with the start and end positions, in that order.
		if(onSwipeLeftTarget != null && !PauseController.isPaused && onSwipeLeftMethod != string.Empty && onSwipeLeftMethod != "-")
			onSwipeLeftTarget.SendMessage(onSwipeLeftMethod.Split(split)[1], new object[]{startPos, finalPos});
	}
	
	void RightSwipeBehavior(Vector2 startPos, Vector2 finalPos) 
	{
		Debug.Log ("Right");
		if(onSwipeRightTarget != null && !PauseController.isPaused && onSwipeRightMethod != string.Empty && onSwipeRightMethod != "-")
			onSwipeRightTarget.SendMessage(onSwipeRightMethod.Split(split)[1], new object[]{startPos, finalPos});
	}
	
	void DownSwipeBehavior(Vector2 startPos, Vector2 finalPos) 
	{
		Debug.Log ("Down");
		if(onSwipeDownTarget != null && !PauseController.isPaused && onSwipeDownMethod != string.Empty && onSwipeDownMethod != "-")
			onSwipeDownTarget.SendMessage(onSwipeDownMethod.Split(split)[1], new object[]{startPos, finalPos});
	}
	
	void UpSwipeBehavior(Vector2 startPos, Vector2 finalPos)
	{		
		Debug.Log ("Up");
		if(onSwipeUpTarget != null && !PauseController.isPaused && onSwipeUpMethod != string.Empty && onSwipeUpMethod != "-")
			onSwipeUpTarget.SendMessage(onSwipeUpMethod.Split(split)[1], new object[]{startPos, finalPos});
	}
}
