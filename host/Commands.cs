/*
 * Reads one text command per line and turns it into input, engine time or printed state for the
 * running game. Execute splits a line into a verb and one argument string, then either acts
 * directly or hands off to a helper. Tap and Screen share Tappable, so both agree on what can be
 * tapped. Inspect and Set use reflection on an object's components: Members chooses what to list,
 * Value reads each member, and Format prints it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The typed commands that stand for a player's touches and keys and a developer's inspector:
/// wait, tap, hold, release, key, touch, pause, resume, ok, cancel, screen, inspect, set, quit.
/// </summary>
public static class Commands {
	public static void Execute(string line) {
		// The split makes at most two parts, so an argument that holds spaces stays whole. A blank
		// line gives no words and returns below.
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0]) {
			case "wait":
				// The invariant culture means "0.5" parses the same on every machine. float.Parse
				// throws when the argument is empty or not a number.
				Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
				break;
			case "tap":
				Tap(argument);
				break;
			case "hold":
			case "release":
				// The left mouse button and the space key are always set together. They stay down
				// until the opposite command is given.
				Input.SetMouseButton(0, words[0] == "hold");
				Input.SetKey("space", words[0] == "hold");
				break;
			case "key":
				Input.SetKey(argument, true);
				// The key is pressed for the one frame between these calls and then released.
				Engine.Frame();
				Input.SetKey(argument, false);
				break;
			case "touch":
				Input.touchCount = int.Parse(argument);
				break;
			case "pause":
			case "resume":
				// The argument is stored before the broadcast, so OnApplicationPause(false)
				// handlers can already read it. An empty argument clears it.
				if (words[0] == "resume") FB.deepLink = argument;
				// ToArray copies the list first, so handlers that add or remove objects do not
				// change the collection being looped over.
				foreach (GameObject go in Engine.objects.ToArray()) go.SendMessage("OnApplicationPause", words[0] == "pause");
				break;
			case "ok":
			case "cancel":
				if (!EtceteraAndroid.AnswerAlert(words[0] == "ok")) Console.WriteLine("no alert is open");
				break;
			case "screen":
				Screen();
				break;
			case "inspect":
				Inspect(argument);
				break;
			case "set":
				Set(argument);
				break;
			case "quit":
				// This only raises the flag. Main's read loop checks it before reading the next
				// line.
				Engine.quitRequested = true;
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	static bool Tappable(GameObject go) {
		// An object is tappable when any of its components declares an instance OnClick of any
		// visibility. A UIButton alone does not make it tappable.
		return go.GetComponents<Component>().Any(c => c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
	}

	static void Tap(string name) {
		GameObject go = Engine.Find(name);
		UIButton button = go == null ? null : go.GetComponent<UIButton>();
		// The checks go from the broadest refusal to the narrowest. OnClick is sent only when the
		// object exists, is tappable, is active in the hierarchy, and has no disabled UIButton.
		if (go == null || !Tappable(go)) Console.WriteLine("nothing to tap named " + name);
		else if (!go.activeInHierarchy) Console.WriteLine("refused: " + name + " is not shown");
		else if (button != null && !button.isEnabled) Console.WriteLine("refused: " + name + " is disabled");
		else go.SendMessage("OnClick");
	}

	/// <summary>The current view, the open alert, then every visible label, sprite and tappable object.</summary>
	static void Screen() {
		Console.WriteLine("scene: " + Engine.sceneName);
		Console.WriteLine("time: " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s, timeScale " + Time.timeScale);
		// The view is printed only when the Menus instance's object is among the loaded objects.
		if (Menus.instance != null && Engine.objects.Contains(Menus.instance.gameObject) && Menus.instance.currentView != null) Console.WriteLine("view: " + Menus.instance.currentView.name);
		if (EtceteraAndroid.openAlert != null) Console.WriteLine("alert: " + EtceteraAndroid.openAlert);
		foreach (GameObject go in Engine.objects) {
			if (!go.activeInHierarchy) continue;
			UILabel label = go.GetComponent<UILabel>();
			UISprite sprite = go.GetComponent<UISprite>();
			// A label is listed only when it is enabled, has alpha above zero and holds text.
			// Newlines are escaped so each label stays on one output line.
			if (label != null && label.enabled && label.alpha > 0 && !string.IsNullOrEmpty(label.text)) Console.WriteLine("label " + go.name + ": " + label.text.Replace("\n", "\\n"));
			if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) Console.WriteLine("sprite " + go.name + ": " + sprite.spriteName);
			if (Tappable(go)) {
				UIButton button = go.GetComponent<UIButton>();
				Console.WriteLine("tap " + go.name + (button != null && !button.isEnabled ? " (disabled)" : string.Empty));
			}
		}
	}

	static string Format(object value) {
		if (value == null) return "null";
		// The order of checks matters. Material comes before UnityEngine.Object so its main
		// texture is named. string comes before IEnumerable so a string is not printed as a list
		// of characters.
		if (value is Material && ((Material)value).GetTexture("_MainTex") != null) return ((Material)value).name + " with texture " + ((Material)value).GetTexture("_MainTex").name;
		if (value is UnityEngine.Object) return ((UnityEngine.Object)value).name;
		if (value is string) return (string)value;
		if (value is IEnumerable) return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Format)) + "]";
		// The format keeps at most three decimals and drops trailing zeros, so 0.12345 prints as
		// 0.123 and 2f prints as 2.
		if (value is float) return ((float)value).ToString("0.###", CultureInfo.InvariantCulture);
		return value.ToString();
	}

	static MemberInfo[] Members(Type type) {
		Type[] bases = { typeof(UnityEngine.Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };
		// Only public instance fields and properties without indexers are listed. Members declared
		// on the four base types are skipped, and so is any member named material.
		return type.GetMembers(BindingFlags.Instance | BindingFlags.Public)
			.Where(m => (m is FieldInfo || m is PropertyInfo && ((PropertyInfo)m).GetIndexParameters().Length == 0) && !bases.Contains(m.DeclaringType) && m.Name != "material")
			.ToArray();
	}

	static object Value(MemberInfo member, object target) {
		try {
			return member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target);
		}
		catch (Exception e) {
			// A throwing getter shows its message in parentheses instead of stopping the listing.
			// Reflection wraps getter exceptions, so the inner message is preferred.
			return "(" + (e.InnerException ?? e).Message + ")";
		}
	}

	static void Inspect(string name) {
		GameObject go = Engine.Find(name);
		if (go == null) {
			Console.WriteLine("no object named " + name);
			return;
		}
		Console.WriteLine(go.name + (go.activeInHierarchy ? string.Empty : " (inactive)") + " at " + go.transform.position + ", rotation " + go.transform.eulerAngles);
		foreach (Component c in go.GetComponents<Component>()) {
			if (c is Transform) continue;
			Console.WriteLine("  " + c.GetType().Name);
			foreach (MemberInfo member in Members(c.GetType())) Console.WriteLine("    " + member.Name + " = " + Format(Value(member, c)));
		}
	}

	/// <summary>set NAME.FIELD VALUE, as the inspector does.</summary>
	static void Set(string argument) {
		string[] parts = argument.Split(new[] { ' ' }, 2);
		// The split is at the last dot, so "A.B.speed" sets member speed on object A.B. With no
		// dot, go stays null and the loop below does nothing.
		int dot = parts[0].LastIndexOf('.');
		GameObject go = dot < 0 ? null : Engine.Find(parts[0].Substring(0, dot));
		string field = parts[0].Substring(dot + 1);
		string text = parts.Length > 1 ? parts[1] : string.Empty;
		foreach (Component c in go == null ? new Component[0] : go.GetComponents<Component>()) {
			// The first component in GetComponents order that has a public member of this name is
			// set, and the return below stops the search there.
			MemberInfo member = c.GetType().GetMember(field, BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m is FieldInfo || m is PropertyInfo);
			if (member == null) continue;
			Type type = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
			object value;
			// The literal null is accepted only for reference types. Enum names match
			// case-insensitively, and a Vector3 is written as "x,y,z", for example "1,2.5,0".
			if (text == "null" && !type.IsValueType) value = null;
			else if (type.IsEnum) value = Enum.Parse(type, text, true);
			else if (type == typeof(Vector3)) {
				float[] xyz = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				value = new Vector3(xyz[0], xyz[1], xyz[2]);
			}
			else value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			if (member is FieldInfo) ((FieldInfo)member).SetValue(c, value);
			else ((PropertyInfo)member).SetValue(c, value);
			Console.WriteLine(parts[0] + " = " + Format(value));
			return;
		}
		Console.WriteLine("nothing to set named " + parts[0]);
	}
}
