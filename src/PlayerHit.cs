/*
 * Kills the player when it collides with this object, unless this object is tagged "Logs". The
 * player's rotation is unfrozen, its first child mesh is hidden, and the retry button is flagged.
 */
using UnityEngine;

public class PlayerHit : MonoBehaviour {
	PlayerMovement player;
    	GameMaster gm;
    	public PlayerGUI gui;
	public bool showButton, checkedOnce;

	// Use this for initialization
	void Start () {
		showButton = true;
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerMovement> ();
		gui = GameObject.FindGameObjectWithTag ("GUICamera").GetComponent<PlayerGUI> ();
		gm = Camera.main.GetComponent <GameMaster>();
	}

	void OnCollisionEnter(Collision other){
		if (other.gameObject.tag == "Player" && this.gameObject.tag != "Logs") {
			other.gameObject.GetComponent<Rigidbody>().freezeRotation = false;
			explode(other.gameObject);
			// The rotation and mesh change happen on every hit, but the death flags are set only
			// on the first.
			if (player.isDead == false) {
                player.isDead = true;
				gm.showRetryButton = true;
			}
		}
	}
 
	void explode(GameObject other){
		other.GetComponentInChildren<MeshRenderer> ().enabled = false;
	}
}
