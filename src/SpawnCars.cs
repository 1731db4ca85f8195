using UnityEngine;
using System.Collections;

/// <summary>
/// Sends the lane's vehicle from startPoint after a random delay, again and again, each as a child
/// of this object with a name of its own. On a rail lane the light stays on while a train is due.
/// </summary>
public class SpawnCars : MonoBehaviour {
	public GameObject vehicle;
	public Transform startPoint, endPoint;
	public TrainLight trainLight;
	public float minDelay = 1f, maxDelay = 3f, warningTime = 1f;
	// Shared by all lanes, as LogBehavior finds the player's log by its name.
	private static int sent;

	void Start () {
		StartCoroutine (sendVehicles ());
	}

	IEnumerator sendVehicles () {
		while (true) {
			yield return new WaitForSeconds (Random.Range (minDelay, maxDelay));
			if (trainLight != null) {
				trainLight.turnOn (true);
				yield return new WaitForSeconds (warningTime);
				trainLight.turnOn (false);
			}
			GameObject v = Instantiate (vehicle, startPoint.position, Quaternion.identity);
			sent++;
			v.name = vehicle.name + " " + sent;
			v.transform.parent = transform;
		}
	}
}
