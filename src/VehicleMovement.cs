/*
 * Moves a rigidbody vehicle each frame toward its parent SpawnCars end point, at a speed fixed in
 * Start from the GameMaster score and the object's tag.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class VehicleMovement : MonoBehaviour {
    GameMaster gm;
	public Transform targetPos;
	public float multiplier;
	public float speed = 5.0f;
	// Use this for initialization
	void Start () {
        gm = Camera.main.GetComponent<GameMaster>();
		// A score of 50 gives 1 + 0.5 = 1.5, so a base speed of 2.0 becomes 3.0.
		multiplier = 1 + gm.currentScore / 100f;
		gameObject.GetComponent<Rigidbody>().freezeRotation = true;
		speed = Random.Range(1.5f,3.0f);
		speed *= multiplier;
		// The Trains and Logs tags discard the score-scaled speed.
		if(gameObject.tag == "Trains")
		{
			speed = 30;
		}
		
		if (gameObject.tag == "Logs")
		{
			speed = Random.Range (2f, 2.5f);
		}

		targetPos = transform.parent.GetComponent<SpawnCars>().endPoint;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		float step = speed * Time.deltaTime;

		this.transform.position = Vector3.MoveTowards(this.transform.position, targetPos.position, step);
	}
}
