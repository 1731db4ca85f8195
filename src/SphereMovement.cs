/*
 * Moves a rigidbody object each frame toward the end point of the SpawnCars component on its
 * parent, at a random speed set in Start.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class SphereMovement : MonoBehaviour {

	public Transform targetPos;
	public float speed = 5.0f;
	// Use this for initialization
	void Start () {
		gameObject.GetComponent<Rigidbody>().freezeRotation = true;
		speed = Random.Range(4.0f,5.0f);
		targetPos = transform.parent.GetComponent<SpawnCars>().endPoint;
	}
	
	// Update is called once per frame
	void Update () {
		float step = speed * Time.deltaTime;
		gameObject.GetComponent<Rigidbody>().AddForce(Vector3.forward*10);

		// MoveTowards stops at the target rather than overshooting, so the object comes to rest at
		// the end point.
		this.transform.position = Vector3.MoveTowards(this.transform.position, targetPos.position, step);
		
	}
}
