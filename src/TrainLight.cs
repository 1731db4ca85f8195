/*
 * Switches the attached Light on or off through turnOn and records the state in isOn.
 */
using UnityEngine;

public class TrainLight : MonoBehaviour {
	bool isOn;

	// Use this for initialization
	void Awake () {
		isOn = false;
	}

	void Start(){
		isOn = false;
	}

	public void turnOn(bool on) {
		isOn = on;
		gameObject.GetComponent<Light>().enabled = isOn;
	}

}
