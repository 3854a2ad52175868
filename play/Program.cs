// The start: does the host's part of the engine. It registers the scene builders, loads the first scene,
// runs the frames and reads the player's clicks as typed commands, one a line (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		Scenes.RegisterAll();
		SceneManager.LoadScene("test_garage");
		EngineHost.Run(1f);
		Console.WriteLine("ready: type show, send, type, key, wait or quit");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Execute(line.Trim(), Console.Out))
				break;
		}
		return 0;
	}

	/// <summary>Runs one typed command; false on quit.</summary>
	public static bool Execute(string line, TextWriter output)
	{
		if (line.Length == 0 || line.StartsWith("#"))
			return true;
		string[] parts = line.Split(new[] { ' ' }, 2);
		string rest = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "quit":
				return false;
			case "wait":
				float seconds;
				if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					EngineHost.Run(seconds);
				else
					output.WriteLine("wait: not a number of seconds: " + rest);
				break;
			case "show":
				Show(output);
				break;
			case "send":
				Send(rest, output);
				break;
			case "type":
				TypeText(rest, output);
				break;
			case "key":
				Key(rest, output);
				break;
			default:
				output.WriteLine("unknown command: " + parts[0]);
				break;
		}
		return true;
	}

	static void Send(string rest, TextWriter output)
	{
		string[] p = rest.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length < 2)
		{
			output.WriteLine("send: usage send <object path> <method> [argument]");
			return;
		}
		GameObject go = Find(p[0]);
		if (go == null)
		{
			output.WriteLine("no object: " + p[0]);
			return;
		}
		// the method of the named object or of its nearest parent that has it; a built button's method
		// (ButtonClick) only through that button, which Find gives only while it is shown
		Transform t = go.transform;
		while (t.parent != null && !Has(t.gameObject, p[1]))
			t = t.parent;
		foreach (ButtonClick b in t.gameObject.GetComponentsInChildren<ButtonClick>(true))
			if (b.method == p[1] && b.gameObject != go)
			{
				output.WriteLine("send: " + p[1] + " is clicked through its button " + PathOf(b.transform));
				return;
			}
		if (p.Length > 2)
			t.gameObject.SendMessage(p[1], ParseArgument(p[2]));
		else
			t.gameObject.SendMessage(p[1]);
		EngineHost.Frame();
	}

	static bool Has(GameObject go, string method)
	{
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			if (b.GetType().GetMember(method, MemberTypes.Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Length > 0)
				return true;
		return false;
	}

	static object ParseArgument(string s)
	{
		int i;
		float f;
		bool b;
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		if (bool.TryParse(s, out b)) return b;
		return s;
	}

	static void TypeText(string rest, TextWriter output)
	{
		string[] p = rest.Split(new[] { ' ' }, 2);
		GameObject go = Find(p[0]);
		InputField field = go != null ? go.GetComponent<InputField>() : null;
		Toggle toggle = go != null ? go.GetComponent<Toggle>() : null;
		Slider slider = go != null ? go.GetComponent<Slider>() : null;
		string text = p.Length > 1 ? p[1] : "";
		bool on;
		float value;
		if (field != null)
			field.text = text;
		else if (toggle != null && bool.TryParse(text, out on))
			toggle.isOn = on;
		else if (slider != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			slider.value = value;
		else
		{
			output.WriteLine("no input field, toggle (true or false) or slider (a number): " + p[0]);
			return;
		}
		EngineHost.Frame();
	}

	static void Key(string rest, TextWriter output)
	{
		string[] p = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		float value;
		if (p.Length < 2 || !float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			output.WriteLine("key: usage key <key or axis> <value>");
			return;
		}
		KeyCode key;
		if (Enum.TryParse(p[0], true, out key))
			Input.SetKey(key, value != 0f);
		else
			Input.SetAxis(p[0], value);
		EngineHost.Frame();
	}

	static void Show(TextWriter output)
	{
		output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
		StringBuilder windows = new StringBuilder();
		foreach (UI_Vis_Window w in UnityEngine.Object.FindObjectsOfType<UI_Vis_Window>())
			if (w.gameObject.activeInHierarchy)
				windows.Append(windows.Length > 0 ? ", " : "").Append(w.gameObject.name.Replace("(Clone)", ""));
		output.WriteLine("windows: " + (windows.Length > 0 ? windows.ToString() : "-"));
		output.WriteLine("screen: " + Screen.width + "x" + Screen.height + ", quality " + QualitySettings.GetQualityLevel());
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			if (t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text))
				output.WriteLine(PathOf(t.transform) + ": " + t.text.Replace("\n", " | "));
		foreach (InputField f in UnityEngine.Object.FindObjectsOfType<InputField>())
			if (f.gameObject.activeInHierarchy)
				output.WriteLine(PathOf(f.transform) + ": [input: " + f.text + "]");
		foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>())
			if (i.gameObject.activeInHierarchy && i.sprite != null)
				output.WriteLine(PathOf(i.transform) + ": [" + i.sprite.name + "]");
		// In a battle: each car where it stands, with its health bar (the player's is the HUD's), and the damage numbers.
		if (ModeController.instance != null && ModeController.instance.isBattle)
			foreach (Car_Health h in UnityEngine.Object.FindObjectsOfType<Car_Health>())
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "car {0} {1} (team {2}{3}): at ({4:0}, {5:0}), {6:0} km/h, health {7:0}/{8:0}, kills {9}, deaths {10}",
					h.carSync.username, h.carSync.carSetup.carID, h.carSync.team, h.gameObject == ModeController.instance.myCar ? ", you" : "",
					h.transform.position.x, h.transform.position.z, h.carController.speed, h.health_curr, h.health_max, h.carSync.kills, h.carSync.deads));
		foreach (UI_DamageText d in UnityEngine.Object.FindObjectsOfType<UI_DamageText>())
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "damage {0} at ({1:0}, {2:0})", d.textMeshPro.text, d.transform.position.x, d.transform.position.z));
	}

	/// <summary>The object's path as show prints it; the n-th of siblings with the same name gets "#n" (n from 2).</summary>
	public static string PathOf(Transform t)
	{
		string name = t.name;
		if (t.parent != null)
		{
			int n = 0;
			for (int i = 0; i < t.parent.childCount && t.parent.GetChild(i) != t; i++)
				if (t.parent.GetChild(i).name == t.name)
					n++;
			if (n > 0)
				name += "#" + (n + 1);
		}
		return t.parent == null ? name : PathOf(t.parent) + "/" + name;
	}

	/// <summary>An active object by name or path, as GameObject.Find; a path with "#n" names the n-th of
	/// same-named siblings, as show prints them.</summary>
	public static GameObject Find(string path)
	{
		if (!path.Contains("#"))
			return GameObject.Find(path);
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			string full = PathOf(t);
			if (full == path || full.EndsWith("/" + path))
				return t.gameObject;
		}
		return null;
	}
}

/// <summary>A built button whose click is the only way to its handler: send refuses <see cref="method"/>
/// to the object that has it unless the path names this button.</summary>
public class ButtonClick : MonoBehaviour
{
	public string method;
}
