// Stand-in for the Unity engine, not Unity: what the scripts and the example call, and Engine to run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static System.MathF;

namespace UnityEngine {
	public class SerializeField : Attribute {}
	public enum KeyCode { None, Escape }
	public struct Color { public float r, g, b, a; }

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public Vector2 normalized => ((Vector3)this).normalized;
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => a * d;
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => Vector3.Lerp(a, b, t);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 right => new Vector3(1, 0, 0);
		public Vector3 normalized => x == 0 && y == 0 && z == 0 ? this : this * (1 / Sqrt(x * x + y * y + z * z));
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a * Mathf.Lerp(1, 0, t) + b * Mathf.Lerp(0, 1, t);
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static Quaternion identity => new Quaternion { w = 1 };

		// (sin, cos) of half the turn, from the direction half-way between the two
		public void SetFromToRotation(Vector3 fromDirection, Vector3 toDirection) {
			// Opposite directions make h zero, so the rotation comes out all zeros, where Unity
			// gives a half turn.
			Vector3 a = fromDirection.normalized, h = (a + toDirection.normalized).normalized;
			x = a.y * h.z - a.z * h.y;
			y = a.z * h.x - a.x * h.z;
			z = a.x * h.y - a.y * h.x;
			w = a.x * h.x + a.y * h.y + a.z * h.z;
		}
	}

	public static class Mathf {
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static float value => (float)random.NextDouble();
		public static float Range(float min, float max) => Mathf.Lerp(min, max, value);
		public static int Range(int min, int max) => random.Next(min, max);
		public static Vector2 insideUnitCircle {
			get {
				float angle = 2 * PI * value;
				return Sqrt(value) * new Vector2(Cos(angle), Sin(angle));
			}
		}
	}

	public static class Time {
		public static float deltaTime, time, timeScale = 1;
	}

	public static class Input {
		internal static KeyCode key;
		internal static bool mouse;
		public static bool GetKeyDown(KeyCode k) => k == key;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouse;
	}

	public static class Application {
		public static bool quit;
		public static void Quit() { quit = true; }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame {}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> routines = new Stack<IEnumerator>();
		internal float until;

		// runs to the next yield; a yielded IEnumerator runs nested to its end first
		internal void Step() {
			while(routines.Count > 0) {
				if(!routines.Peek().MoveNext()) routines.Pop();
				else if(routines.Peek().Current is IEnumerator nested) routines.Push(nested);
				else {
					// Anything yielded other than WaitForSeconds, WaitForEndOfFrame included,
					// resumes on the next Frame, whereas Unity resumes WaitForEndOfFrame at the
					// end of the same frame.
					until = routines.Peek().Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
					return;
				}
			}
		}
	}

	public class Transform {
		public Vector3 position;
		public Quaternion rotation;
	}

	public class Component {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		internal Component Clone() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine { owner = this };
			c.routines.Push(routine);
			c.Step();
			Engine.coroutines.Add(c);
			return c;
		}

		public static void Destroy(GameObject obj) { Engine.destroyed.Add(obj); }
	}

	public class SpriteRenderer : Component {
		public Color color = new Color { r = 1, g = 1, b = 1, a = 1 };
	}

	public class AudioSource : Component {
		public float volume = 1;
		public int plays;
		/// <summary>
		/// Play only counts calls; no sound is made.
		/// </summary>
		public void Play() { plays++; }
	}

	public class GameObject {
		public string name, tag;
		public bool activeSelf = true;
		public Transform transform = new Transform();
		internal List<Component> components = new List<Component>();

		public GameObject(string name) { this.name = name; }

		public Component AddComponent(Type componentType) {
			Component c = (Component)Activator.CreateInstance(componentType);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public void SetActive(bool value) { activeSelf = value; }
		/// <summary>
		/// A tag that no active object carries gives null; no tag list exists here, so no tag makes
		/// this throw as Unity does for an undefined tag.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.live.Find(g => g.activeSelf && g.tag == tag);

		// copies the components with their fields, as Unity copies serialized ones
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject clone = new GameObject(original.name + "(Clone)") { tag = original.tag, activeSelf = original.activeSelf };
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach(Component c in original.components) {
				Component copy = c.Clone();
				copy.gameObject = clone;
				clone.components.Add(copy);
			}
			Engine.live.Add(clone);
			return clone;
		}
	}

	public static class Engine {
		public static List<GameObject> live;
		internal static List<GameObject> destroyed = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();

		public static void Load(params GameObject[] scene) {
			live = scene.ToList();
			coroutines.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			Application.quit = false;
		}

		public static void Frame(float step, KeyCode key = KeyCode.None, bool mouse = false, GameObject pressed = null) {
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.key = key;
			Input.mouse = mouse;
			// Only activeSelf is checked: a behaviour with enabled false still gets Start and
			// Update here, which Unity would skip.
			List<MonoBehaviour> behaviours = live.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			// Of Unity's messages only Start, OnMouseDown and Update are ever called; Awake and
			// OnEnable never run.
			foreach(MonoBehaviour b in behaviours.Where(b => !b.started)) {
				b.started = true;
				Call(b, "Start");
			}
			foreach(MonoBehaviour b in pressed?.components.OfType<MonoBehaviour>() ?? []) Call(b, "OnMouseDown");
			foreach(MonoBehaviour b in behaviours) Call(b, "Update");
			foreach(Coroutine c in coroutines.ToList()) if(Time.time >= c.until) c.Step();
			live.RemoveAll(destroyed.Contains);
			destroyed.Clear();
			coroutines.RemoveAll(c => c.routines.Count == 0 || !live.Contains(c.owner.gameObject));
		}

		static void Call(MonoBehaviour b, string method) {
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
		}
	}
}
