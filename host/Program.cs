/*
 * Reads commands line by line from standard input and plays them into the engine as pointer input,
 * UI clicks, waits or a listing of the screen, after starting the game on scene 0. The touch, move
 * and release commands share the static pointer position and pressed UI object, so each one
 * continues from wherever the previous one left the pointer.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The console host: it does the engine's part of starting the game, then passes typed commands to it.
/// </summary>
public static class Program
{
	/// <summary>
	/// These hold the last pointer position between commands, so move starts from it and release
	/// lifts the finger there.
	/// </summary>
	static float pointerX, pointerY;
	static GameObject pressedUI;

	public static void Main()
	{
		Start();
		string line;
		// ReadLine returns null at end of input, which ends the loop the same way quit does.
		while((line = Console.ReadLine()) != null && Execute(line)) { }
	}

	public static void Start()
	{
		// The invariant culture makes float.Parse read a dot as the decimal point, whatever the
		// machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Engine.SetLayerNames("Default", "Enemy", "Bullet (Player)", "Bullet (Enemy)", "Pickup", "Boss", "Engine");
		Scenes.Register();
		Engine.LoadScene(0);
		Engine.Step();
	}

	/// <summary>Runs one command; false once the game should end. A failing command prints why, as the engine logs a failing handler.</summary>
	public static bool Execute(string line)
	{
		try
		{
			return Run(line);
		}
		catch(Exception e)
		{
			Console.WriteLine("Error: " + e.GetType().Name + ": " + e.Message);
			// An error does not end the session; the loop stops only if the engine has asked to
			// quit.
			return !Engine.QuitRequested;
		}
	}

	static bool Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = string.Join(" ", words.Skip(1));
		switch(words.FirstOrDefault())
		{
		case null: break;
		case "quit": return false;
		case "click": Click(rest); break;
		case "touch":
			pointerX = float.Parse(words[1]);
			pointerY = float.Parse(words[2]);
			string uiName = string.Join(" ", words.Skip(3));
			// An empty name means the touch lands on no UI object.
			pressedUI = uiName == "" ? null : Find<Component>(uiName)?.gameObject;
			if(uiName != "" && pressedUI == null) Console.WriteLine("Nothing named " + uiName + " is on screen");
			Engine.SetPointer(pointerX, pointerY, true, pressedUI);
			Engine.Step();
			break;
		case "move":
			Drag(float.Parse(words[1]), float.Parse(words[2]));
			break;
		case "release":
			pressedUI = null;
			Engine.SetPointer(pointerX, pointerY, false);
			Engine.Step();
			break;
		case "wait": Engine.Run(float.Parse(words[1])); break;
		case "show": Show(); break;
		default: Console.WriteLine("Unknown command: " + words[0]); break;
		}
		return !Engine.QuitRequested;
	}

	/// <summary>A finger drags at most 5 pixels a frame, one frame after another.</summary>
	static void Drag(float x, float y)
	{
		float startX = pointerX, startY = pointerY;
		// For example, from (0,0) to (12,3) the larger distance is 12, and 12 / 5 = 2.4 rounds up
		// to 3 frames, at (4,1), (8,2) and (12,3). Math.Max keeps one frame when the target equals
		// the start.
		int frames = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(x - startX), Math.Abs(y - startY)) / 5));
		for(int i = 1; i <= frames; i++)
		{
			pointerX = startX + (x - startX) * i / frames;
			pointerY = startY + (y - startY) * i / frames;
			Engine.SetPointer(pointerX, pointerY, true, pressedUI);
			Engine.Step();
		}
	}

	/// <summary>
	/// FindObjectsOfTypeAll also returns inactive objects, so only those active in the hierarchy
	/// pass, and the first match by name wins.
	/// </summary>
	static T Find<T>(string name) where T : Component =>
		Resources.FindObjectsOfTypeAll(typeof(T)).Cast<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.name == name);

	static void Click(string name)
	{
		// A Selectable with the name is preferred over a TextPic with it.
		Component target = (Component)Find<Selectable>(name) ?? Find<TextPic>(name);
		if(target == null)
		{
			Console.WriteLine("No button named " + name + " is on screen");
			return;
		}
		if(target is Selectable s && !s.interactable)
		{
			Console.WriteLine(name + " is not interactable");
			return;
		}
		if(target is Button b) b.onClick.Invoke();
		if(target is Toggle t)
		{
			// After isOn is set, onValueChanged is called explicitly with the new value.
			t.isOn = !t.isOn;
			t.onValueChanged.Invoke(t.isOn);
		}
		if(target is TextPic p) p.OnPointerClick(null);
		Engine.Step();
	}

	/// <summary>What the screen shows: the active texts, and the buttons with their labels.</summary>
	static void Show()
	{
		foreach(Component c in Resources.FindObjectsOfTypeAll(typeof(Component)).Cast<Component>().Where(c => c.gameObject.activeInHierarchy))
		{
			Transform parent = c.transform.parent;
			// A Text whose parent holds a Selectable is skipped here, because it prints as that
			// control's label.
			if(c is Text text && (parent == null || parent.GetComponent<Selectable>() == null))
				Console.WriteLine(c.name + ": " + text.text);
			else if(c is Selectable s)
			{
				Text label = c.GetComponentInChildren<Text>();
				string state = c is Toggle t ? (t.isOn ? " on" : " off") : s.interactable ? "" : " (disabled)";
				// The label is left out when it just repeats the object name.
				Console.WriteLine("[" + c.name + (label == null || label.text == c.name ? "" : ": " + label.text) + "]" + state);
			}
		}
	}
}
