// Stands in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour and the script attributes), which can't be had here. The life cycle itself runs in Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		string _name;

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// True for any non-null reference here; Unity also treats a destroyed object as false.
		/// </summary>
		public static implicit operator bool(Object o) {
			return (object)o != null;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type) {
			foreach (GameObject go in Engine.objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		/// <summary>Copies an asset such as a Material.</summary>
		public static Object Instantiate(Object original) {
			// A GameObject or component comes out as a shallow memberwise copy that shares the
			// original's components and is not added to Engine.objects, unlike Unity, which builds
			// a new scene object with its own components and children.
			Object copy = original.Clone();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		internal virtual Object Clone() {
			return (Object)MemberwiseClone();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		public string tag = "Untagged";
		public readonly Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (active == value) return;
			bool wasActive = activeInHierarchy;
			active = value;
			if (!wasActive && activeInHierarchy) Engine.Activate(this);
			else if (wasActive && !activeInHierarchy) Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(required.type) == null) AddComponent(required.type);
			}
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour && activeInHierarchy) Engine.Awaken((MonoBehaviour)component);
			return component;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T) return (T)(object)c;
			}
			return default(T);
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (c is T) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		/// <summary>Calls the method on every script of an active object, as Unity's SendMessage.</summary>
		public void SendMessage(string methodName, object value = null) {
			if (!activeInHierarchy) return;
			// A method name that no script defines is passed over silently, where Unity by default
			// logs an error that the message had no receiver.
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour) Engine.Call((MonoBehaviour)c, methodName, value);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public AudioSource audio {
			get { return GetComponent<AudioSource>(); }
		}

		public ParticleSystem particleSystem {
			get { return GetComponent<ParticleSystem>(); }
		}

		public Camera camera {
			get { return GetComponent<Camera>(); }
		}

		public void SendMessage(string methodName, object value) {
			gameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component {
		bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour) Engine.EnabledChanged((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;
		internal bool onEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine);
		}

		public void Invoke(string methodName, float time) {
			Engine.Schedule(this, time, -1f, methodName, () => Engine.Call(this, methodName, null));
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.Schedule(this, time, repeatRate, methodName, () => Engine.Call(this, methodName, null));
		}

		public void CancelInvoke(string methodName) {
			Engine.CancelSchedule(this, methodName);
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type type;

		public RequireComponent(Type type) {
			this.type = type;
		}
	}
}
