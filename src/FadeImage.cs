/*
 * Fades a full-canvas image in or out over fadeTime. It runs an optional callback 0.25 s after the
 * fade's nominal end, and a fade-out deactivates the object just before that callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeImage : MonoBehaviour {
	public float fadeTime = 1.0f;
	System.Action _callback;
	
	void OnEnable () 
	{
		CanvasScaler canvasScaler = FindObjectOfType<CanvasScaler>();
		GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		// Makes the image 150 units wider and taller than the canvas reference resolution; this
		// throws if the scene has no CanvasScaler.
		GetComponent<RectTransform>().sizeDelta = new Vector2(canvasScaler.referenceResolution.x + 150, canvasScaler.referenceResolution.y + 150);

	}

	public void FadeIn(System.Action callback = null) 
	{
		_callback				= callback;

		gameObject.SetActive(true);
		// Alpha is forced to 0 on the renderer so the cross-fade always ramps up from fully
		// transparent.
		GetComponent<Image>().canvasRenderer.SetAlpha(0);
		GetComponent<Image>().CrossFadeAlpha(1, fadeTime, false);
		transform.SetParent(transform.parent);
		StartCoroutine(CallCallback());
	}

	public void FadeOut(System.Action callback = null) 
	{
		_callback				= callback;
	
		Color c 				= GetComponent<Image>().color;
		c.a 					= 1.0f;
		GetComponent<Image>().color	= c;
		GetComponent<Image>().CrossFadeAlpha(0, fadeTime, false);
		transform.SetParent(transform.parent);
		StartCoroutine(CallCallback(true));
	}

	IEnumerator CallCallback(bool isFadeOut = false) 
	{
		yield return new WaitForSeconds(fadeTime + 0.25f);

		if( isFadeOut ) gameObject.SetActive(false);
		
		if( _callback != null )
			_callback();
	}

}
