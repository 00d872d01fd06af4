/*
 * Launches a basketball from a swipe, using the controller's model for aim, forces and gravity.
 * The ball starts hidden with collisions off. FixedUpdate adds a custom vertical acceleration that
 * stays zero until Throw sets it. Throw waits for the throw signal and a delay, sets the launch
 * velocity, then shows the ball and turns on physics, collisions and its trail.
 */
using UnityEngine;
using System.Collections;

public class ProjectileBasketBall : MonoBehaviour {

    public bool isMakingPoint;
    public bool hitFloor;

    public float delayTime;

    private float _gravity;
    private Rigidbody _physics;

    void Awake(){
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<Rigidbody>().detectCollisions = false;
        isMakingPoint = false;
        hitFloor = false;
        _physics = GetComponent<Rigidbody>();
    }

    void FixedUpdate() {
        // Applied every physics step, with no mass factor, as ForceMode.Acceleration.
        _physics.AddForce(new Vector3(0f, _gravity, 0f), ForceMode.Acceleration);
    }

    /// <summary>
    /// tracePositions must hold boxed Vector2 values at index 0 and 1, the swipe start and end; any
    /// other type makes the casts below throw.
    /// </summary>
    public IEnumerator Throw(BallController baseController, object[] tracePositions, float delay = 0, bool autoLaunch = false) {
        name = "projectile"+baseController.model.basketBallView.name;

        delayTime = delay;

        // Unless autoLaunch is set, the coroutine checks baseController.throwing once per frame
        // until it becomes true.
        if (!autoLaunch) {
            while (!baseController.throwing) {
                yield return null;
            }
        }

        yield return new WaitForSeconds(delay);
        
        Vector2 startPos = (Vector2)tracePositions[0];
        Vector2 finalPos = (Vector2)tracePositions[1];
        
        // A swipe from x 100 to 160 with a multiplier of 0.01 adds 0.6 to the horizontal launch
        // speed.
        float posX = finalPos.x - startPos.x;
        posX *= baseController.model.forceXMultiplier;
        Vector3 direction = baseController.findInitialVelocity (transform.position, baseController.model.basket.transform.position, baseController.model.forceY, 0.11f);
        direction.x += posX;
        _gravity = baseController.model.gravity;

        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        GetComponent<Rigidbody>().velocity = direction;
        GetComponent<MeshRenderer>().enabled = true;

        // For the first 0.1 seconds of flight the ball passes through colliders.
        yield return new WaitForSeconds(0.1f);
        GetComponent<Rigidbody>().detectCollisions = true;

        MusicController.instance.PlaySound("ThrowingBall");

        GameSettings.throws++;

        GetComponent<TrailRenderer>().enabled = true;
    }
}
