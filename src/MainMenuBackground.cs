using UnityEngine;

public class MainMenuBackground : MonoBehaviour {
	GameMaster gm;
	Spawn spawnClass;
	public int spawnDist;

	// Use this for initialization
	void Start () {
		// Lays out spawnDist planes ahead along x, one unit apart, starting one step past this
		// object.
		spawnClass = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent <Spawn> ();
		gm = Camera.main.GetComponent <GameMaster> ();
		Vector3 newPos = transform.position;
		for (int i = 0; i < spawnDist; i++) {
			newPos.x++;
			spawnClass.spawnPlanePlayerBased (newPos, 0, true);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
