/*
 * Tests here drive the game through a scripted engine: a test loads a scene with Engine.load,
 * advances time in fixed 1/60 s steps, feeds input through Input.released or Input.touches, and
 * checks positions, PlayerPrefs, drawn GUI text and logged lines. play fills the shared static
 * fields with the current scene's components, and every other helper reads them, so play must run
 * before lay, board, drown or at. The constructor clears saved progress, turns off the mobile flag
 * and sends Console.Error into log, so each test starts from the same state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game played through the scenes that the example builds. The engine's state is static, so all tests
/// stay in this one class and run one at a time.
/// </summary>
public class GameTests {
	/// <summary>
	/// Indices into the template array held by scene 1's Spawn; play and lay choose row kinds by
	/// these.
	/// </summary>
	const int Grass = 0, Road = 1, Balls = 2, WaterLeft = 3, Rails = 5;
	/// <summary>
	/// The full template array, kept before play narrows spawn.planes, so lay can still reach any
	/// kind.
	/// </summary>
	static GameObject[] templates;
	static Spawn spawn;
	static PlayerMovement player;
	static PlayerGUI gui;
	static GameMaster gm;
	/// <summary>
	/// Console.Error is redirected here, and tests split it on newlines to find single logged
	/// lines.
	/// </summary>
	readonly StringWriter log = new StringWriter ();

	public GameTests () {
		PlayerPrefs.DeleteAll ();
		Application.isMobilePlatform = false;
		Console.SetError (log);
		Scenes.register ();
	}

	/// <summary>
	/// Scene 1 with only the given row templates; the player has landed on the start row.
	/// </summary>
	static void play (params int[] kinds) {
		Engine.load (1);
		spawn = Camera.main.GetComponent<Spawn> ();
		templates = spawn.planes;
		// From here on Spawn lays only the given kinds; play(Road) makes every new row a road.
		spawn.planes = kinds.Select (k => templates [k]).ToArray ();
		gm = Camera.main.GetComponent<GameMaster> ();
		gui = GameObject.FindGameObjectWithTag ("GUICamera").GetComponent<PlayerGUI> ();
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerMovement> ();
		// Thirty frames, half a second of game time, let the player settle on the start row before
		// a test acts.
		frames (30);
	}

	static void frames (int n) {
		for (int i = 0; i < n; i++) {
			Engine.step (1 / 60f);
		}
	}

	static void until (Func<bool> done) {
		// Stops after 1200 frames, 20 s of game time; if the condition is still false, the assert
		// below fails the test.
		for (int i = 0; i < 1200 && !done (); i++) {
			frames (1);
		}
		Assert.True (done ());
	}

	static void press (string button, int n = 20) {
		// Queue the button, then run n frames so the hop finishes before the caller reads the
		// position.
		Input.released.Add (button);
		frames (n);
	}

	static void swipe (float dx, float dy, int n) {
		// The touch begins at (400, 300) and ends dx, dy away after n frames, so swipe(0, 0, 4) is
		// a quick tap in place.
		Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2 (400, 300) } };
		frames (n);
		Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2 (400 + dx, 300 + dy) } };
		frames (20);
	}

	static Vector3 at { get { return player.transform.position; } }

	static GameObject[] rows () {
		// A row is any active object with DestroyPlane; vehiclesIn picks active PlayerHit objects
		// whose x is exactly the lane's x.
		return Engine.objects.Where (o => o.activeInHierarchy && o.GetComponent<DestroyPlane> () != null).ToArray ();
	}

	static GameObject[] vehiclesIn (float x) {
		return Engine.objects.Where (o => o.activeInHierarchy && o.GetComponent<PlayerHit> () != null && o.transform.position.x == x).ToArray ();
	}

	/// <summary>
	/// Spawn lays a new row of the given kind at x in place of the one there.
	/// </summary>
	static void lay (float x, int kind) {
		// Remove what already stands at x so the new row is not stacked on it.
		foreach (GameObject r in rows ().Where (r => r.transform.position.x == x)) {
			UnityEngine.Object.Destroy (r);
		}
		GameObject[] kinds = spawn.planes;
		// Narrow the templates to one kind for this call only, then restore the set that play
		// chose.
		spawn.planes = new[] { templates [kind] };
		spawn.spawnPlanePlayerBased (new Vector3 (x, 0, 0), 0, true);
		spawn.planes = kinds;
		frames (1);
	}

	/// <summary>
	/// From the start row onto the first log of new water ahead, as its front nears lane 0.
	/// </summary>
	static void board () {
		lay (1.5f, WaterLeft);
		// Wait until a log in lane 1.5 has z above -1.5, its front nearing lane 0, so the hop
		// lands on it.
		until (() => vehiclesIn (1.5f).Any (v => v.transform.position.z > -1.5f));
		press ("UP");
	}

	/// <summary>
	/// Forward into new water that has no log yet.
	/// </summary>
	static void drown () {
		// The new row goes one step ahead of wherever the player is.
		lay (at.x + 1, WaterLeft);
		press ("UP");
		until (() => player.isDead);
	}

	[Fact]
	public void Menu_fades_in_lays_rows_and_opens_the_game () {
		Engine.load (0);
		GUITexture overlay = Engine.objects.Select (o => o.GetComponent<GUITexture> ()).First (t => t != null);
		frames (1);
		// After one frame the menu has laid ten cloned rows.
		Assert.Equal (10, Engine.objects.Count (o => o.name.EndsWith ("(Clone)")));
		frames (180);
		Assert.False (overlay.enabled);
		frames (150);
		// The overlay is off at frame 181 and back on, fading in with alpha above 0.1, by frame
		// 331.
		Assert.True (overlay.enabled && overlay.color.a > 0.1f);
		Assert.Equal (0, Engine.scene);
		// The menu then opens scene 1 by itself.
		until (() => Engine.scene == 1);
		Assert.NotNull (Camera.main.GetComponent<GameMaster> ());
	}

	[Fact]
	public void Game_start_reads_progress_lays_rows_and_hides_the_buttons () {
		// Stored before play, so the game master reads them as the scene starts.
		PlayerPrefs.SetFloat ("HighScore", 12);
		PlayerPrefs.SetFloat ("exp", 5);
		PlayerPrefs.SetString ("TopRank", "Hiker");
		play (Grass);
		Assert.Equal ((12f, 5f, "Hiker"), (gm.highScore, gm.experience, gm.maxRank));
		Assert.Equal (15, rows ().Count (r => r.transform.position.x > at.x));
		Assert.Empty (GameObject.FindGameObjectsWithTag ("DeathButton"));
	}

	[Fact]
	public void Keyboard_hops_turn_lay_rows_and_stop_beside_trees () {
		play (Grass);
		press ("UP");
		// One hop moves x from 0.5 to 1.5 and the farthest row from 15.5 to 16.5.
		Assert.Equal ((1.5f, 0f, 16.5f), (at.x, at.z, rows ().Max (r => r.transform.position.x)));
		press ("DOWN");
		press ("UP");
		// DOWN then UP comes back to 1.5 and lays nothing; only new ground moves the frontier.
		Assert.Equal ((1.5f, 16.5f), (at.x, rows ().Max (r => r.transform.position.x)));
		press ("UP");
		Assert.Equal ((2.5f, 17.5f), (at.x, rows ().Max (r => r.transform.position.x)));
		// The second is blocked by the edge trigger beside the tree at z = 2.
		press ("LEFT");
		press ("LEFT");
		Assert.Equal ((2.5f, 1f), (at.x, at.z));
		frames (40);
		Quaternion q = player.transform.rotation, left = Quaternion.Euler (0, 270, 0);
		// Equal rotations have a dot product of ±1 (q and -q turn alike), so this checks that the
		// player faces yaw 270.
		Assert.True (Math.Abs (q.x * left.x + q.y * left.y + q.z * left.z + q.w * left.w) > 0.999f);
	}

	[Fact]
	public void Touch_swipes_and_taps_hop () {
		play (Grass);
		// Set after play so the swipes below are read as touch input.
		Application.isMobilePlatform = true;
		swipe (0, 100, 4);
		swipe (0, 0, 4);
		// An upward swipe and a tap are two forward hops, x 0.5 to 2.5.
		Assert.Equal ((2.5f, 0f), (at.x, at.z));
		swipe (-100, 0, 4);
		swipe (0, -100, 4);
		Assert.Equal ((1.5f, 1f), (at.x, at.z));
		swipe (0, 100, 40);
		swipe (100, 100, 4);
		// A 40-frame hold and a diagonal swipe both leave the player in place.
		Assert.Equal ((1.5f, 1f), (at.x, at.z));
	}

	[Fact]
	public void Each_lane_sends_its_vehicle_to_the_barrier () {
		// Each entry is a lane kind with the speed range its vehicle must show.
		foreach (var (kind, min, max) in new[] { (Road, 3f, 6f), (Balls, 4f, 5f), (WaterLeft, 2f, 2.5f), (Rails, 30f, 30f) }) {
			play (kind);
			gui.levelcount = 100;
			SpawnCars lane = rows ().First (r => r.transform.position.x == 1.5f).GetComponent<SpawnCars> ();
			// Only rail lanes have a train light; elsewhere this is null and warned stays false.
			Light light = lane.trainLight?.GetComponent<Light> ();
			bool warned = false;
			until (() => {
				warned |= light != null && light.enabled;
				return vehiclesIn (1.5f).Any ();
			});
			GameObject v = vehiclesIn (1.5f) [0];
			// The vehicle appears at the lane's start point, the light warned only for rails, and
			// it is off again by then.
			Assert.Equal ((lane.startPoint.position.z, kind == Rails, false), (v.transform.position.z, warned, light != null && light.enabled));
			frames (1);
			// Balls move by SphereMovement, the rest by VehicleMovement.
			Assert.InRange (v.GetComponent<VehicleMovement> ()?.speed ?? v.GetComponent<SphereMovement> ().speed, min, max);
			until (() => !Engine.objects.Contains (v));
			// A product above 25 puts the vehicle far out on the end point's side, e.g. z -5.2
			// against end -5 gives 26.
			Assert.True (v.transform.position.z * lane.endPoint.position.z > 25);
		}
	}

	[Fact]
	public void A_log_carries_the_player_between_its_holders_until_he_hops_off () {
		play (Grass);
		board ();
		LogBehavior ride = player.log.GetComponent<LogBehavior> ();
		Assert.Equal ((true, 0, 1.5f), (player.onALog, ride.curLogHolder, at.x));
		Assert.Equal (ride.logPlaceHolders [0].position.z, at.z);
		float z = at.z;
		frames (10);
		// Riding the log, z grows by more than 0.3 in ten frames.
		Assert.True (at.z > z + 0.3f);
		// The log goes left: right steps toward the back (holder 2), left toward the front, and
		// neither goes past its end.
		foreach (var (button, holder) in new[] { ("RIGHT", 1), ("RIGHT", 2), ("RIGHT", 2), ("LEFT", 1), ("LEFT", 0), ("LEFT", 0), ("RIGHT", 1) }) {
			press (button, 2);
			Assert.Equal ((holder, ride.logPlaceHolders [holder].position.z), (ride.curLogHolder, at.z));
		}
		press ("UP");
		z = at.z;
		frames (30);
		// Off the log at 2.5, z stays put and the player lives.
		Assert.Equal ((2.5f, z, false, false), (at.x, at.z, player.onALog, player.isDead));
		drown ();
		// Drowning sinks the player to y -5.
		Assert.Equal (-5, at.y);
		Assert.True (gm.showRetryButton);
	}

	[Fact]
	public void A_car_or_leaving_the_lanes_kills () {
		play (Road);
		press ("UP");
		until (() => player.isDead);
		Assert.False (player.gameObject.GetComponentInChildren<MeshRenderer> ().enabled);
		Assert.True (gm.showRetryButton);
		play (Grass);
		board ();
		until (() => player.isDead);
		// The log carried him past the outer lane at z 4 before he died.
		Assert.True (at.z > 4.33f);
		Assert.False (player.GetComponent<BoxCollider> ().enabled);
	}

	[Fact]
	public void A_death_scores_the_run_once () {
		play (Grass);
		press ("UP");
		press ("UP");
		press ("UP");
		drown ();
		frames (10);
		// Only one death sound, though frames keep running after the death.
		Assert.Single (log.ToString ().Split ('\n'), l => l.Trim () == "PlayOneShot Death");
		// Three hops and the drowning hop score 4: rank Bum, 1 experience, distance 4 and best 4.
		Assert.Equal (("Bum", "Bum", 1f, 4f, 4f), (PlayerPrefs.GetString ("CurRank"), PlayerPrefs.GetString ("TopRank"), PlayerPrefs.GetFloat ("exp"), PlayerPrefs.GetFloat ("total_dist"), PlayerPrefs.GetFloat ("HighScore")));
		Assert.Equal (2, GameObject.FindGameObjectsWithTag ("DeathButton").Length);
	}

	[Fact]
	public void Rank_experience_and_best_follow_the_score () {
		// Score, stored best, expected rank and experience; experience is score/10 rounded up, so
		// 25 gives 3.
		foreach (var (score, best, rank, exp) in new[] { (9, 0, "Bum", 1), (10, 0, "Hobo", 1), (20, 25, "Hiker", 2), (25, 25, "Hiker", 3), (69, 0, "Tourist", 7), (259, 0, "Explorer", 26), (260, 0, "Space\nPioneer", 26) }) {
			PlayerPrefs.DeleteAll ();
			PlayerPrefs.SetFloat ("HighScore", best);
			PlayerPrefs.SetString ("TopRank", "Old");
			play (Grass);
			gui.levelcount = score;
			// Forcing death scores whatever gui.levelcount holds.
			player.isDead = true;
			frames (2);
			// TopRank changes only when the score beats the best, so 20 against 25 keeps "Old".
			Assert.Equal ((rank, (float)exp, (float)Math.Max (score, best), score > best ? rank : "Old"),
				(PlayerPrefs.GetString ("CurRank"), PlayerPrefs.GetFloat ("exp"), PlayerPrefs.GetFloat ("HighScore"), PlayerPrefs.GetString ("TopRank")));
		}
	}

	[Fact]
	public void The_HUD_shows_the_score_then_rank_best_and_retry () {
		play (Grass);
		press ("UP");
		Assert.Equal (new[] { "Score: 1" }, GUI.drawn);
		drown ();
		frames (1);
		Assert.Equal (new[] { "Score: 2", "Rank: Bum", "Best: 2", "[Retry]" }, GUI.drawn);
		// Retry reloads the game: score 0 and a new living player, hence the fresh lookup below.
		GUI.click = "Retry";
		frames (2);
		Assert.Equal (new[] { "Score: 0" }, GUI.drawn);
		Assert.False (GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerMovement> ().isDead);
	}

	[Fact]
	public void Rows_more_than_seven_behind_are_removed () {
		play (Grass);
		for (int i = 0; i < 8; i++) {
			press ("UP");
		}
		// After eight hops to 8.5 the oldest row left is 1.5, seven behind.
		Assert.Equal ((8.5f, 1.5f), (at.x, rows ().Min (r => r.transform.position.x)));
	}

	[Fact]
	public void The_start_row_logs_what_touches_it () {
		play (Grass);
		// The start row logs the name of each object that touches it.
		Assert.Contains ("Player", log.ToString ().Split ('\n').Select (l => l.Trim ()));
	}

	[Fact]
	public void Hops_round_to_a_lane_and_stop_at_the_outer_lanes () {
		play (Grass);
		for (int i = 0; i < 6; i++) {
			// Six left hops stop at z 4, the outer lane.
			press ("LEFT", 15);
		}
		Assert.Equal (4f, at.z);
		for (int i = 0; i < 10; i++) {
			press ("RIGHT", 15);
		}
		Assert.Equal (-4f, at.z);
		// Off-lane positions: the next hop rounds z -2.6 to -3 and -2.4 to -2.
		player.transform.position = new Vector3 (0.5f, at.y, -2.6f);
		press ("UP");
		Assert.Equal ((1.5f, -3f), (at.x, at.z));
		player.transform.position = new Vector3 (1.5f, at.y, -2.4f);
		press ("UP");
		Assert.Equal ((2.5f, -2f), (at.x, at.z));
	}
}
