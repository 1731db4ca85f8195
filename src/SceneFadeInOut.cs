/*
 * Covers the screen with a GUITexture that fades to clear when the scene starts and is then
 * disabled. Once isEnding is set, it is re-enabled and fades toward black. Near full black it sets
 * next on FadeToScene, which loads the following scene.
 */
using UnityEngine;

public class SceneFadeInOut : MonoBehaviour {
	public bool isEnding;
	public float fadeSpeed = 1.5f;
	private bool sceneStarting = true;

	void Awake () {
		GetComponent<GUITexture> ().pixelInset = new Rect (0f, 0f, Screen.width, Screen.height);
	}

	void Update () {
		if (sceneStarting) {
			StartScene ();
		}
		if (isEnding) {
			EndScene ();
		}
	}

	void FadeToClear () {
		GetComponent<GUITexture> ().color = Color.Lerp (GetComponent<GUITexture> ().color, Color.clear, fadeSpeed * Time.deltaTime);
	}

	void FadeToBlack () {
		GetComponent<GUITexture> ().color = Color.Lerp (GetComponent<GUITexture> ().color, Color.black, fadeSpeed * Time.deltaTime);
	}

	void StartScene () {
		FadeToClear ();
		// Lerp only approaches its target, so the thresholds of 0.05 and 0.95 are what end each
		// fade; at 60 fps with fadeSpeed 1.5, each frame closes about 2.5% of the gap.
		if (GetComponent<GUITexture> ().color.a <= 0.05f) {
			GetComponent<GUITexture> ().color = Color.clear;
			GetComponent<GUITexture> ().enabled = false;
			sceneStarting = false;
		}
	}

	public void EndScene () {
		Debug.Log ("called endScene");
		GetComponent<GUITexture> ().enabled = true;
		FadeToBlack ();
		if (GetComponent<GUITexture> ().color.a >= 0.95f) {
			GetComponent<FadeToScene> ().next = true;
		}
	}
}
