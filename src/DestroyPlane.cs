using UnityEngine;

public class DestroyPlane : MonoBehaviour {
	private GameObject player, myObject;

	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag ("Player");
		myObject = gameObject;
	}
	
	// Update is called once per frame
	void Update () {
		// Despawns this plane once the player is more than 7 units ahead of it along x.
		if (player.transform.position.x - myObject.transform.position.x > 7) {
			Destroy(gameObject);
		}

		// Exact float equality, so this only fires when the offset lands precisely on -7.5.
		if (myObject.transform.position.x - player.transform.position.x == -7.5) {
			Destroy(gameObject);
		}

	}
}
