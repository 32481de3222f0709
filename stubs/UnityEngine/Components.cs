// Stands in for Unity's built-in components (UnityEngine): Renderer and Material, colliders, Camera,
// AudioSource, ParticleSystem, Animator and Terrain, which can't be had here. Nothing is drawn or
// heard; each keeps the state the scripts set and computes what they read.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		public Color color = Color.white;
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public void SetTexture(string propertyName, Texture texture) {
			textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName) {
			Texture texture;
			return textures.TryGetValue(propertyName, out texture) ? texture : null;
		}

		internal override Object Clone() {
			Material copy = (Material)base.Clone();
			copy.textures = new Dictionary<string, Texture>(textures);
			return copy;
		}
	}

	public class Renderer : Component {
		Material shared;
		bool instanced;

		public Material sharedMaterial {
			get { return shared; }
			set {
				shared = value;
				instanced = false;
			}
		}

		/// <summary>This renderer's own copy of its material, made on first use.</summary>
		public Material material {
			get {
				if (!instanced && shared != null) {
					shared = (Material)Instantiate(shared);
					instanced = true;
				}
				return shared;
			}
			set { sharedMaterial = value; }
		}
	}

	public class Collider : Component {
		public virtual Bounds bounds {
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5f;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main {
			get {
				foreach (GameObject go in Engine.objects) {
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled && go.tag == "MainCamera" && go.activeInHierarchy) return camera;
				}
				return null;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 local = transform.InverseTransformPoint(position);
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = Screen.width * rect.width / (Screen.height * rect.height);
			return new Vector3(0.5f + 0.5f * local.x / (local.z * tan * aspect), 0.5f + 0.5f * local.y / (local.z * tan), local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3((rect.x + viewport.x * rect.width) * Screen.width, (rect.y + viewport.y * rect.height) * Screen.height, viewport.z);
		}
	}

	public class AudioClip : Object {
		public float length;
	}

	/// <summary>Plays silently: it is playing from Play until Stop, or until a clip that does not loop ends.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		float startOffset;
		float startTime;
		bool playing;

		public float time {
			get { return playing ? startOffset + Time.time - startTime : startOffset; }
			set {
				startOffset = value;
				startTime = Time.time;
			}
		}

		public bool isPlaying {
			get { return playing && (loop || clip == null || time < clip.length); }
		}

		public void Play() {
			playing = true;
			startTime = Time.time;
		}

		public void Stop() {
			playing = false;
			startOffset = 0;
		}
	}

	public class ParticleSystem : Component {
		public float startLifetime;
		public Color startColor;
		public float emissionRate;
	}

	public struct AnimatorStateInfo {
		public int nameHash;
	}

	/// <summary>
	/// Keeps its parameters. The scene may give it events: when a bool turns true or a trigger is set,
	/// after a delay it sends a message to its object, as an animation event does.
	/// </summary>
	public class Animator : Behaviour {
		public string stateName = string.Empty;
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		List<string> triggers = new List<string>();
		List<(string parameter, float delay, string message)> events = new List<(string parameter, float delay, string message)>();

		public static int StringToHash(string name) {
			int hash = unchecked((int)2166136261);
			foreach (char c in name) hash = unchecked((hash ^ c) * 16777619);
			return hash;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo { nameHash = StringToHash(stateName) };
		}

		public void AddEvent(string parameter, float delay, string message) {
			events.Add((parameter, delay, message));
		}

		public bool GetBool(string name) {
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		public void SetBool(string name, bool value) {
			bool was = GetBool(name);
			bools[name] = value;
			if (value && !was) Fire(name);
		}

		/// <summary>The parameters as set so far, for the inspector.</summary>
		public string parameters {
			get {
				List<string> shown = new List<string>();
				foreach (KeyValuePair<string, bool> p in bools) shown.Add(p.Key + "=" + p.Value);
				foreach (KeyValuePair<string, float> p in floats) shown.Add(p.Key + "=" + p.Value.ToString("0.##"));
				foreach (string t in triggers) shown.Add(t + " (trigger)");
				return string.Join(", ", shown);
			}
		}

		public void SetFloat(string name, float value) {
			floats[name] = value;
		}

		public void SetTrigger(string name) {
			triggers.Add(name);
			Fire(name);
		}

		/// <summary>The triggers set so far, oldest first.</summary>
		public string[] GetTriggers() {
			return triggers.ToArray();
		}

		void Fire(string parameter) {
			if (!enabled) return;
			foreach ((string parameter, float delay, string message) e in events) {
				if (e.parameter == parameter) Engine.Schedule(null, e.delay, -1f, e.message, () => gameObject.SendMessage(e.message));
			}
		}
	}

	public class TerrainData : Object {
		public Vector3 size = new Vector3(1000, 600, 1000);
		float[,] heights;

		/// <summary>Heights from 0 to 1 of size.y, indexed [z, x] over the terrain.</summary>
		public void SetHeights(int xBase, int yBase, float[,] heights) {
			this.heights = heights;
		}

		float Height(int x, int z) {
			return heights[Math.Clamp(z, 0, heights.GetLength(0) - 1), Math.Clamp(x, 0, heights.GetLength(1) - 1)] * size.y;
		}

		public float GetInterpolatedHeight(float x, float y) {
			if (heights == null) return 0f;
			float fx = Mathf.Clamp01(x) * (heights.GetLength(1) - 1);
			float fz = Mathf.Clamp01(y) * (heights.GetLength(0) - 1);
			int ix = Mathf.FloorToInt(fx);
			int iz = Mathf.FloorToInt(fz);
			float tx = fx - ix;
			float tz = fz - iz;
			float near = Mathf.Lerp(Height(ix, iz), Height(ix + 1, iz), tx);
			float far = Mathf.Lerp(Height(ix, iz + 1), Height(ix + 1, iz + 1), tx);
			return Mathf.Lerp(near, far, tz);
		}

		public Vector3 GetInterpolatedNormal(float x, float y) {
			if (heights == null) return Vector3.up;
			float dx = 1f / (heights.GetLength(1) - 1);
			float dz = 1f / (heights.GetLength(0) - 1);
			float slopeX = (GetInterpolatedHeight(x + dx, y) - GetInterpolatedHeight(x - dx, y)) / (2 * dx * size.x);
			float slopeZ = (GetInterpolatedHeight(x, y + dz) - GetInterpolatedHeight(x, y - dz)) / (2 * dz * size.z);
			return new Vector3(-slopeX, 1f, -slopeZ).normalized;
		}
	}

	public class Terrain : Behaviour {
		public static Terrain activeTerrain;
		public TerrainData terrainData = new TerrainData();

		public Terrain() {
			activeTerrain = this;
		}

		/// <summary>The height at a world position, relative to the terrain's own position.</summary>
		public float SampleHeight(Vector3 worldPosition) {
			Vector3 local = worldPosition - transform.position;
			return terrainData.GetInterpolatedHeight(local.x / terrainData.size.x, local.z / terrainData.size.z);
		}
	}
}
