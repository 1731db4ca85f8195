// The host's part: builds in code what the editor's scenes and prefabs would hold.
using System;
using UnityEngine;

public static class Scenes {
	static readonly Vector3 rowSize = new Vector3 (1, 1, 15), noBox = new Vector3 ();

	public static void register () {
		Engine.scenes = new Action[] { menu, game };
	}

	/// <summary>
	/// Scene 0: the camera lays plain rows behind the menu, and the overlay fades in, then out to scene 1.
	/// </summary>
	static void menu () {
		Transform prefabs = holder ();
		GameObject cam = camera ();
		cam.AddComponent<Spawn> ().planes = new[] { box ("Grass", prefabs, new Vector3 (0, -0.5f, 0), rowSize), box ("Road", prefabs, new Vector3 (0, -0.5f, 0), rowSize) };
		cam.AddComponent<MainMenuBackground> ().spawnDist = 10;
		fader ().AddComponent<FadeToScene> ();
	}

	/// <summary>
	/// Scene 1: the camera with GameMaster and Spawn, the GUI camera, start rows, the player, the death
	/// buttons and the overlay.
	/// </summary>
	static void game () {
		Transform prefabs = holder ();
		GameObject cam = camera ();
		GameMaster gm = cam.AddComponent<GameMaster> ();
		gm.aSource = cam.AddComponent<AudioSource> ();
		gm.deathNoise = new AudioClip { name = "Death" };
		GameObject car = vehicle ("Car", "Car", prefabs, 0.4f, new Vector3 (0.8f, 0.8f, 1.4f));
		car.AddComponent<VehicleMovement> ();
		GameObject ball = vehicle ("Ball", "Ball", prefabs, 0.4f, new Vector3 (0.8f, 0.8f, 0.8f));
		ball.AddComponent<SphereMovement> ();
		GameObject train = vehicle ("Train", "Trains", prefabs, 0.5f, new Vector3 (0.8f, 1, 4));
		train.AddComponent<VehicleMovement> ();
		GameObject rails = lane ("Rails", prefabs, train, 1, 3, 6);
		GameObject light = box ("Light", rails.transform, new Vector3 (0, 1, -5), noBox);
		light.AddComponent<Light> ().enabled = false;
		rails.GetComponent<SpawnCars> ().trainLight = light.AddComponent<TrainLight> ();
		cam.AddComponent<Spawn> ().planes = new[] { grass (prefabs), lane ("Road", prefabs, car, 1, 1, 4), lane ("Balls", prefabs, ball, -1, 1, 4), water (prefabs, 1), water (prefabs, -1), rails };
		new GameObject ("GUI Camera") { tag = "GUICamera" }.AddComponent<PlayerGUI> ();
		GameObject start = null;
		for (int x = -3; x <= 0; x++) {
			start = row ("Start", null, x + 0.5f);
		}
		start.AddComponent<PlaneDetection> ();
		GameObject player = box ("Player", null, new Vector3 (0.5f, 0.5f, 0), new Vector3 (0.8f, 0.8f, 0.8f));
		player.tag = "Player";
		player.layer = 2;
		player.AddComponent<PlayerMovement> ();
		player.AddComponent<Rigidbody> ();
		box ("Body", player.transform, new Vector3 (0.5f, 0.5f, 0), noBox).AddComponent<MeshRenderer> ();
		new GameObject ("Menu Button") { tag = "DeathButton" };
		new GameObject ("Share Button") { tag = "DeathButton" };
		fader ();
	}

	/// <summary>
	/// An inactive holder: what lies under it is a template, as a prefab would be.
	/// </summary>
	static Transform holder () {
		GameObject prefabs = new GameObject ("Prefabs");
		prefabs.SetActive (false);
		return prefabs.transform;
	}

