/*
 * Sets the assigned BallController's throwing flag whenever its public Throw method is called.
 */
using UnityEngine;

public class ThrowAnimationSignalController : MonoBehaviour {
    public BallController ballController;

    public void Throw(){
        ballController.throwing = true;
    }
}
