// Stand-in for the Unity engine: the members the game's scripts call, and the frame step that the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	/// <summary>
	/// There is no == overload here, so a destroyed object still compares unequal to null, whereas
	/// in Unity a destroyed object compares equal to null.
	/// </summary>
	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// Removes a GameObject and its children at the end of the frame.
		/// </summary>
		public static void Destroy (Object obj) {
			// Only a GameObject can be destroyed here; a component fails this cast and throws,
			// whereas Unity's Destroy removes just that component.
			Engine.doomed.Add ((GameObject)obj);
		}

		/// <summary>
		/// Clones a GameObject's hierarchy; references inside it point at the clones.
		/// </summary>
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			// The original must be a GameObject here; Unity also takes a component and returns the
			// matching component on the clone.
			GameObject copy = ((GameObject)(Object)original).copy (null, map);
			foreach (Component c in map.Values.OfType<Component> ()) {
				if (!(c is Transform)) {
					relink (c, map);
				}
			}
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return (T)(Object)copy;
		}

		static void relink (Component c, Dictionary<Object, Object> map) {
			for (Type t = c.GetType (); t != null; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue (c);
					if (value is Object o && map.ContainsKey (o)) {
						f.SetValue (c, map [o]);
					} else if (value is Object[] list) {
						Object[] copy = (Object[])list.Clone ();
						for (int i = 0; i < copy.Length; i++) {
							if (copy [i] != null && map.ContainsKey (copy [i])) {
								copy [i] = map [copy [i]];
							}
						}
						f.SetValue (c, copy);
					}
				}
			}
		}

		internal Object clone () {
			return (Object)MemberwiseClone ();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal bool activeSelf = true, destroyed;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
			// scripts.
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component, new () {
			// Awake waits for the next Engine.step here, both for added scripts and for
			// Instantiate's clones, whereas Unity calls Awake on a new script of an active object
			// before AddComponent or Instantiate returns.
			T c = new T ();
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () where T : class {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T GetComponentInChildren<T> () where T : class {
			T found = GetComponent<T> ();
			// Inactive children are searched too here, while Unity's GetComponentInChildren skips
			// inactive objects unless told to include them.
			foreach (Transform child in transform.children) {
				found = found ?? child.gameObject.GetComponentInChildren<T> ();
			}
			return found;
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return FindGameObjectsWithTag (tag).FirstOrDefault ();
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			// A tag that is not defined gives an empty array in this stub, and so null from
			// FindGameObjectWithTag, unlike Unity, which throws.
			return Engine.objects.Where (o => o.tag == tag && o.activeInHierarchy).ToArray ();
		}

		internal GameObject copy (Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject (name) { tag = tag, layer = layer, activeSelf = activeSelf };
			go.transform.parent = parent;
			go.transform.local = transform.local;
			go.transform.rotation = transform.rotation;
			map [this] = go;
			map [transform] = go.transform;
			foreach (Component c in components.Skip (1)) {
				Component twin = (Component)c.clone ();
				if (twin is MonoBehaviour m) {
					m.awoken = m.started = false;
				}
				go.components.Add (twin);
				map [c] = twin;
			}
			foreach (Transform child in transform.children) {
				child.gameObject.copy (go.transform, map);
			}
			return go;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public string tag { get { return gameObject.tag; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () where T : class {
			return gameObject.GetComponent<T> ();
		}
	}

	/// <summary>
	/// Positions are kept relative to the parent, so children move with it; rotation does not turn them.
	/// </summary>
	public class Transform : Component {
		public Quaternion rotation = Quaternion.identity;
		internal Vector3 local;
		internal List<Transform> children = new List<Transform> ();
		Transform up;

		public Vector3 position {
			get { return up == null ? local : up.position + local; }
			set { local = up == null ? value : value - up.position; }
		}

		public Transform parent {
			get { return up; }
			set {
				Vector3 keep = position;
				up?.children.Remove (this);
				up = value;
				up?.children.Add (this);
				position = keep;
			}
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void StartCoroutine (IEnumerator routine) {
			Engine.resume (this, routine);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored: AddComponent adds no required component here, whereas Unity adds it
		/// to the object automatically.
		/// </summary>
		public RequireComponent (Type type) {
		}
	}

	public class Camera : Behaviour {
		public static Camera main {
			get { return GameObject.FindGameObjectsWithTag ("MainCamera").Select (o => o.GetComponent<Camera> ()).FirstOrDefault (c => c != null); }
		}
	}

	public class Light : Behaviour {
	}

	public class MeshRenderer : Behaviour {
	}

	public class GUITexture : Behaviour {
		public Rect pixelInset;
		public Color color;
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public void PlayOneShot (AudioClip clip) {
			// Only the clip's name is logged; no sound plays.
			Debug.Log ("PlayOneShot " + clip.name);
		}
	}

	public class Rigidbody : Component {
		public bool freezeRotation, isKinematic;
		public Vector3 velocity;

		public void AddForce (Vector3 force) {
			if (!isKinematic) {
				velocity += force * Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Every collider is an axis-aligned box of the given size around its object's position.
	/// </summary>
	public class Collider : Behaviour {
		public bool isTrigger;
		public Vector3 size = new Vector3 (1, 1, 1);

		internal Vector3 min { get { return transform.position - size * 0.5f; } }

		internal Vector3 max { get { return transform.position + size * 0.5f; } }

		internal bool overlaps (Collider other) {
			Vector3 a = min, b = max, c = other.min, d = other.max;
			return a.x < d.x && b.x > c.x && a.y < d.y && b.y > c.y && a.z < d.z && b.z > c.z;
		}
	}

	public class BoxCollider : Collider {
	}

	public class SphereCollider : Collider {
	}

	public class CapsuleCollider : Collider {
	}

	public class Collision {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {
		public Transform transform;
		public float distance;
	}

	public static class Physics {
		/// <summary>
		/// The nearest collider along the ray within maxDistance; layer 2 (Ignore Raycast) is skipped.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance) {
			hit = new RaycastHit { distance = maxDistance };
			foreach (Collider c in Engine.colliders ().Where (c => c.gameObject.layer != 2)) {
				// Distances are counted in lengths of ray.direction, matching Unity's only for a
				// unit vector, and near starts at 0, so a box around the origin is hit at distance
				// 0, while Unity ignores colliders that a ray starts inside.
				float near = 0, far = hit.distance;
				Vector3 min = c.min, max = c.max;
				for (int axis = 0; axis < 3 && near <= far; axis++) {
					float from = ray.origin [axis], dir = ray.direction [axis], lo = min [axis], hi = max [axis];
					if (dir == 0) {
						if (from < lo || from > hi) {
							far = -1;
						}
					} else {
						float t1 = (lo - from) / dir, t2 = (hi - from) / dir;
						near = Math.Max (near, Math.Min (t1, t2));
						far = Math.Min (far, Math.Max (t1, t2));
					}
				}
				if (near <= far && (hit.transform == null || near < hit.distance)) {
					hit = new RaycastHit { transform = c.transform, distance = near };
				}
			}
			return hit.transform != null;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 up = new Vector3 (0, 1, 0), forward = new Vector3 (0, 0, 1);

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float this [int axis] { get { return axis == 0 ? x : axis == 1 ? y : z; } }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }

		public static Vector3 operator * (Vector3 a, float f) { return new Vector3 (a.x * f, a.y * f, a.z * f); }

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / m);
		}

		public override string ToString () {
			return string.Format (CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y); } }

		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static readonly Quaternion identity = new Quaternion { w = 1 };

		/// <summary>
		/// Degrees, applied about z, then x, then y.
		/// </summary>
		public static Quaternion Euler (float x, float y, float z) {
			double r = Math.PI / 360;
			double cx = Math.Cos (x * r), sx = Math.Sin (x * r), cy = Math.Cos (y * r), sy = Math.Sin (y * r), cz = Math.Cos (z * r), sz = Math.Sin (z * r);
			return new Quaternion {
				x = (float)(cy * sx * cz + sy * cx * sz), y = (float)(sy * cx * cz - cy * sx * sz),
				z = (float)(cy * cx * sz - sy * sx * cz), w = (float)(cy * cx * cz + sy * sx * sz)
			};
		}

		public static Quaternion Lerp (Quaternion a, Quaternion b, float t) {
			t = Math.Clamp (t, 0, 1);
			float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
			Quaternion q = new Quaternion { x = a.x + (s * b.x - a.x) * t, y = a.y + (s * b.y - a.y) * t, z = a.z + (s * b.z - a.z) * t, w = a.w + (s * b.w - a.w) * t };
			float n = (float)Math.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion { x = q.x / n, y = q.y / n, z = q.z / n, w = q.w / n };
		}
	}

	public struct Color {
		public float r, g, b, a;
		public static readonly Color clear = new Color (), black = new Color (0, 0, 0, 1), red = new Color (1, 0, 0, 1);

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color Lerp (Color from, Color to, float t) {
			t = Math.Clamp (t, 0, 1);
			return new Color (from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf {
		public static float Floor (float f) { return (float)Math.Floor (f); }

		public static float Ceil (float f) { return (float)Math.Ceiling (f); }

		public static float Abs (float f) { return Math.Abs (f); }

		public static float Sign (float f) { return f >= 0 ? 1 : -1; }
	}

	public static class Random {
		static System.Random rng = new System.Random ();

		public static float Range (float min, float max) { return min + (float)rng.NextDouble () * (max - min); }

		public static int Range (int min, int max) { return rng.Next (min, max); }
	}

	public static class Time {
		public static float time, deltaTime;
	}

	public static class Screen {
		public static int width = 800, height = 600;
	}

	public static class Application {
		/// <summary>Set by the host.</summary>
		public static bool isMobilePlatform;
	}

	public enum TouchPhase { Began, Ended }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>
	/// The host sets the buttons released and the touches before a frame; they are cleared after it.
	/// </summary>
	public static class Input {
		public static HashSet<string> released = new HashSet<string> ();
		public static Touch[] touches = new Touch [0];

		public static int touchCount { get { return touches.Length; } }

		public static bool GetButtonUp (string buttonName) {
			return released.Contains (buttonName);
		}
	}

	/// <summary>
	/// Records what is drawn each frame; a Button returns true when the host clicked its text that frame.
	/// </summary>
	public static class GUI {
		public static List<string> drawn = new List<string> ();
		public static string click;

		public static void Label (Rect position, string text) {
			drawn.Add (text);
		}

		public static bool Button (Rect position, string text) {
			drawn.Add ("[" + text + "]");
			bool hit = click == text;
			click = hit ? null : click;
			return hit;
		}
	}

	public class Logger {
		public void Log (object message) {
			Debug.Log (message);
		}
	}

	public static class Debug {
		public static Logger logger = new Logger ();

		public static void Log (object message) {
			Console.Error.WriteLine (message);
		}

		/// <summary>
		/// Draws nothing; in Unity the line shows only in the editor's Scene view.
		/// </summary>
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) {
		}
	}

	/// <summary>
	/// Kept in PlayerPrefs.json in the working directory, written on every change.
	/// </summary>
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.json";
		static Dictionary<string, string> prefs = File.Exists (file) ? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (file)) : new Dictionary<string, string> ();

		public static string GetString (string key) {
			return prefs.GetValueOrDefault (key, "");
		}

		public static float GetFloat (string key) {
			return float.Parse (prefs.GetValueOrDefault (key, "0"), CultureInfo.InvariantCulture);
		}

		public static void SetString (string key, string value) {
			prefs [key] = value;
			File.WriteAllText (file, JsonSerializer.Serialize (prefs));
		}

		public static void SetFloat (string key, float value) {
			SetString (key, value.ToString (CultureInfo.InvariantCulture));
		}

		public static void DeleteAll () {
			prefs.Clear ();
			File.Delete (file);
		}
	}

	/// <summary>
	/// The host's side: the scenes it registered, loading them, and the frame step.
	/// </summary>
	public static class Engine {
		public static Action[] scenes;
		public static int scene = -1;
		public static List<GameObject> objects = new List<GameObject> ();
		internal static List<GameObject> doomed = new List<GameObject> ();
		internal static int? pending;
		static List<(MonoBehaviour owner, IEnumerator routine, float wake)> routines = new List<(MonoBehaviour, IEnumerator, float)> ();
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)> ();

		/// <summary>
		/// Replaces every object with scene index as its builder makes it.
		/// </summary>
		public static void load (int index) {
			objects.ForEach (o => o.destroyed = true);
			objects.Clear ();
			doomed.Clear ();
			routines.Clear ();
			contacts.Clear ();
			scene = index;
			scenes [index] ();
		}

		/// <summary>
		/// One frame: Awake and Start for new scripts, physics, Update, coroutines, OnGUI, then
		/// destruction, input reset and a pending scene load.
		/// </summary>
		public static void step (float dt) {
			Time.deltaTime = dt;
			Time.time += dt;
			MonoBehaviour[] scripts = objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToArray ();
			foreach (MonoBehaviour s in scripts.Where (s => !s.awoken)) {
				s.awoken = true;
				call (s, "Awake");
			}
			foreach (MonoBehaviour s in scripts.Where (s => s.enabled && !s.started)) {
				s.started = true;
				call (s, "Start");
			}
			physics (dt);
			foreach (MonoBehaviour s in scripts.Where (s => s.enabled && s.gameObject.activeInHierarchy)) {
				call (s, "Update");
			}
			foreach (var r in routines.ToArray ()) {
				if (r.owner.gameObject.destroyed) {
					routines.Remove (r);
				} else if (Time.time >= r.wake && r.owner.gameObject.activeInHierarchy) {
					routines.Remove (r);
					resume (r.owner, r.routine);
				}
			}
			GUI.drawn.Clear ();
			foreach (MonoBehaviour s in scripts.Where (s => s.enabled)) {
				call (s, "OnGUI");
			}
			doomed.ForEach (remove);
			doomed.Clear ();
			Input.released.Clear ();
			Input.touches = new Touch [0];
			GUI.click = null;
			if (pending != null) {
				int index = pending.Value;
				pending = null;
				load (index);
			}
		}

		internal static void resume (MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext ()) {
				routines.Add ((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
			}
		}

		static void remove (GameObject o) {
			o.destroyed = true;
			objects.Remove (o);
			o.transform.parent?.children.Remove (o.transform);
			foreach (Transform child in o.transform.children.ToArray ()) {
				remove (child.gameObject);
			}
		}

		internal static Collider[] colliders () {
			return objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<Collider> ()).Where (c => c.enabled).ToArray ();
		}

		/// <summary>
		/// Non-kinematic bodies fall until their box overlaps a solid collider. Pairs that overlap, one
		/// of them with a Rigidbody, get Enter when contact starts, Stay while it lasts and Exit when
		/// it ends, as OnTrigger... when either is a trigger, else as OnCollision....
		/// </summary>
		static void physics (float dt) {
			Collider[] cols = colliders ();
			foreach (Rigidbody body in objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<Rigidbody> ()).Where (b => !b.isKinematic)) {
				Collider own = body.GetComponent<Collider> ();
				if (own != null && own.enabled && cols.Any (c => c != own && !c.isTrigger && own.overlaps (c))) {
					body.velocity = new Vector3 ();
				} else {
					body.velocity.y -= 9.81f * dt;
					body.transform.position += body.velocity * dt;
				}
			}
			bool[] moving = cols.Select (c => c.GetComponent<Rigidbody> () != null).ToArray ();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < cols.Length; i++) {
				for (int j = i + 1; j < cols.Length; j++) {
					if ((moving [i] || moving [j]) && cols [i].gameObject != cols [j].gameObject && cols [i].overlaps (cols [j])) {
						now.Add ((cols [i], cols [j]));
					}
				}
			}
			foreach (var pair in now) {
				touch (pair.Item1, pair.Item2, contacts.Contains (pair) ? "Stay" : "Enter");
			}
			foreach (var pair in contacts.Where (p => !now.Contains (p))) {
				touch (pair.Item1, pair.Item2, "Exit");
			}
			contacts = now;
		}

		static void touch (Collider a, Collider b, string phase) {
			bool trigger = a.isTrigger || b.isTrigger;
			send (a.gameObject, phase, trigger, b);
			send (b.gameObject, phase, trigger, a);
		}

		static void send (GameObject to, string phase, bool trigger, Collider other) {
			foreach (MonoBehaviour s in to.components.OfType<MonoBehaviour> ()) {
				if (trigger) {
					call (s, "OnTrigger" + phase, other);
				} else {
					call (s, "OnCollision" + phase, new Collision { gameObject = other.gameObject });
				}
			}
		}

		static void call (MonoBehaviour s, string method, params object[] args) {
			MethodInfo m = s.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke (s, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>
		/// The scene is loaded at the end of the frame.
		/// </summary>
		public static void LoadScene (int sceneBuildIndex) {
			Engine.pending = sceneBuildIndex;
		}
	}
}