	static GameObject camera () {
		GameObject cam = new GameObject ("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera> ();
		return cam;
	}

	static GameObject fader () {
		GameObject f = new GameObject ("Fader");
		f.AddComponent<GUITexture> ().color = Color.black;
		f.AddComponent<SceneFadeInOut> ();
		return f;
	}

	static GameObject box (string name, Transform parent, Vector3 pos, Vector3 size) {
		GameObject go = new GameObject (name);
		go.transform.parent = parent;
		go.transform.position = pos;
		if (size.x > 0) {
			go.AddComponent<BoxCollider> ().size = size;
		}
		return go;
	}

	/// <summary>
	/// A row one unit deep across every lane, its top at y = 0.
	/// </summary>
	static GameObject row (string name, Transform parent, float x) {
		GameObject r = box (name, parent, new Vector3 (x, -0.5f, 0), rowSize);
		r.AddComponent<DestroyPlane> ();
		return r;
	}

	/// <summary>
	/// Grass with a tree at z = 2 and a trigger on each side of it, tagged for the side it guards and
	/// on layer 2 (Ignore Raycast), so the player's cast down for logs passes through.
	/// </summary>
	static GameObject grass (Transform prefabs) {
		GameObject r = row ("Grass", prefabs, 0);
		box ("Tree", r.transform, new Vector3 (0, 0.5f, 2), new Vector3 (0.8f, 1, 0.8f));
		edge ("left", r, 0, 3);
		edge ("right", r, 0, 1);
		edge ("up", r, 1, 2);
		edge ("back", r, -1, 2);
		return r;
	}

	static void edge (string tag, GameObject r, float x, float z) {
		GameObject e = box ("Edge " + tag, r.transform, new Vector3 (x, 0.5f, z), new Vector3 (0.6f, 1, 0.6f));
		e.tag = tag;
		e.layer = 2;
		e.GetComponent<BoxCollider> ().isTrigger = true;
	}

	static GameObject vehicle (string name, string tag, Transform prefabs, float y, Vector3 size) {
		GameObject v = box (name, prefabs, new Vector3 (0, y, 0), size);
		v.tag = tag;
		v.AddComponent<Rigidbody> ().isKinematic = true;
		v.AddComponent<PlayerHit> ();
		return v;
	}

	/// <summary>
	/// A row whose SpawnCars sends the vehicle from z = -8.5 to 8.5 (dir 1, toward LeftEnd) or
	/// back (dir -1), where a barrier stands clear of the row's box.
	/// </summary>
	static GameObject lane (string name, Transform prefabs, GameObject vehicle, int dir, float minDelay, float maxDelay) {
		GameObject r = row (name, prefabs, 0);
		float y = vehicle.transform.position.y;
		SpawnCars s = r.AddComponent<SpawnCars> ();
		s.vehicle = vehicle;
		s.minDelay = minDelay;
		s.maxDelay = maxDelay;
		s.startPoint = box ("Start", r.transform, new Vector3 (0, y, -8.5f * dir), noBox).transform;
		s.endPoint = box (dir > 0 ? "LeftEnd" : "RightEnd", r.transform, new Vector3 (0, y, 8.5f * dir), noBox).transform;
		box ("Barrier", r.transform, new Vector3 (0, 0.5f, 8.5f * dir), new Vector3 (1, 2, 1)).AddComponent<BarrierDestroy> ();
		return r;
	}

	/// <summary>
	/// Water, a thin trigger below the logs, whose logs carry three holders, "Holder 0" at the front in
	/// the direction of travel.
	/// </summary>
	static GameObject water (Transform prefabs, int dir) {
		GameObject log = vehicle ("Log", "Logs", prefabs, -0.25f, new Vector3 (0.8f, 0.5f, 3));
		log.AddComponent<VehicleMovement> ();
		LogBehavior b = log.AddComponent<LogBehavior> ();
		b.logPlaceHolders = new Transform [3];
		for (int i = 0; i < 3; i++) {
			b.logPlaceHolders [i] = box ("Holder " + i, log.transform, new Vector3 (0, 0, (1 - i) * dir), noBox).transform;
		}
		GameObject r = lane ("Water", prefabs, log, dir, 1, 2.5f);
		BoxCollider water = r.GetComponent<BoxCollider> ();
		water.size = new Vector3 (1, 0.5f, 15);
		water.isTrigger = true;
		return r;
	}
}
