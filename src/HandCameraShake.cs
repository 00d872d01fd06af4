/*
 * Drifts the object around its starting position while enabled. Every coroutineTimer seconds it
 * tweens to a random offset within intensity in X and Y, and disabling stops both the loop and the
 * tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HandCameraShake : MonoBehaviour {
	public float intensity			= 0.7f;
	public float coroutineTimer		= 0.4f;
	private Vector3	originalPos;

	void Awake () 
	{
		originalPos					= transform.position;
	}
	
	void OnEnable () 
	{
		StartCoroutine(HoldCamera());
	}

	void OnDisable () 
	{
		StopAllCoroutines();
		iTween.Stop(gameObject);
	}

	IEnumerator HoldCamera () 
	{
		Vector3 pos		= Random.insideUnitSphere * intensity;
		pos.z			= 0;

		iTween.MoveTo(gameObject, iTween.Hash("time", coroutineTimer, "easeType", "Linear", "position", originalPos + pos));

		yield return new WaitForSeconds(coroutineTimer);
		if(enabled) StartCoroutine(HoldCamera());
	}
}
