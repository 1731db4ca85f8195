/*
 * Destroys any object that collides with this barrier, based on the colliding object's tag.
 */
using UnityEngine;

public class BarrierDestroy : MonoBehaviour {
	void OnColliderEnter(Collider other) {
		if (other.tag != "Log" || other.tag != "Car" || other.tag != "Train") {
			Destroy (other.gameObject);
		}
	}

	void OnCollisionEnter(Collision other) {
		if (other.gameObject.tag != "Log" || other.gameObject.tag != "Car" || other.gameObject.tag != "Train") {
			Destroy(other.gameObject);
		}
	}
}
