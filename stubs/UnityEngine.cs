// Stand-in for the Unity engine: only the members that the game, the player and the tests call.
// No rendering and no physics; Scene holds the objects and runs Awake, Start, FixedUpdate and Update.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Scene {
		public static List<GameObject> objects = new List<GameObject>();

		static bool live(GameObject o) => o.activeSelf && objects.Contains(o);

		internal static void send(Component target, string method, object value) {
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
		}

		internal static void wake(IEnumerable<GameObject> all) {
			foreach (GameObject o in all.ToList())
				foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList()) send(b, "Awake", null);
		}

		// As a scene load does: Awake on every behaviour.
		public static void Wake() => wake(objects);

		// One frame: Start where not yet started, then FixedUpdate, then Update.
		public static void Frame() {
			// Unlike Unity, which may run FixedUpdate several times or not at all in a frame,
			// every frame here runs it exactly once, between Start and Update.
			List<MonoBehaviour> all = objects.Where(live).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (string method in new[] { "Start", "FixedUpdate", "Update" })
				foreach (MonoBehaviour b in all)
					if (b.enabled && live(b.gameObject) && (method != "Start" || !b.started)) {
						b.started = true;
						send(b, method, null);
					}
		}
	}

	public class Object {
		public string name;

		/// <summary>
		/// Unlike Unity, only the object's own components are copied, each shallowly with
		/// MemberwiseClone, and no child objects come along.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			foreach (Component c in source.components.Skip(1)) { // the copy has its own Transform
				Component k = c.clone();
				k.gameObject = copy;
				copy.components.Add(k);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Scene.wake(new[] { copy });
			return original is GameObject ? copy : copy.components[source.components.IndexOf((Component)original)];
		}

		// Takes the object and its children out of the scene.
		public static void Destroy(Object obj) {
			// Unlike Unity, which destroys at the end of the frame and also removes a component
			// passed to it, this removes a GameObject at once and ignores anything else.
			if (obj is GameObject g)
				Scene.objects.RemoveAll(o => {
					for (Transform t = o.transform; t != null; t = t.parent)
						if (t == g.transform) return true;
					return false;
				});
		}

		public static Object FindObjectOfType(Type type) =>
			Scene.objects.Where(o => o.activeSelf).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf = true;
		public List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Scene.objects.Add(this);
		}

		/// <summary>
		/// Only sets the flag: unlike Unity, children of an inactive object stay live, and no
		/// OnEnable or OnDisable is called.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public Renderer renderer => GetComponent<Renderer>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		/// <summary>
		/// A method that no behaviour has is silently skipped, where Unity logs an error by
		/// default.
		/// </summary>
		public void SendMessage(string method, object value = null) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) Scene.send(b, method, value);
		}

		public static GameObject Find(string name) => Scene.objects.Find(o => o.activeSelf && o.name == name);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Scene.objects.Where(o => o.activeSelf && o.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		internal Component clone() => (Component)MemberwiseClone();
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Renderer renderer => GetComponent<Renderer>();
		public ConstantForce constantForce => GetComponent<ConstantForce>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public void SendMessage(string method, object value = null) => gameObject.SendMessage(method, value);
	}

	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 position {
			// Unlike Unity, parent rotation and scale are ignored; the world position is just the
			// parent's position plus the local offset.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}
	}

	public class Behaviour : Component { public bool enabled = true; }
	public class MonoBehaviour : Behaviour { internal bool started; }

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			double half = angle * Math.PI / 360;
			float s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	public static class Mathf {
		public static float Abs(float f) => Math.Abs(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		// A critically damped spring toward target over about smoothTime seconds, one Time.deltaTime step.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) {
			float omega = 2f / smoothTime, dt = Time.deltaTime, x = omega * dt;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target, temp = (currentVelocity + omega * change) * dt;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (target - current > 0 == output > target) {
				output = target;
				currentVelocity = 0;
			}
			return output;
		}
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	/// <summary>
	/// A fixed step here; Unity measures it each frame.
	/// </summary>
	public static class Time { public static float deltaTime = 0.02f; }
	public static class Screen { public static int width, height, sleepTimeout; }
	public static class SleepTimeout { public const int NeverSleep = -1; }
	public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}
	public static class Input { public static Touch[] touches = new Touch[0]; }

	// Keeps its keys in the file that PLAYERPREFS names, else playerprefs.txt.
	public static class PlayerPrefs {
		static string loaded;
		static Dictionary<string, string> keys;

		static Dictionary<string, string> prefs() {
			string path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";
			if (path != loaded) {
				loaded = path;
				keys = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			}
			return keys;
		}
		static void set(string key, string value) {
			prefs()[key] = value;
			File.WriteAllLines(loaded, keys.Select(p => p.Key + "=" + p.Value));
		}

		public static bool HasKey(string key) => prefs().ContainsKey(key);
		public static int GetInt(string key) => prefs().TryGetValue(key, out string v) ? int.Parse(v) : 0;
		public static float GetFloat(string key) => prefs().TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
		public static void SetInt(string key, int value) => set(key, value.ToString());
		public static void SetFloat(string key, float value) => set(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public static class Resources {
		public static Object Load(string path) =>
			Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").Length > 0 ? new Material { name = path } : null;
	}

	public class Material : Object { }
	public class AudioClip : Object { }
	public class Font : Object { }
	public class Renderer : Component {
		public Material material;
		public bool enabled = true;
	}
	public class AudioSource : Component {
		public float volume = 1;
		public int played;
		public AudioClip lastClip;
		public void Play() => played++;
		public void PlayOneShot(AudioClip clip) {
			played++;
			lastClip = clip;
		}
	}
	public class Animation : Behaviour {
		public string lastClip;
		public void Play(string clip) => lastClip = clip;
		public void CrossFade(string clip, float fadeLength) => lastClip = clip;
	}
	public class Rigidbody : Component {
		public bool freezeRotation;
		public void Sleep() { }
		public void WakeUp() { }
	}
	public class ConstantForce : Behaviour { public Vector3 force; }
	public class ParticleSystem : Component { }
	public class Collider : Component { }
}

namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		public string text = "";
		public Font font;
	}
	public class Toggle : MonoBehaviour { public bool isOn = true; }
	public class Slider : MonoBehaviour { public float value; }
}
