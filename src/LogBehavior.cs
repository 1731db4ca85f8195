/*
 * Carries the player along on a moving log. Each frame it compares PlayerMovement.logName, the
 * name of whatever the player's downward ray hit, with this log's own name. On the first matching
 * frame it snaps the player to the nearest placeholder, sets pos from that holder's name and
 * registers itself as the player's log. After that it pulls the player toward the current
 * placeholder every frame. PlayerMovement calls playerLogMovement on left or right input to step
 * between placeholders according to the log's travel direction. Because the match is made by name,
 * each log needs a unique name.
 */
using UnityEngine;

public class LogBehavior : MonoBehaviour {
	/// <summary>
	/// Holds the position of the placeholder the player is being pulled toward during the current
	/// frame.
	/// </summary>
	public Vector3 logTemp;
	/// <summary>
	/// dragPlayer only uses indices 0 to 2, and index and pos stay in step only while element i is
	/// named "Holder i".
	/// </summary>
	public Transform[] logPlaceHolders;
	public bool isPlayer;
	public GameObject player;
	public PlayerMovement playerScript;
	public int curLogHolder;
	public bool goingLeft, goingRight;
	private float speed, step;
	private bool callPlayerEnter;
    private bool firstFrame = true;
	public enum logPositions{none, front, middle, back};
	public logPositions pos;
	
	// Use this for initialization
	void Start () {
		Init();
	}
	
	//	call once rather than put everything in start so you can reset anytime you want
	void Init(){
		pos = logPositions.none;
		callPlayerEnter = true;
        firstFrame = true;
		// At 100 units per second the pull toward a placeholder is close to instant at normal
		// frame rates.
		step = 100f;
		// Speed comes from VehicleMovement; without it the log gets a time-based name and speed stays
		// at zero.
		if (GetComponent<VehicleMovement> () != null) {
			speed = GetComponent<VehicleMovement> ().speed;
		} else {
			transform.name = "Log " + (Time.time + Random.Range(0, 1000));
			Debug.logger.Log (name + "is missing the script Car Movement");
		}
		player = GameObject.FindGameObjectWithTag ("Player");
		playerScript = player.GetComponent<PlayerMovement> ();
		isPlayer = false;
	}
	
	// Update is called once per frame
	void Update () {
        // Travel direction is read once, on the first Update, from VehicleMovement's target.
        directionCheck ();
        if (playerScript != null) {
            // A mismatch, including the empty name PlayerMovement sets while hopping, clears pos
            // and re-arms the entry step.
            if (playerScript.logName == name) {
                isPlayer = true;
                dragPlayer ();
                // The flag makes PlayerEntered run once per boarding; it is set again only after
                // the player leaves.
                if (callPlayerEnter) {
                    PlayerEntered (GameObject.FindGameObjectWithTag ("Player"));
                    callPlayerEnter = false;
                }
            } else {
                pos = logPositions.none;
                callPlayerEnter = true;
            }
        }
    }

	void directionCheck(){
		if (firstFrame) {
			// Only a target named "LeftEnd" counts as leftward; anything else, including a missing
			// VehicleMovement, is treated as moving right.
			if (GetComponent<VehicleMovement>() != null && GetComponent<VehicleMovement>().targetPos.name == "LeftEnd") {
					goingLeft = true;
			} else {
					goingRight = true;
			}
			firstFrame = false;
		}
	}

	void PlayerEntered(GameObject other){
		isPlayer = true;
		player = other;

		curLogHolder = closestBlock ();
		dragPlayerEnter ();
		playerScript = player.GetComponent<PlayerMovement>();
		playerScript.log = gameObject;
	}

	void dragPlayerEnter(){
		if (playerScript.isDead == false) {
			// The player snaps to the placeholder in x and z only, so its height is untouched.
			Vector3 temp = logPlaceHolders [curLogHolder].transform.position;
			Vector3 pPos = player.transform.position;
			pPos.z = temp.z;
			pPos.x = temp.x;
			player.transform.position = pPos;
		}
	}

