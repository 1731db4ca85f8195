/*
 * Moves the player hop by hop across a grid of lanes. Init spawns planes ahead of the start
 * position. Each frame Update checks the death bounds, casts a ray downward to detect a log, reads
 * keyboard or swipe input to set targetPos, then moves and turns toward it. Forward and back moves
 * snap to lane centers, track levelNum and raise the GUI score; forward moves also spawn the next
 * plane. Left and right change the z lane within limits, or hand the move to the current
 * LogBehavior while on a log. Tagged triggers block single directions.
 */
using UnityEngine;
	
public class PlayerMovement : MonoBehaviour {
	Transform myTransform;
    Vector3 newPos;
    public Vector3 targetPos;
	Spawn spawnClass;
    PlayerHit isHit;
    GameMaster gm;
    PlayerGUI gui;
	public bool isDead, showGUI, onALog;
	bool isGrounded, canMoveLeft, canMoveRight, canMoveForward, canMoveBack;
	public bool checkLog = true;
	public GameObject log;
	public string logName;
	/// <summary>
	/// rotationNumber is the yaw in degrees added to initalRotationOffset: 0 forward (+x), 180
	/// back, 270 left, 90 right.
	/// </summary>
	public float rotationNumber, initalRotationOffset;
	/// <summary>
	/// levelNum is 0 on the furthest row reached and negative while the player is behind it.
	/// </summary>
	public int levelNum;
	public float speed;
	public float step;
	public int spawnDist;
	private float jumpHeight, startTime, swipeValueY, swipeValueX;
	/// <summary>
	/// Distances are in screen pixels and maxSwipeTime is in seconds.
	/// </summary>
	public float comfortZoneVert, comfortZoneHor, minSwipeDist, maxSwipeTime;
	private Vector2 startPos;
	// Use this for initialization
	void Start () {
		Init ();
	}

    void Init() {
		levelNum = 0;
		speed = 10;
		step = 5;
		spawnDist = 15;
		jumpHeight = 0.35f;
		comfortZoneHor = 70f;
		comfortZoneVert = 70f;
		minSwipeDist = 10f;
		maxSwipeTime = .5f;
		rotationNumber = 90;
		canMoveBack = canMoveForward = canMoveLeft = canMoveRight = true;
		onALog = isDead = showGUI = false;
		myTransform = transform;
		spawnClass = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent <Spawn> ();
		gm = Camera.main.GetComponent <GameMaster>();
        gui = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<PlayerGUI>();
		targetPos = myTransform.position;
		newPos = myTransform.position;
		// Spawns spawnDist planes (15) at x+1 through x+15 before the first move.
		for (int i = 0; i < spawnDist; i++) {
			newPos.x++;
			spawnClass.spawnPlanePlayerBased (newPos, 0, true);
		}
    }	
    // Update is called once per frame
	void Update () {
		checkDead ();
		// step is set again every frame, so any other value is lost before moveTowardsPoint runs.
		step = 5f;
		if (isDead == false) {
			targetPos.y = transform.position.y;
			amOnALog ();
			if (Application.isMobilePlatform) {
				swipe_Movement ();
			} else {
				WASD_Movement ();
			}
			moveTowardsPoint ();
			rotateCharacter ();
		}

		// Falling below -5 counts as death, and y is held at -5 from then on.
		if (myTransform.position.y < -5) {
			isDead = true;
			gm.showRetryButton = true;
			myTransform.position = new Vector3 (myTransform.position.x, -5, myTransform.position.z);
		}
		// Each hop lifts y by 0.35; this cap stops repeated hops from stacking the player upward
		// past 1.
		if (myTransform.position.y > 1) {
			myTransform.position = new Vector3 (myTransform.position.x, 1, myTransform.position.z);
		}
	}

	void amOnALog(){
		if (checkLog == true) {
			Debug.DrawRay (new Vector3 (transform.position.x, transform.position.y + 1, transform.position.z), -Vector3.up * 10, Color.red);
			RaycastHit hit;
			// The ray starts one unit above the player and reaches 10 down. logName takes whatever
			// is hit, whatever its tag, and LogBehavior compares it with its own name. If nothing
			// is hit, the previous values remain.
			Ray ray = new Ray (new Vector3 (transform.position.x, transform.position.y + 1, transform.position.z), -Vector3.up);
			if (Physics.Raycast (ray, out hit, 10)) {
				logName = hit.transform.name;
				if (hit.transform.tag == "Logs") {
					onALog = true;
				} else {
					onALog = false;
				}
			}
		}
	}
	
