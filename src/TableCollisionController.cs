/*
 * Plays a collision sound when contact ends: the ring sound if isRing is set, else the basket
 * sound.
 */
using UnityEngine;

public class TableCollisionController : MonoBehaviour {
	public bool isRing;

	void OnCollisionExit(Collision col){
		if (isRing) {
			MusicController.instance.PlaySound ("HittingRing", false);
		} else {
			MusicController.instance.PlaySound ("HittingBasket", false);
		}
	}
}
