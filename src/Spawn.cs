using UnityEngine;

/// <summary>
/// Lays rows (planes) along x, each a random pick from the templates at the template's own y and z.
/// </summary>
public class Spawn : MonoBehaviour {
	public GameObject[] planes;
	private float farthest = float.MinValue;

	/// <summary>
	/// With atPos the row goes at pos.x; otherwise (a forward hop) one past the farthest row laid so
	/// far. None is laid while levelNum is below 0, as the player is catching up after backing.
	/// </summary>
	public void spawnPlanePlayerBased (Vector3 pos, int levelNum, bool atPos) {
		if (levelNum < 0) {
			return;
		}
		GameObject plane = planes [Random.Range (0, planes.Length)];
		float x = atPos ? pos.x : farthest + 1;
		if (x > farthest) {
			farthest = x;
		}
		Instantiate (plane, new Vector3 (x, plane.transform.position.y, plane.transform.position.z), Quaternion.identity);
	}
}