    public void WASD_Movement() {
        if (isGrounded || !isGrounded) {         
            // GetButtonUp fires on release, so each press gives exactly one step.
            if (Input.GetButtonUp ("UP") && canMoveForward) {	
		        forwards();
	        }
            if (Input.GetButtonUp ("DOWN") && canMoveBack) {
		            backwards();
	            }
	            if (Input.GetButtonUp ("LEFT") && canMoveLeft) {
		        left ();
	        }
	        if (Input.GetButtonUp ("RIGHT") && canMoveRight) {
		        right ();
	        }
	    }
    }

 	public void swipe_Movement(){
		if (Input.touchCount > 0) {
			Touch touch = Input.touches [0];
				switch (touch.phase) {
				case TouchPhase.Began:
				startPos = touch.position;
				startTime = Time.time;
				break;
				case TouchPhase.Ended:
				float swipeTime = Time.time - startTime;
				float swipeDist = (touch.position - startPos).magnitude;
				swipeValueY = Mathf.Sign(touch.position.y - startPos.y);
				swipeValueX = Mathf.Sign(touch.position.x - startPos.x);
					// A vertical swipe needs sideways drift under 70 px, under 0.5 s and over 10
					// px in all: from (100,100) to (120,300), drift 20 and length about 201 give a
					// forward move. It is tested before the horizontal swipe.
					if(Mathf.Abs(touch.position.x - startPos.x)<comfortZoneVert && (swipeTime < maxSwipeTime)&& (swipeDist > minSwipeDist)){
						if(swipeValueY >= 0){ if(canMoveForward){forwards();}}
						else { if(canMoveBack){backwards();}}
					}
					else if(Mathf.Abs(touch.position.y - startPos.y)<comfortZoneHor && (swipeTime < maxSwipeTime)&& (swipeDist > minSwipeDist)){
						if(swipeValueX < 0){if(canMoveLeft){ left();}}
						else { if(canMoveRight){ right();}}
					}
					// A touch that moved less than 10 px counts as a tap and moves forward,
					// however long it lasted.
					if (swipeDist < minSwipeDist) {						
						Debug.Log ("tapped");
						if (canMoveForward) {
							forwards ();
						}
					}
					break;
			}
		}	
	}

	void moveTowardsPoint(){
             transform.position = Vector3.MoveTowards (transform.position, targetPos, step * Time.deltaTime);

	}

	public void artificialJumping(){
		// The hop lifts the player at once and turns off log detection until the next collision.
		// Clearing logName makes the current log let go on its next Update.
		newPos = myTransform.position;
		newPos.y += jumpHeight;
		myTransform.position = newPos;
			isGrounded = false;
		checkLog = false;
		logName = "";
	}

	void OnCollisionEnter(Collision other){
		// Any collision, such as landing, turns log detection back on.
		isGrounded = true;
		checkLog = true;
	}

	void forwards(){								//simulate walking. solely movement functions
		rotationNumber = 0;
 		targetPos = myTransform.position;
 		targetPos.x++;
        checkLateralMovement(targetPos.z);
        checkLongitudeMovement(true);

		// After the first backward step levelNum is -2, so one forward step returns to the old row
		// at -1 and the next reaches a new row at 0. Only steps that reach 0 add to the score.
		if (levelNum < 0) {
			levelNum++;
		}
		if (levelNum > 0) {
		  	levelNum = 0;
		}
		if (levelNum == 0) { gui.levelcount++; }
		artificialJumping ();
        spawnClass.spawnPlanePlayerBased(targetPos, levelNum, false);
	}
	
    void backwards() {
		rotationNumber = 180;
		targetPos = myTransform.position;
		targetPos.x--;
        checkLateralMovement(targetPos.z);
        checkLongitudeMovement(false);

		if (levelNum <= -1) {
			levelNum--;
		} else {
			levelNum-=2;
		}
		artificialJumping ();

	}
	
