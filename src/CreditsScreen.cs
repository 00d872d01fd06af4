/*
 * Scrolls a credits block upward once a start delay has passed, moving it a fixed amount each
 * frame. Without repeat it halts near the end of the content; with repeat, CheckMovement snaps it
 * back to zero on a non-positive y.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CreditsScreen : MonoBehaviour {

	public float speed = 0.8f;

	public GameObject content;

	public float delay;
	public bool repeat;

	Canvas canvas;
	float canvasHeight;
	float contentHeight;

	float timeCount;

	void Start(){

		canvasHeight = GetComponent<Canvas> ().GetComponent<RectTransform> ().sizeDelta.y;

	}

	void Update(){

		timeCount += Time.deltaTime;

		if (timeCount < delay)
			return;

		contentHeight = content.GetComponent<RectTransform> ().sizeDelta.y;

		// Scrolling stops a tenth of the content height early: content 1000 tall in a 600 canvas
		// halts once its y passes 300.
		var range = contentHeight*0.1f;

		if (!repeat) {
			if (content.GetComponent<RectTransform>().anchoredPosition.y > contentHeight-canvasHeight-range)
				return;

		}
			content.transform.position = new Vector3(content.transform.position.x, content.transform.position.y+ speed);
	}

	public void CheckMovement(Vector2 m){
	
		if(repeat && m.y <= 0)
			content.transform.position = new Vector3(content.transform.position.x, 0);

	}

	public void BackToMainMenu() {
		SceneManager.LoadScene("000Intro");
	}
}
