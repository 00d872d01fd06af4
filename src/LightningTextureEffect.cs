/*
 * Makes a lightning look by jumping a material's texture between random tilings and offsets. Every
 * timeToChange seconds it picks one of eight directions, sets the tiling to a random 0.6 to 1 on
 * each axis, and places the offset at plus or minus speed on one or both axes.
 */
using UnityEngine;

public class LightningTextureEffect : MonoBehaviour {

    public Material material;
    public float timeToChange = 0.1f;
    public float speed = 0.1f;

    private float _countTime;
    private int _direction;

    private float _offX;
    private float _offY;


	// Update is called once per frame
	void Update () {
        // With timeToChange 0.1 and 0.03-second frames, the fourth frame reaches 0.12 and triggers
        // a change; resetting to zero drops the 0.02 overshoot.
        _countTime += Time.deltaTime;
        if (_countTime >= timeToChange) {
            // The integer overload excludes the upper bound, so the result is 0 to 7 and every
            // case below can be hit.
            _direction = Random.Range(0, 8);
            _countTime = 0f;
            material.mainTextureScale = new Vector2(Random.Range(0.6f, 1f), Random.Range(0.6f, 1f));
            switch (_direction) {
                case 0:
                    _offX = speed;
                    _offY = 0f;
                    break;
                case 1:
                    _offX = -speed;
                    _offY = 0f;
                    break;
                case 2:
                    _offY = -speed;
                    _offX = 0f;
                    break;
                case 3:
                    _offY = speed;
                    _offX = 0f;
                    break;
                case 4:
                    _offX = -speed;
                    _offY = -speed;
                    break;
                case 5:
                    _offX = -speed;
                    _offY = speed;
                    break;
                case 6:
                    _offX = speed;
                    _offY = -speed;
                    break;
                case 7:
                    _offX = speed;
                    _offY = speed;
                    break;
            }

            // The offset is assigned, not added, so the texture never drifts further than speed
            // from the origin.
            material.mainTextureOffset = new Vector2(_offX, _offY);
        }
	}
}
