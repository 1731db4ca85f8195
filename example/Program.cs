// The host's part: plays the Unity engine's role for the game. It loads scene 0, runs frames of
// 1/60 s and feeds the moves typed on standard input, then prints what the player would see.
using System;
using System.Linq;
using UnityEngine;

public static class Program {
	static readonly string[] buttons = { "UP", "LEFT", "DOWN", "RIGHT" };
	static readonly float[] swipeX = { 0, -100, 0, 100 }, swipeY = { 100, 0, -100, 0 };

	public static void Main (string[] args) {
		Application.isMobilePlatform = args.Contains ("--mobile");
		Scenes.register ();
		Engine.load (0);
		run (1);
		Console.WriteLine ("Menu: " + Engine.objects.Count (o => o.name.EndsWith ("(Clone)")) + " rows laid behind it; the overlay fades in");
		while (Engine.scene == 0) {
			run (1);
		}
		Console.WriteLine ("Menu faded to black after " + Time.time.ToString ("0.0") + " s; the game opens.");
		Console.WriteLine ((Application.isMobilePlatform ? "Swipe w a s d, tap t," : "Hop w a s d,") + " r retry, empty line wait, q quit.");
		string line;
		while ((line = Console.ReadLine ()) != null && line.Trim () != "q") {
			foreach (char c in line) {
				move (c);
			}
			run (30);
			report ();
		}
	}

	static void run (int frames) {
		for (int i = 0; i < frames; i++) {
			Engine.step (1 / 60f);
		}
	}

	static void move (char c) {
		int i = "wasd".IndexOf (c);
		if (c == 'r') {
			GUI.click = "Retry";
		} else if (c == 't' && Application.isMobilePlatform) {
			swipe (0, 0);
		} else if (i >= 0 && Application.isMobilePlatform) {
			swipe (swipeX [i], swipeY [i]);
		} else if (i >= 0) {
			Input.released.Add (buttons [i]);
		}
		run (15);
	}

	/// <summary>
	/// A touch that begins mid-screen and ends four frames later dx, dy pixels away.
	/// </summary>
	static void swipe (float dx, float dy) {
		Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2 (400, 300) } };
		run (4);
		Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2 (400 + dx, 300 + dy) } };
	}

	static void report () {
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		PlayerMovement pm = player.GetComponent<PlayerMovement> ();
		float ahead = Engine.objects.Where (o => o.activeInHierarchy && o.GetComponent<DestroyPlane> () != null).Max (o => o.transform.position.x);
		int shown = GameObject.FindGameObjectsWithTag ("DeathButton").Length;
		float x = Mathf.Floor (player.transform.position.x) + 0.5f;
		Console.WriteLine ("player " + player.transform.position + (pm.onALog ? " on a log" : "") + (pm.isDead ? " DEAD" : "") + " on " + row (x)
			+ " | ahead " + row (x + 1) + " | rows to x " + ahead + " | " + string.Join (" | ", GUI.drawn).Replace ('\n', ' ') + (shown > 0 ? " | death buttons: " + shown : ""));
	}

	/// <summary>
	/// The kind of row at x, with where its tree, its vehicles and a lit train light are.
	/// </summary>
	static string row (float x) {
		GameObject[] here = Engine.objects.Where (o => o.activeInHierarchy && o.transform.position.x == x).ToArray ();
		GameObject plane = here.FirstOrDefault (o => o.GetComponent<DestroyPlane> () != null);
		return plane == null ? "nothing" : plane.name.Replace ("(Clone)", "") + string.Concat (here.Where (o => o.name == "Tree" || o.GetComponent<PlayerHit> () != null || o.GetComponent<Light> ()?.enabled == true)
			.Select (o => ", " + o.name.Split (' ') [0] + " z " + o.transform.position.z.ToString ("0.0")));
	}
}
