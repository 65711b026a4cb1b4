// Stand-in for the Unity 4 engine (namespace UnityEngine): only the members the game's scripts call,
// and what the start needs to build a scene and run frames (Engine). No rendering, physics or sound
// device: objects, components, messages, coroutines, frames, velocities and saved prefs, as Unity
// runs them for these scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static float Distance (Vector3 a, Vector3 b) {
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
	}

	public struct Quaternion {
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32 (byte r, byte g, byte b, byte a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color (Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public static class Random {
		static System.Random random = new System.Random();

		// The upper bound is left out for ints and kept for floats, as in Unity.
		public static int Range (int min, int max) { return random.Next(min, max); }
		public static float Range (float min, float max) { return min + (max - min) * random.Next(0x1000001) / 0x1000000; }
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime;
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static bool GetKeyDown (KeyCode key) { return Engine.key == key; }
	}

	/// <summary>
	/// Int and float values by key, written to the file named by PLAYERPREFS (default
	/// playerprefs.txt) at every change, a "key TAB value" line each.
	/// </summary>
	public static class PlayerPrefs {
		static string path;
		static Dictionary<string, string> values = new Dictionary<string, string>();

		static Dictionary<string, string> Values () {
			string file = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";
			if (file != path) {
				path = file;
				values.Clear();
				if (File.Exists(file)) {
					foreach (string line in File.ReadAllLines(file)) {
						string[] pair = line.Split('\t');
						values[pair[0]] = pair[1];
					}
				}
			}
			return values;
		}

		static void Set (string key, string value) {
			Values()[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in values) {
				lines.Add(pair.Key + "\t" + pair.Value);
			}
			File.WriteAllLines(path, lines);
		}

		public static bool HasKey (string key) { return Values().ContainsKey(key); }
		public static int GetInt (string key) { return HasKey(key) ? int.Parse(values[key], CultureInfo.InvariantCulture) : 0; }
		public static float GetFloat (string key) { return HasKey(key) ? float.Parse(values[key], CultureInfo.InvariantCulture) : 0; }
		public static void SetInt (string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat (string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
	}

	/// <summary>A named placeholder: no sound data.</summary>
	public class AudioClip {
		public string name;

		public AudioClip (string name) {
			this.name = name;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class Material {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Component {
		internal bool awoken;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.audio; } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }

		internal Component CopyTo (GameObject copy) {
			Component component = (Component)MemberwiseClone();
			component.gameObject = copy;
			component.awoken = false;
			return component;
		}
	}

	/// <summary>World position is the parent's plus localPosition; rotation and scale of parents aren't modelled.</summary>
	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
				position = world;
			}
		}

		public IEnumerator GetEnumerator () { return children.ToArray().GetEnumerator(); }
	}

	public class Renderer : Component {
		public Material material = new Material();
		public int sortingOrder;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
	}

	/// <summary>No device: prints "music NAME" when it starts a clip and "sound NAME" for a one-shot, unless muted.</summary>
	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
			if (!mute) {
				Console.WriteLine("music " + clip.name);
			}
		}

		public void Stop () {
			isPlaying = false;
		}

		public void PlayOneShot (AudioClip clip) {
			if (!mute) {
				Console.WriteLine("sound " + clip.name);
			}
		}
	}

	public class MonoBehaviour : Component {

		public void StartCoroutine (string methodName) {
			Engine.StartRoutine(this, (IEnumerator)Engine.Call(this, methodName));
		}

		/// <summary>Removes the object at the end of the frame, or after t seconds of scaled time.</summary>
		public static void Destroy (GameObject obj, float t = 0) {
			Engine.destroys.Add(new KeyValuePair<GameObject, double>(obj, Engine.clock + t));
		}

		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = new GameObject(original.name + "(Clone)");
			copy.active = false;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.position = position;
			foreach (Component component in original.components) {
				if (!(component is Transform)) {
					copy.components.Add(component.CopyTo(copy));
				}
			}
			copy.SetActive(true);
			return copy;
		}
	}

	public class GameObject {
		public string name;
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool inScene = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get { return active; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T> () where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent (Type type) {
			return components.Find(component => type.IsInstanceOfType(component));
		}

		public T[] GetComponents<T> () where T : Component {
			List<T> found = new List<T>();
			foreach (Component component in components) {
				if (component is T) {
					found.Add((T)component);
				}
			}
			return found.ToArray();
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>On an active object in the scene the new component's Awake and OnEnable run at once.</summary>
		public Component AddComponent (Type type) {
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (active && inScene) {
				Engine.Enable(component);
			}
			return component;
		}

		public void SetActive (bool value) {
			if (value == active) {
				return;
			}
			active = value;
			if (!inScene) {
				return;
			}
			foreach (Component component in components.ToArray()) {
				if (value) {
					Engine.Enable(component);
				} else {
					Engine.Call(component, "OnDisable");
				}
			}
			if (!value) {
				Engine.routines.RemoveAll(routine => routine.owner.gameObject == this);
			}
		}

		public void SendMessage (string methodName) {
			foreach (Component component in components.ToArray()) {
				Engine.Call(component, methodName);
			}
		}

		public static GameObject Find (string name) {
			return Engine.objects.Find(obj => obj.active && obj.name == name);
		}
	}

	/// <summary>
	/// The player loop that Unity runs, for the start to drive: a frame of 1/60 s of scaled time
	/// runs Update on the active objects in the order they joined the scene, then the coroutines
	/// whose wait is over, then moves each Rigidbody by its velocity, then the destroys that fall due.
	/// </summary>
	public static class Engine {
		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public double due;
		}

		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<KeyValuePair<GameObject, double>> destroys = new List<KeyValuePair<GameObject, double>>();
		internal static KeyCode? key;
		internal static double clock;

		/// <summary>Calls the message on the component if its type has it; what it throws is printed, as Unity logs it.</summary>
		internal static object Call (Component component, string name) {
			MethodInfo method = component.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try {
				return method == null ? null : method.Invoke(component, null);
			} catch (TargetInvocationException e) {
				Log(e.InnerException);
				return null;
			}
		}

		static void Log (Exception e) {
			Console.WriteLine(e.GetType().Name + ": " + e.Message);
		}

		internal static void Enable (Component component) {
			if (!component.awoken) {
				component.awoken = true;
				Call(component, "Awake");
			}
			Call(component, "OnEnable");
		}

		internal static void StartRoutine (MonoBehaviour owner, IEnumerator body) {
			Routine routine = new Routine();
			routine.owner = owner;
			routine.body = body;
			routines.Add(routine);
			Step(routine);
		}

		static void Step (Routine routine) {
			bool more = false;
			try {
				more = routine.body.MoveNext();
			} catch (Exception e) {
				Log(e);
			}
			WaitForSeconds wait = more ? routine.body.Current as WaitForSeconds : null;
			if (!more) {
				routines.Remove(routine);
			}
			routine.due = clock + (wait == null ? 0 : wait.seconds);
		}

		/// <summary>Takes a prefab, or a destroyed object, out of the scene: it gets no messages and Find doesn't see it.</summary>
		public static void TakeOut (GameObject obj) {
			objects.Remove(obj);
			obj.inScene = false;
		}

		/// <summary>The key reads as pressed during the next frame.</summary>
		public static void Press (KeyCode pressed) {
			key = pressed;
		}

		/// <summary>Unloads the scene: every object is disabled and removed, and time runs again.</summary>
		public static void Clear () {
			foreach (GameObject obj in objects.ToArray()) {
				obj.SetActive(false);
			}
			objects.Clear();
			routines.Clear();
			destroys.Clear();
			key = null;
			Time.timeScale = 1;
		}

		public static void Frame () {
			Time.deltaTime = Time.timeScale / 60f;
			clock += Time.deltaTime;
			foreach (GameObject obj in objects.ToArray()) {
				foreach (Component component in obj.components.ToArray()) {
					if (obj.active) {
						Call(component, "Update");
					}
				}
			}
			foreach (Routine routine in routines.ToArray()) {
				if (routines.Contains(routine) && clock >= routine.due - 1e-6) {
					Step(routine);
				}
			}
			foreach (GameObject obj in objects.ToArray()) {
				if (obj.active && obj.rigidbody != null) {
					obj.transform.position += obj.rigidbody.velocity * Time.deltaTime;
				}
			}
			foreach (KeyValuePair<GameObject, double> destroy in destroys.ToArray()) {
				if (clock >= destroy.Value - 1e-6) {
					destroys.Remove(destroy);
					if (objects.Contains(destroy.Key)) {
						destroy.Key.SetActive(false);
						destroy.Key.transform.parent = null;
						TakeOut(destroy.Key);
					}
				}
			}
			key = null;
		}
	}
}
