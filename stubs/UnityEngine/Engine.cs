// Stands in for the Unity player itself: scene loading, the script life cycle (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable), coroutines, Invoke and messages by name. It runs the
// game's scripts; it draws nothing. The host registers and loads the scenes and calls Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		/// <summary>The loaded scene's objects in creation order.</summary>
		public static List<GameObject> objects = new List<GameObject>();
		public static string sceneName;
		public static bool quitRequested;
		/// <summary>Real seconds per frame; game time advances by this times Time.timeScale.</summary>
		public static float frameTime = 0.02f;

		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingLevel;
		static bool loading;
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Timer> timers = new List<Timer>();
		static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		class Timer {
			public MonoBehaviour owner;
			public string name;
			public float time;
			public float repeatRate;
			public Action action;
		}

		public static void RegisterScene(string name, Action build) {
			scenes[name] = build;
		}

		/// <summary>Replaces the scene now: the old objects get OnDisable, the new ones are built, then woken in creation order.</summary>
		public static void LoadScene(string name) {
			if (!scenes.ContainsKey(name)) throw new ArgumentException("No scene registered as " + name);
			Unload();
			loading = true;
			try {
				scenes[name]();
			}
			finally {
				loading = false;
			}
			sceneName = name;
			foreach (GameObject go in objects.ToArray()) {
				if (go.activeInHierarchy) WakeComponents(go);
			}
		}

		internal static void RequestLoad(string name) {
			pendingLevel = name;
		}

		static void Unload() {
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null && go.activeInHierarchy) Deactivate(go);
			}
			objects.Clear();
			coroutines.Clear();
			timers.Clear();
			startQueue.Clear();
		}

		/// <summary>Drops the scene and every engine state, so a test starts as a fresh run does.</summary>
		public static void Reset() {
			Unload();
			scenes.Clear();
			sceneName = null;
			pendingLevel = null;
			quitRequested = false;
			Time.time = 0;
			Time.fixedTime = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Input.Clear();
		}

		/// <summary>Runs one frame: Start, FixedUpdate steps, Update, invokes, coroutines, LateUpdate.</summary>
		public static void Frame() {
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			RunStarts();
			if (Application.isPlaying) {
				while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 0.0001f) {
					Time.fixedTime += Time.fixedDeltaTime;
					// While FixedUpdate runs here, Time.deltaTime still holds the whole frame's
					// step, whereas Unity gives Time.fixedDeltaTime to any read of it inside
					// FixedUpdate.
					CallAll("FixedUpdate");
				}
			}
			CallAll("Update");
			if (Application.isPlaying) {
				RunTimers();
				RunCoroutines();
			}
			CallAll("LateUpdate");
			Input.EndFrame();
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		/// <summary>Runs frames for the given seconds of game time, or until the game quits.</summary>
		public static void Run(float seconds) {
			float end = Time.time + seconds;
			while (Time.time < end - 0.0001f && !quitRequested) Frame();
		}

		static bool Runs(MonoBehaviour mb) {
			return Application.isPlaying || mb.GetType().IsDefined(typeof(ExecuteInEditMode), true);
		}

		internal static void Activate(GameObject go) {
			if (loading) return;
			WakeComponents(go);
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) Activate(child.gameObject);
			}
		}

		static void WakeComponents(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour && go.activeInHierarchy) Awaken((MonoBehaviour)c);
			}
		}

		internal static void Awaken(MonoBehaviour mb) {
			if (loading || !Runs(mb)) return;
			if (!mb.awoken) {
				mb.awoken = true;
				Call(mb, "Awake", null);
				startQueue.Add(mb);
			}
			if (mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy) {
				mb.onEnableCalled = true;
				Call(mb, "OnEnable", null);
			}
		}

		internal static void Deactivate(GameObject go) {
			if (loading) return;
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				coroutines.RemoveAll(co => co.owner == mb);
				Disable(mb);
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
			}
		}

		static void Disable(MonoBehaviour mb) {
			if (!mb.onEnableCalled) return;
			mb.onEnableCalled = false;
			Call(mb, "OnDisable", null);
		}

		internal static void EnabledChanged(MonoBehaviour mb) {
			if (loading || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabled) Awaken(mb);
			else Disable(mb);
		}

		static void RunStarts() {
			for (int i = 0; i < startQueue.Count; i++) {
				MonoBehaviour mb = startQueue[i];
				if (!mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				startQueue.RemoveAt(i--);
				mb.started = true;
				object result = Call(mb, "Start", null);
				if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
			}
		}

		static void CallAll(string message) {
			foreach (GameObject go in objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.started && mb.enabled && go.activeInHierarchy && Runs(mb)) Call(mb, message, null);
				}
			}
		}

		static MethodInfo FindMethod(Type type, string name) {
			string key = type.FullName + ":" + name;
			MethodInfo method;
			if (methods.TryGetValue(key, out method)) return method;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length <= 1) {
						method = m;
						break;
					}
				}
				if (method != null) break;
			}
			methods[key] = method;
			return method;
		}

		/// <summary>Calls a script's method by name; an exception is logged as Unity does and the loop goes on.</summary>
		public static object Call(MonoBehaviour mb, string name, object value) {
			MethodInfo method = FindMethod(mb.GetType(), name);
			if (method == null) return null;
			try {
				return method.Invoke(mb, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine coroutine = new Coroutine(owner, routine);
			coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		static void Advance(Coroutine c) {
			while (true) {
				try {
					if (!c.routine.MoveNext()) {
						c.done = true;
						return;
					}
				}
				catch (Exception e) {
					c.done = true;
					Debug.LogException(e);
					return;
				}
				object current = c.routine.Current;
				c.frame = Time.frameCount;
				c.resumeAt = 0;
				c.waitFor = current as Coroutine;
				if (c.waitFor != null && c.waitFor.done) continue;
				if (current is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
				return;
			}
		}

		static void RunCoroutines() {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || !coroutines.Contains(c)) continue;
				bool ready = c.waitFor != null ? c.waitFor.done : Time.frameCount > c.frame && Time.time >= c.resumeAt - 0.0001f;
				if (ready) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		/// <summary>Runs an action after a delay in game time, repeating when repeatRate is positive.</summary>
		public static void Schedule(MonoBehaviour owner, float delay, float repeatRate, string name, Action action) {
			timers.Add(new Timer { owner = owner, name = name, time = Time.time + delay, repeatRate = repeatRate, action = action });
		}

		internal static void CancelSchedule(MonoBehaviour owner, string name) {
			timers.RemoveAll(t => t.owner == owner && t.name == name);
		}

		static void RunTimers() {
			foreach (Timer t in timers.ToArray()) {
				if (!timers.Contains(t) || Time.time < t.time - 0.0001f) continue;
				if (t.repeatRate > 0) t.time += t.repeatRate;
				else timers.Remove(t);
				t.action();
			}
		}

		/// <summary>The first object of that name, an active one before an inactive one.</summary>
		public static GameObject Find(string name) {
			// When no active object has the name, an inactive one is returned here, whereas
			// Unity's GameObject.Find returns only active objects and gives null otherwise.
			GameObject inactive = null;
			foreach (GameObject go in objects) {
				if (go.name != name) continue;
				if (go.activeInHierarchy) return go;
				if (inactive == null) inactive = go;
			}
			return inactive;
		}
	}

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int frame;
		internal float resumeAt;
		internal Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}
	}
}
