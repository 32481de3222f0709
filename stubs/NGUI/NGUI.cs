// Stands in for NGUI, the game's UI library, which can't be had here: widgets keep what the scripts set,
// buttons take presses, tweens run over their duration and fire onFinished, Localization holds the texts.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int width = 100;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget {
	public string text = string.Empty;
}

public class UISprite : UIWidget {
	public string spriteName;
}

public class UIButtonColor : MonoBehaviour {
	public enum State {
		Normal,
		Pressed,
		Disabled
	}

	public State state;
}

public class UIButton : UIButtonColor {
	bool interactive = true;

	/// <summary>A disabled button takes no clicks or presses.</summary>
	public bool isEnabled {
		get { return enabled && interactive; }
		set {
			interactive = value;
			state = value ? State.Normal : State.Disabled;
		}
	}

	void OnPress(bool isPressed) {
		if (isEnabled) state = isPressed ? State.Pressed : State.Normal;
	}
}

/// <summary>Lays out its active children in one column, in the order of their names.</summary>
public class UITable : MonoBehaviour {
	public float rowHeight = 100f;

	public void Reposition() {
		List<Transform> rows = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) {
			if (transform.GetChild(i).gameObject.activeSelf) rows.Add(transform.GetChild(i));
		}
		rows.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < rows.Count; i++) rows[i].localPosition = new Vector3(0, -i * rowHeight, 0);
	}
}

public class UIRoot : MonoBehaviour {
	public static List<UIRoot> list = new List<UIRoot>();
	public int manualWidth = 1920;
	public int manualHeight = 1080;

	void OnEnable() {
		list.Add(this);
	}

	void OnDisable() {
		list.Remove(this);
	}
}

public class EventDelegate {
	public delegate void Callback();

	public Callback callback;
	public bool oneShot;

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot) {
		foreach (EventDelegate existing in list) {
			if (existing.callback == callback) return existing;
		}
		EventDelegate eventDelegate = new EventDelegate { callback = callback, oneShot = oneShot };
		list.Add(eventDelegate);
		return eventDelegate;
	}

	public static void Execute(List<EventDelegate> list) {
		foreach (EventDelegate eventDelegate in list.ToArray()) {
			if (eventDelegate.oneShot) list.Remove(eventDelegate);
			eventDelegate.callback();
		}
	}
}

/// <summary>Runs from 0 to 1 over its duration, shaped by its curve, then disables itself and fires onFinished.</summary>
public abstract class UITweener : MonoBehaviour {
	public AnimationCurve animationCurve;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float factor;

	public void ResetToBeginning() {
		factor = 0;
		Sample(0);
	}

	public void PlayForward() {
		Play();
	}

	public void Play() {
		enabled = true;
	}

	void Update() {
		factor = duration > 0 ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1f;
		Sample(animationCurve != null ? animationCurve.Evaluate(factor) : factor);
		if (factor >= 1f) {
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	protected abstract void Sample(float value);
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float value) {
		transform.localPosition = from + (to - from) * value;
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float value) {
		transform.localScale = from + (to - from) * value;
	}
}

public static class NGUITools {
	public static T AddMissingComponent<T>(GameObject go) where T : Component {
		T component = go.GetComponent<T>();
		return component != null ? component : go.AddComponent<T>();
	}
}

/// <summary>Each language's dictionary; Get answers from the language set last, or the key itself.</summary>
public static class Localization {
	static Dictionary<string, Dictionary<string, string>> dictionaries = new Dictionary<string, Dictionary<string, string>>();
	public static string language;

	public static void Set(string languageName, Dictionary<string, string> dictionary) {
		dictionaries[languageName] = dictionary;
		language = languageName;
	}

	public static string Get(string key) {
		Dictionary<string, string> dictionary;
		string value;
		if (language != null && dictionaries.TryGetValue(language, out dictionary) && dictionary.TryGetValue(key, out value)) return value;
		return key;
	}
}
