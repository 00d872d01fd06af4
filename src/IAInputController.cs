/*
 * Throws the ball automatically while enabled: each wait between throws lasts model.delayTime,
 * stretched or shortened by the animation speed. Each throw gets a random value from randomXTrace
 * for both components of its first argument and (0, 1) as its second.
 */
using DG.Tweening;
using UnityEngine;

public class IAInputController : MonoBehaviour {

    private bool _isPlaying;
    private float _delayTime;

    public IAInputModel model;

    private void OnEnable()
	{
		_isPlaying = true;
	}

	private void OnDisable()
	{
		_isPlaying = false;
	}

	private void Update(){	 
		if(_isPlaying && !model.ball.throwing)
        {
            // Time is scaled by charAnimSpeed, so with speed 2 and delayTime 1 a throw comes every
            // 0.5 seconds; no time builds up while a throw is in progress.
            _delayTime += Time.deltaTime * model.ball.model.charAnimSpeed;
			if(_delayTime >= model.delayTime){
				object[] args = {new Vector2(Random.RandomRange(model.randomXTrace.x, model.randomXTrace.y), Random.RandomRange(model.randomXTrace.x, model.randomXTrace.y)), new Vector2(0,	1)};
				model.ball.Throw(args);
                _delayTime = 0;
			}		
		}             
    }
     
}
