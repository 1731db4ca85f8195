/*
 * Starts a timer when the scene starts; after levelSeconds it sets isEnding on the SceneFadeInOut
 * on the same object, which fades to black and then sets next, and from then on Update loads
 * levelToLoad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class FadeToScene : MonoBehaviour {
	private SceneFadeInOut scene;
	public bool next;
	public float levelSeconds = 5f;
	public int levelToLoad = 1;

	void Awake () {
		// SceneFadeInOut must sit on this same GameObject, or ChangeLevel fails when it sets
		// isEnding.
		scene = GetComponent<SceneFadeInOut> ();
	}

	void Start () {
		StartCoroutine (ChangeLevel (levelSeconds, levelToLoad));
	}

	void Update () {
		if (next) {
			SceneManager.LoadScene (levelToLoad);
		}
	}

	IEnumerator ChangeLevel (float seconds, int level) {
		yield return new WaitForSeconds (seconds);
		scene.isEnding = true;
	}
}
