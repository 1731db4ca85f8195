using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows the score; after a death also the saved rank and the best score, and a Retry button.
/// </summary>
public class PlayerGUI : MonoBehaviour {
	public int levelcount;
	private GameMaster gm;
	private bool dead;
	private string rank;
	private float best;

	void Start () {
		gm = Camera.main.GetComponent<GameMaster> ();
	}

	public void onDeath () {
		dead = true;
		rank = PlayerPrefs.GetString ("CurRank");
		best = PlayerPrefs.GetFloat ("HighScore");
	}

	void OnGUI () {
		GUI.Label (new Rect (10, 10, 200, 30), "Score: " + levelcount);
		if (dead) {
			GUI.Label (new Rect (10, 40, 200, 60), "Rank: " + rank);
			GUI.Label (new Rect (10, 100, 200, 30), "Best: " + best);
		}
		if (gm.showRetryButton && GUI.Button (new Rect (Screen.width / 2 - 50, Screen.height / 2, 100, 40), "Retry")) {
			SceneManager.LoadScene (1);
		}
	}
}
