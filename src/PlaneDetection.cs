/*
 * Writes the name of each object that touches this object's collider or trigger to the console.
 */
using UnityEngine;

public class PlaneDetection : MonoBehaviour {

	public void OnTriggerEnter (Collider other){
		Debug.Log(other.name);
	}

	public void OnCollisionStay (Collision collision){
		Debug.Log (collision.transform.name);
	}
	
	void OnCollisionEnter (Collision other){
		Debug.logger.Log (other.transform.name);
	}

    void OnColliderEnter(Collider other) {
        Debug.logger.Log(other.transform.name);
    }

}
