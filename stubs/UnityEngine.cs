// Stand-in for the Unity engine: only the members that the game scripts call, the frame loop,
// coroutines, SendMessage and scene loads. Transforms nest by translation only; no physics,
// rendering or sound is simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object o) => o != null && !o.destroyed;

		/// <summary>
		/// Only a GameObject can be cloned in this stub, and any other Object fails the cast,
		/// whereas Unity also accepts a component and clones its object.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var clone = Clone ((GameObject)original, null);
			clone.name += "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		static GameObject Clone (GameObject original, Transform parent) {
			var clone = new GameObject (original.name) { tag = original.tag, activeSelf = original.activeSelf };
			clone.transform.parent = parent;
			clone.transform.localPosition = original.transform.localPosition;
			clone.transform.rotation = original.transform.rotation;
			foreach (var c in original.components.Where (c => !(c is Transform)))
				clone.components.Add (c.Copy (clone));
			foreach (var child in original.transform.children)
				Clone (child.gameObject, clone.transform);
			return clone;
		}

		/// <summary>
		/// Destroys at once and ignores anything but a GameObject, unlike Unity, which destroys
		/// after the current Update loop and can remove a single component.
		/// </summary>
		public static void Destroy (Object o) {
			if (!(o is GameObject g)) return;
			g.destroyed = true;
			GameObject.all.Remove (g);
			g.components.ForEach (c => c.destroyed = true);
			g.transform.children.ToList ().ForEach (t => Destroy (t.gameObject));
		}

		public static Object FindObjectOfType (Type type) =>
			GameObject.all.Where (g => g.activeInHierarchy).SelectMany (g => g.components).FirstOrDefault (type.IsInstanceOfType);
	}

	public sealed class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		public Transform transform;
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			all.Add (this);
		}

		public GameObject gameObject => this;
		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T> () where T : Component, new() {
			var c = new T { gameObject = this, name = name };
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () where T : Component => (T)GetComponent (typeof (T));
		public Component GetComponent (Type type) => components.Find (type.IsInstanceOfType);
		public Component GetComponent (string type) => components.Find (c => c.GetType ().Name == type);

		public static GameObject Find (string name) => all.Find (g => g.name == name && g.activeInHierarchy);

		/// <summary>
		/// Deactivating sends no OnDisable here, though Unity sends it to the scripts that are
		/// being deactivated.
		/// </summary>
		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) Enable (this);
		}

		static void Enable (GameObject g) {
			if (!g.activeSelf) return;
			g.SendMessage ("OnEnable");
			g.transform.children.ToList ().ForEach (t => Enable (t.gameObject));
		}

		// Calls the named method on every enabled script of this object, as the host does for contacts and buttons.
		public void SendMessage (string method, object value = null) {
			foreach (var m in components.OfType<MonoBehaviour> ().Where (m => m.enabled).ToList ())
				m.Call (method, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
		public Component GetComponent (Type type) => gameObject.GetComponent (type);

		internal virtual Component Copy (GameObject owner) {
			var c = (Component)MemberwiseClone ();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		List<(IEnumerator routine, double at)> routines = new List<(IEnumerator, double)> ();

		public void StartCoroutine (IEnumerator routine) {
			if (routine.MoveNext ())
				routines.Add ((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		internal void Tick () {
			foreach (var r in routines.Where (r => r.at <= Time.time).ToList ()) {
				routines.Remove (r);
				StartCoroutine (r.routine);
			}
		}

		internal void Call (string method, object value = null) {
			var m = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke (this, m.GetParameters ().Length == 0 ? null : new[] { value });
		}

		internal override Component Copy (GameObject owner) {
			var c = (MonoBehaviour)base.Copy (owner);
			c.routines = new List<(IEnumerator, double)> ();
			return c;
		}
	}

	// The host's part of the engine: one frame, and the scene's end.
	public static class Engine {
		public const float FrameTime = 1 / 64f;
		internal static string levelToLoad;

		public static void Frame () {
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (var m in Scripts ()) Run (m, null);
			foreach (var m in Scripts ()) Run (m, "Update");
			foreach (var m in Scripts ()) m.Tick ();
			Input.key = KeyCode.None;
			if (levelToLoad != null) {
				Clear ();
				Application.loadedLevelName = levelToLoad;
				levelToLoad = null;
				Console.WriteLine ("scene loaded: " + Application.loadedLevelName);
			}
		}

		// Start once before the first Update, for enabled scripts on active objects; all Starts come first.
		static void Run (MonoBehaviour m, string message) {
			if (m.destroyed || !m.enabled || !m.gameObject.activeInHierarchy) return;
			if (!m.started) {
				m.started = true;
				m.Call ("Start");
			}
			if (message != null) m.Call (message);
		}

		static List<MonoBehaviour> Scripts () => GameObject.all.SelectMany (g => g.components).OfType<MonoBehaviour> ().ToList ();

		public static void Clear () => GameObject.all.ToList ().ForEach (Object.Destroy);
	}

	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion rotation;

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		public Vector3 eulerAngles {
			get => rotation.eulerAngles;
			set => rotation.eulerAngles = value;
		}

		public Transform parent {
			get => parentTransform;
			set {
				var world = position;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = world;
			}
		}

		public int childCount => children.Count;
		public Transform GetChild (int index) => children[index];

		public void LookAt (Transform target) {
			var d = target.position - position;
			float yaw = (float)(Math.Atan2 (d.x, d.z) * 180 / Math.PI);
			float pitch = (float)(-Math.Atan2 (d.y, Math.Sqrt (d.x * d.x + d.z * d.z)) * 180 / Math.PI);
			eulerAngles = new Vector3 ((pitch + 360) % 360, (yaw + 360) % 360, 0);
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
	}

	// A rotation held as its Euler angles in degrees.
	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion identity => default;
	}

	public class Rigidbody : Component {
		public bool isKinematic;
		public float drag;
	}

	public class Collider : Component { }
	public class Renderer : Behaviour { }

	public class AudioSource : Behaviour {
		public float volume = 1;
	}

	public static class AudioListener {
		public static bool pause;
	}

	public class Collision {
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public struct ContactPoint {
		public Vector3 point;
	}

	public class Sprite : Object { }
	public class HideInInspector : Attribute { }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum KeyCode { None, Escape }

	public static class Time {
		public static float timeScale = 1, deltaTime;
		internal static double time;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Debug {
		public static void Log (object message) => Console.WriteLine (message);
	}

	/// <summary>
	/// Values are held in memory only, unlike Unity, which saves them on the device.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object> ();
		public static int GetInt (string key) => prefs.TryGetValue (key, out var v) && v is int i ? i : 0;
		public static float GetFloat (string key) => prefs.TryGetValue (key, out var v) && v is float f ? f : 0;
		public static void SetInt (string key, int value) => prefs[key] = value;
		public static void SetFloat (string key, float value) => prefs[key] = value;
		public static void SetString (string key, string value) => prefs[key] = value;
		public static void DeleteAll () => prefs.Clear ();
	}

	public static class Input {
		public static KeyCode key;
		public static bool GetKeyDown (KeyCode code) => key == code;
	}

	public static class Application {
		public static string loadedLevelName;
		public static void LoadLevel (string name) => Engine.levelToLoad = name;
		/// <summary>
		/// Prints the URL instead of opening it, as Unity would.
		/// </summary>
		public static void OpenURL (string url) => Console.WriteLine ("OpenURL " + url);
	}

	public static class Handheld {
		/// <summary>
		/// Prints a line instead of vibrating the device.
		/// </summary>
		public static void Vibrate () => Console.WriteLine ("Vibrate");
	}

	public static class Random {
		static System.Random random = new System.Random ();
		public static int Range (int min, int max) => random.Next (min, max);
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite, overrideSprite;
	}

	public class Text : Behaviour {
		public string text = "";
		public int resizeTextMaxSize;
		public bool resizeTextForBestFit;
		public HorizontalWrapMode horizontalOverflow;
	}
}
