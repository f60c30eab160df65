// Stand-in for the Unity engine (Unity 4 API), which can't run here: objects, components, scenes,
// the frame loop, coroutines, time, preferences, input and logging, as far as the scripts call them.
// The start (example/) registers the scenes and runs the frames; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// The host's part of the stand-in: the scene builders, the objects of the loaded scene and the
	/// frame loop (FixedUpdate, physics, Update, coroutines, LateUpdate).
	/// </summary>
	public static class Engine {

		public const float Step = 0.02f;
		public static Action<int> Builder;
		public static List<GameObject> Objects = new List<GameObject>();
		public static bool Quitting;
		internal static bool Building;
		internal static int Pending = -1;
		internal static int Frames;
		internal static List<(MonoBehaviour owner, IEnumerator routine, float until, int frame)> Routines = new List<(MonoBehaviour, IEnumerator, float, int)>();
		static Dictionary<(Type, string), MethodInfo> _Methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>
		/// Runs one frame; a level asked for by Application.LoadLevel is loaded first.
		/// </summary>
		public static void Frame() {
			if(Pending >= 0) {
				Load(Pending);
			}
			foreach(MonoBehaviour b in Behaviours()) {
				if(!b.Started && b.gameObject.activeInHierarchy) {
					b.Started = true;
					Send(b, "Start", null);
				}
			}
			if(Time.timeScale > 0) {
				Call("FixedUpdate");
				Physics.Step();
			}
			Call("Update");
			foreach(var r in Routines.ToList()) {
				// Coroutines of an inactive object stay queued here and resume once it is active
				// again; Unity stops an object's coroutines when it is deactivated.
				if(r.frame < Frames && Time.time >= r.until && r.owner.gameObject.activeInHierarchy && Routines.Remove(r)) {
					Resume(r.owner, r.routine);
				}
			}
			Call("LateUpdate");
			Input.Down.Clear();
			Time.time += Time.deltaTime;
			Frames++;
		}

		public static void Run(float seconds) {
			for(int i = 0; i < Math.Round(seconds / Step) && !Quitting; i++) {
				Frame();
			}
		}

		static void Load(int level) {
			Pending = -1;
			foreach(MonoBehaviour b in Behaviours().Where(b => b.Awoken)) {
				Send(b, "OnDestroy", null);
			}
			Objects.Clear();
			Routines.Clear();
			Physics.Touching.Clear();
			Application.loadedLevel = level;
			Building = true;
			Builder(level);
			Building = false;
			foreach(GameObject g in Objects.ToList()) {
				if(g.activeInHierarchy) {
					g.Wake();
				}
			}
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
			if(routine.MoveNext()) {
				// Any yield other than WaitForSeconds resumes on the next frame, after Update.
				// This includes WaitForEndOfFrame, which Unity resumes at the very end of the
				// frame, after rendering.
				var wait = routine.Current as WaitForSeconds;
				Routines.Add((owner, routine, wait == null ? 0 : Time.time + wait.seconds, Frames));
			}
		}

		static List<MonoBehaviour> Behaviours() => Objects.SelectMany(g => g.Components).OfType<MonoBehaviour>().ToList();

		/// <summary>
		/// Sends a message to every started behaviour of the active objects.
		/// </summary>
		static void Call(string message) {
			foreach(MonoBehaviour b in Behaviours()) {
				if(b.Started && b.gameObject.activeInHierarchy) {
					Send(b, message, null);
				}
			}
		}

		internal static bool Send(Component c, string message, object[] args) {
			var key = (c.GetType(), message);
			if(!_Methods.TryGetValue(key, out MethodInfo m)) {
				_Methods[key] = m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			if(m == null) {
				return false;
			}
			m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
			return true;
		}
	}

	public class Object {
		public string name;
	}

	public class GameObject : Object {

		public int layer;
		public Transform transform;
		internal List<Component> Components = new List<Component>();
		bool _ActiveSelf = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.Objects.Add(this);
		}

		public bool activeSelf => _ActiveSelf;
		public bool activeInHierarchy => _ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }

		/// <summary>
		/// Deactivating an object sends nothing in this stub, while Unity sends OnDisable to its
		/// behaviours.
		/// </summary>
		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			_ActiveSelf = value;
			if(!was && activeInHierarchy && !Engine.Building) {
				Wake();
			}
		}

		/// <summary>
		/// Awake (the first time) and OnEnable for this object and its active children.
		/// </summary>
		internal void Wake() {
			foreach(var b in Components.OfType<MonoBehaviour>().ToList()) {
				if(!b.Awoken) {
					b.Awoken = true;
					Engine.Send(b, "Awake", null);
				}
				Engine.Send(b, "OnEnable", null);
			}
			foreach(Transform child in transform.Children.ToList()) {
				if(child.gameObject.activeSelf) {
					child.gameObject.Wake();
				}
			}
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			Components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			return Components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// This stub also searches inactive children. Unity's GetComponentInChildren without
		/// includeInactive returns only components on active objects.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component {
			return GetComponent<T>() ?? transform.Children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach(Component c in Components.ToList()) {
				received |= Engine.Send(c, methodName, new[] { value });
			}
			if(!received && options == SendMessageOptions.RequireReceiver) {
				Debug.Log("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object {

		public GameObject gameObject;

		public Transform transform => gameObject.transform;
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public Renderer renderer => GetComponent<Renderer>();

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component {
			return gameObject.GetComponentInChildren<T>();
		}
	}

	public class MonoBehaviour : Component {

		internal bool Awoken, Started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.Resume(this, routine);
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame {
	}

	/// <summary>
	/// A position and rotation relative to a parent; world values are worked out through the parents.
	/// </summary>
	public class Transform : Component {

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		internal List<Transform> Children = new List<Transform>();
		Transform _Parent;

		public Transform parent {
			get => _Parent;
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				_Parent?.Children.Remove(this);
				_Parent = value;
				_Parent?.Children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root => _Parent == null ? this : _Parent.root;

		public Vector3 position {
			get => _Parent == null ? localPosition : _Parent.position + _Parent.rotation * localPosition;
			set => localPosition = _Parent == null ? value : Quaternion.Inverse(_Parent.rotation) * (value - _Parent.position);
		}

		public Quaternion rotation {
			get => _Parent == null ? localRotation : _Parent.rotation * localRotation;
			set => localRotation = _Parent == null ? value : Quaternion.Inverse(_Parent.rotation) * value;
		}

		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		public Vector3 right => rotation * new Vector3(1, 0, 0);

		public void Rotate(float x, float y, float z) {
			localRotation = localRotation * Quaternion.Euler(x, y, z);
		}

		public void Rotate(Vector3 eulerAngles) {
			Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z);
		}

		public void LookAt(Transform target) {
			rotation = Quaternion.LookRotation(target.position - position);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float time;
		public static float deltaTime => Engine.Step * timeScale;
	}

	public static class Application {

		public static int loadedLevel = -1;

		public static void LoadLevel(int index) {
			Engine.Pending = index;
		}

		public static void Quit() {
			Debug.Log("Application.Quit");
			PlayerPrefs.Save();
			Engine.Quitting = true;
		}

		public static void OpenURL(string url) {
			Debug.Log("OpenURL " + url);
		}
	}

	/// <summary>
	/// Whole numbers kept by key in PlayerPrefs.txt in the working directory, one "key=value" a line.
	/// </summary>
	public static class PlayerPrefs {

		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, int> _Values;

		static Dictionary<string, int> Values => _Values ??= File.Exists(FileName)
			? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;
		public static void SetInt(string key, int value) => Values[key] = value;
		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static void Save() {
			File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll() {
			Values.Clear();
			Save();
		}
	}

	public enum KeyCode { Escape }

	/// <summary>
	/// Answers what the start feeds into Down ("Escape", "Mouse0"), for one frame.
	/// </summary>
	public static class Input {
		public static HashSet<string> Down = new HashSet<string>();
		public static bool GetKeyDown(KeyCode key) => Down.Contains(key.ToString());
		public static bool GetMouseButtonDown(int button) => Down.Contains("Mouse" + button);
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	/// <summary>
	/// Draws nothing: there is no editor.
	/// </summary>
	public static class Gizmos {
		public static void DrawRay(Vector3 from, Vector3 direction) {
		}
	}

	public static class Mathf {
		/// <summary>
		/// Math.Clamp throws when min is greater than max, unlike Unity's Mathf.Clamp, which does
		/// not throw.
		/// </summary>
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static int RoundToInt(float f) => (int)Math.Round(f);
	}

	public static class Random {
		static System.Random _Random = new System.Random();
		public static int Range(int min, int max) => _Random.Next(min, max);
	}

	public class Texture2D : Object {
	}
}