    void left() {
		rotationNumber = 270;
		if (!onALog) {
			targetPos.z++;
			// z is clamped at 4 on the left; on the right, a step to exactly -5 is pulled back to
			// -4.
			if (targetPos.z >= 4) {
				targetPos.z = 4;
			}
			artificialJumping ();
			checkLog = true;
		} else {
			log.GetComponent<LogBehavior>().playerLogMovement("left");
		}
	}
	
    void right() {
        rotationNumber = 90;
		if (!onALog){
			targetPos.z--;
			if (targetPos.z == -5) {
				targetPos.z = -4;
			}
			artificialJumping ();
			checkLog = true;
		} else {
			log.GetComponent<LogBehavior>().playerLogMovement("right");
		}
	}

    
    void checkLateralMovement(float targetPosZ) {
        // Rounds z to the nearest whole lane: 2.7 gives diff 70, so 3; 2.3 gives 30, so 2.
        float diff = targetPosZ;
        diff -= Mathf.Floor(myTransform.position.z);
        diff *= 100;
        if (diff >= 50) {
            targetPos.z = Mathf.Floor(myTransform.position.z) + 1;
        } else {
            targetPos.z = Mathf.Floor(myTransform.position.z);
        }
    }

    void checkLongitudeMovement(bool forward) {
        if(forward){
            // x targets sit on half units: from x 3.5, forward gives 4.5 and back gives 2.5.
            targetPos.x = Mathf.Floor(myTransform.position.x) + 1.5f;
        } else {
            targetPos.x = Mathf.Floor(myTransform.position.x) - 0.5f;
        }
    }
    

	void checkDead(){
		// Leaving the band of ±4.33 in z kills the player, and its colliders are switched off.
		if (myTransform.position.z > 4.33f || myTransform.position.z < -4.33f) {
            isDead = true;
			gm.showRetryButton = true;
			GameObject player = GameObject.FindGameObjectWithTag ("Player");
			DisableCollider(player);
		}
	}

	void DisableCollider(GameObject other){
		// Box and capsule colliders are checked for being enabled first; the sphere collider is
		// switched off without that check.
		if ((other.GetComponentInChildren<BoxCollider>() != null) && other.GetComponentInChildren<BoxCollider>().enabled == true) {
			Debug.logger.Log ("Has a box Collider");
			other.GetComponentInChildren<BoxCollider>().enabled = false;
		}
		
		if (other.GetComponentInChildren<SphereCollider> () != null) {
			Debug.logger.Log	("Has a sphere Collider");
			other.GetComponentInChildren<SphereCollider>().enabled = false;
		}
		if ((other.GetComponentInChildren<CapsuleCollider>() != null)&& other.GetComponentInChildren<CapsuleCollider>().enabled == true) {
			Debug.logger.Log("Has a capsule Collider");
			other.GetComponentInChildren<CapsuleCollider>().enabled = false;
		}
	}

	void OnTriggerEnter(Collider other){
		// Each tag blocks the opposite-named direction: a "left" trigger stops moving right.
		// Leaving any one trigger clears its flag, even if another trigger with the same tag still
		// overlaps.
		if(other.gameObject.tag == "left"){canMoveRight = false;}
		if(other.gameObject.tag == "right"){canMoveLeft = false;}
		if(other.gameObject.tag == "up"){canMoveBack = false;}
		if(other.gameObject.tag == "back"){canMoveForward = false;}
	}
	
	void OnTriggerExit(Collider other){
		if(other.gameObject.tag == "left"){canMoveRight = true;}
		if(other.gameObject.tag == "right"){canMoveLeft = true;}
		if(other.gameObject.tag == "up"){canMoveBack = true;}
		if(other.gameObject.tag == "back"){canMoveForward = true;}
	}
	void rotateCharacter() { //smoothly change to new rotation
		// Each frame the rotation covers the fraction speed*deltaTime of the remaining angle,
		// about 10*0.016 = 0.16 at 60 fps, so the turn eases in.
		transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (transform.rotation.x, initalRotationOffset + rotationNumber, transform.rotation.z), speed * Time.deltaTime);
	}
}