	void dragPlayer(){		//	Drags the player to the end of a log
        // Both checks are needed: pos is none while the player is not aboard, and an index outside
        // 0 to 2 would step past the placeholders that dragPlayer uses.
        if(playerScript.isDead == false && (curLogHolder >= 0 && curLogHolder <= 2) && pos != logPositions.none){
            logTemp = logPlaceHolders[curLogHolder].transform.position;
			player.transform.position = Vector3.MoveTowards (player.transform.position, new Vector3(logTemp.x, player.transform.position.y, logTemp.z), step * Time.deltaTime);
		}
	}

	/// <summary>
	/// Index 0 is front and index 2 is back. Against travel the player steps toward the back: on a
	/// rightward log, "left" from front (0) gives middle (1). With travel it steps toward the
	/// front. At the end holder the input is ignored.
	/// </summary>
	public void playerLogMovement(string direction){
		if (direction == "left") {
			if (goingRight) {
				switch (pos) {
				case logPositions.back:
					//	do nothing
					break;
				case logPositions.middle:
					Debug.Log("MIDDLE BACK");
					curLogHolder++;
					pos = logPositions.back;
					break;
				case logPositions.front:
					Debug.Log("FRONT MIDDLE");
					curLogHolder++;
					pos = logPositions.middle;
					break;
				default:
					// Setting pos to none stops dragPlayer until the player boards again.
					pos = logPositions.none;
					Debug.Log ("Something went wrong with log movement");
					break;
				}
			} else if (goingLeft) {
				switch (pos) {
					case logPositions.back:
						Debug.Log("BACK MIDDLE");
						curLogHolder--;
						pos = logPositions.middle;
						break;
					case logPositions.middle:
						Debug.Log("MIDDLE FRONT");
						curLogHolder--;
						pos = logPositions.front;
						break;
					case logPositions.front:
						//	Do nothing
						break;
					default:
						pos = logPositions.none;
						Debug.Log ("Something went wrong with log movement");
						break;
				}
			}
		} else if (direction == "right") {
			if (goingRight) {
				switch (pos) {
					case logPositions.back:
						curLogHolder--;
						Debug.Log ("BACK MIDDLE");
						pos = logPositions.middle;
						break;
					case logPositions.middle:
						Debug.Log ("MIDDLE FRONT");
						curLogHolder--;
						pos = logPositions.front;
						break;
					case logPositions.front:
							//do nothing
						break;
					default:
						pos = logPositions.none;
						Debug.Log ("Something went wrong with log movement");
						break;
				}
			} else if (goingLeft) {
				switch (pos) {
					case logPositions.back:
						//	Do nothing
						break;
					case logPositions.middle:
						Debug.Log ("MIDDLE BACK");
						curLogHolder++;
						pos = logPositions.back;
						break;
					case logPositions.front:
						Debug.Log ("FRONT MIDDLE");
						curLogHolder++;
						pos = logPositions.middle;
						break;
					default:
						pos = logPositions.none;
						Debug.Log ("Something went wrong with log movement");
						break;
				}
			}
		}
	}

	int closestBlock(){		//	finds the closest block that the player needs to be dragged to

		// Placeholders more than 100 units away in z are never chosen; if none is closer, index 0
		// is returned.
		float distanceToBlock = 100;
		int closestIndex = 0;

		for (int i = 0; i < logPlaceHolders.Length; i++) {
			// Only the z distance counts, since the log lies across the lanes.
			float dist = Mathf.Abs(player.transform.position.z - logPlaceHolders [i].transform.position.z);

			if (dist < distanceToBlock) {
				distanceToBlock = dist;
				closestIndex = i;
			}
		}

		Debug.Log ("closest placeholder name: " + logPlaceHolders [closestIndex].name);
		firstLogPositionLen3 (logPlaceHolders [closestIndex].name);
		return closestIndex;
	}

	void firstLogPositionLen3(string holderName){
		// Any holder name other than these three leaves pos unchanged.
		switch(holderName){
		case "Holder 0":
			pos = logPositions.front;
			break;
		case "Holder 1":
			pos = logPositions.middle;
			break;
		case "Holder 2":
			pos = logPositions.back;
			break;
		}
		Debug.Log("Position: "+pos);
	}
}
