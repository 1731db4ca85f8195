using UnityEngine;

public class MainMenuBackground : MonoBehaviour {
	GameMaster gm;
	Spawn spawnClass;
	public int spawnDist;

	// Use this for initialization
	void Start () {
		// Lays out spawnDist planes ahead along x, one unit apart, starting one step past this
		// object.
		Transform temp = transform;
		GameObject spawmer = GameObject.FindGameObjectWithTag ("MainCamera");
		spawnClass = spawmer.GetComponent <Spawn> ();
		gm = Camera.main.GetComponent <GameMaster> ();
		Vector3 newPos;
		newPos = new Vector3 (temp.position.x, temp.position.y, temp.position.z);
		for (int i = 0; i < spawnDist; i++) {
			newPos.x++;
			spawnClass.spawnPlanePlayerBased (newPos, 0, true);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
