// The host's player loop: it plays the part of Unity's engine loop for the game's scripts.
// It sends the Unity messages (Awake, Start, Update, OnApplicationQuit, OnDestroy) by reflection,
// as Unity does, feeds the controllers and the mouse, and prints what is on screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using InControl;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

public class GameHost
{
	public const float FRAME_TIME = 1.0f / 60.0f;

	public GameManager game;
	public bool quit;
	public TextWriter output;

	private readonly List<InputDevice> controllers = new List<InputDevice>();
	private readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
	private static readonly Dictionary<FieldInfo, object> initialStatics = Initial_Statics();

	/// <summary>The game's static fields as its type initializer leaves them, before the first start.</summary>
	private static Dictionary<FieldInfo, object> Initial_Statics()
	{
		Dictionary<FieldInfo, object> values = new Dictionary<FieldInfo, object>();
		foreach (FieldInfo field in typeof(GameManager).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (!field.IsLiteral && !field.IsInitOnly)
				values[field] = field.GetValue(null) is Array array ? array.Clone() : field.GetValue(null);
		}
		return values;
	}

	/// <summary>Loads the scene afresh, as a new start of the game does: engine state and the game's statics are reset.</summary>
	public GameHost(TextWriter output, int seed = 0)
	{
		this.output = output;
		GameObject.ClearScene();
		InputManager.Reset();
		// .NET runs a type initializer once only, so the game's statics are put back from the
		// values it gave them (arrays as fresh copies).
		foreach (KeyValuePair<FieldInfo, object> field in initialStatics)
			field.Key.SetValue(null, field.Value is Array array ? array.Clone() : field.Value);
		UnityEngine.Random.InitState(seed);
		Time.time = 0.0f;
		Time.deltaTime = FRAME_TIME;
		for (int button = 0; button < 3; button++)
			Input.SetMouseButton(button, false);
		Input.NextFrame();
		Input.NextFrame();
		Input.SetMousePosition(0, 0);
		Application.quitRequested = false;
		AudioSource.played.Clear();
		game = Scene.Build();
		// One controller is attached at the start, as on the console.
		Attach(1);
		foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
		{
			Send(behaviour, "Awake");
		}
	}

	/// <summary>Runs one frame: input, Start for new behaviours, Update on each active one, then coroutines.</summary>
	public void Frame()
	{
		if (quit)
			return;
		Time.deltaTime = FRAME_TIME;
		Time.time += FRAME_TIME;
		Input.NextFrame();
		InputManager.Update();
		foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (started.Add(behaviour))
			{
				if (Send(behaviour, "Start") is IEnumerator routine)
					behaviour.StartCoroutine(routine);
			}
			if (behaviour.gameObject.activeInHierarchy)
				Send(behaviour, "Update");
		}
		MonoBehaviour.RunCoroutines();
		if (Application.quitRequested)
		{
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
				Send(behaviour, "OnApplicationQuit");
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
				Send(behaviour, "OnDestroy");
			output.WriteLine("quit");
			quit = true;
		}
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count && !quit; i++)
			Frame();
	}

	private static object Send(MonoBehaviour behaviour, string message)
	{
		MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		return method == null ? null : method.Invoke(behaviour, null);
	}

	public InputDevice Controller(int number)
	{
		return controllers.Find(c => c.Name == "Controller " + number);
	}

	public void Attach(int number)
	{
		if (Controller(number) != null)
			return;
		InputDevice device = new InputDevice("Controller " + number);
		controllers.Add(device);
		InputManager.AttachDevice(device);
	}

	public void Detach(int number)
	{
		InputDevice device = Controller(number);
		if (device == null)
			return;
		controllers.Remove(device);
		InputManager.DetachDevice(device);
	}

	private static InputControl Button(InputDevice device, string name)
	{
		switch (name.ToUpperInvariant())
		{
			case "A": return device.Action1;
			case "B": return device.Action2;
			case "X": return device.Action3;
			case "Y": return device.Action4;
			case "UP": return device.DPadUp;
			case "DOWN": return device.DPadDown;
			case "LEFT": return device.DPadLeft;
			case "RIGHT": return device.DPadRight;
			case "LB": return device.LeftBumper;
			case "RB": return device.RightBumper;
			case "MENU": return device.Menu;
		}
		throw new ArgumentException("unknown button " + name);
	}

	/// <summary>Runs one line of an input script; see the README for the commands.</summary>
	public void Execute(string line)
	{
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		switch (words[0].ToLowerInvariant())
		{
			case "attach":
				Attach(Int(words[1]));
				break;
			case "detach":
				Detach(Int(words[1]));
				break;
			case "press":
			case "release":
				Button(Controller(Int(words[1])), words[2]).SetPressed(words[0].ToLowerInvariant() == "press");
				break;
			case "stick":
				InputDevice device = Controller(Int(words[1]));
				bool left = words[2].ToUpperInvariant() == "L";
				(left ? device.LeftStickX : device.RightStickX).SetValue(Float(words[3]));
				(left ? device.LeftStickY : device.RightStickY).SetValue(Float(words[4]));
				break;
			case "mouse":
				Input.SetMousePosition(Float(words[1]), Float(words[2]));
				break;
			case "mousedown":
			case "mouseup":
				Input.SetMouseButton(Int(words[1]), words[0].ToLowerInvariant() == "mousedown");
				break;
			case "frames":
				Frames(Int(words[1]));
				break;
			case "screen":
				output.Write(Screen());
				break;
			default:
				throw new ArgumentException("unknown command " + words[0]);
		}
	}

	/// <summary>What is drawn now: text boxes, then sprites (with their alpha while faded), then energy bars (filled part, at their anchor), then the sounds played since the last call.</summary>
	public string Screen()
	{
		StringBuilder text = new StringBuilder();
		foreach (TextMeshPro box in Object.FindObjectsOfType<TextMeshPro>())
		{
			if (!string.IsNullOrEmpty(box.text))
				text.AppendLine("text \"" + box.text.Replace("\n", "\\n") + "\" at " + Position(box.transform.position));
		}
		foreach (SpriteRenderer sprite in Object.FindObjectsOfType<SpriteRenderer>())
		{
			if (sprite.sprite != null)
				text.AppendLine("sprite " + sprite.sprite.name + " at " + Position(sprite.transform.position) + (sprite.color.a < 1f ? string.Format(CultureInfo.InvariantCulture, " alpha {0:0.##}", sprite.color.a) : ""));
		}
		foreach (EnergyBar bar in Object.FindObjectsOfType<EnergyBar>())
		{
			text.AppendLine("bar " + bar.valueCurrent + "/" + bar.valueMax + " at " + Position(bar.anchorObject.transform.position));
		}
		foreach (string sound in AudioSource.played)
			text.AppendLine("sound " + sound);
		AudioSource.played.Clear();
		return text.ToString();
	}

	private static string Position(Vector3 position)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0:0.#},{1:0.#}", position.x, position.y);
	}

	private static int Int(string word)
	{
		return int.Parse(word, CultureInfo.InvariantCulture);
	}

	private static float Float(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}
