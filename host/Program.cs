// The host: does the Unity player's part for the game. It builds the first scene, runs the loop and reads one command a
// line from standard input: frames N, wait SECONDS, tap NAME, touch X Y, finger X Y, lift, drag NAME X Y, key KEY, hold KEY,
// release KEY, axis NAME VALUE, tilt X Y Z, text STRING, scene NAME, show, quit.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Scenes.Register();
			PlayerLoop.LoadScene(Scenes.First);
			string line;
			while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
				Run(line);
			return 0;
		}

		static float Number(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}

		static KeyCode Key(string name)
		{
			return Enum.TryParse(name, true, out KeyCode key) ? key : throw new FormatException();
		}

		// Runs one command line; unknown commands are reported and skipped.
		public static void Run(string line)
		{
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				return;
			string arg = words.Length > 1 ? words[1].Trim() : "";
			string[] args = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (words[0])
				{
					case "frames":
						PlayerLoop.Frames(int.Parse(arg));
						break;
					case "wait":
						PlayerLoop.Wait(Number(arg));
						break;
					case "tap":
						Tap(arg);
						break;
					case "touch":
						Touch(new Vector2(Number(args[0]), Number(args[1])));
						break;
					case "finger":
						Finger(new Vector2(Number(args[0]), Number(args[1])), Input.touchCount > 0 ? TouchPhase.Moved : TouchPhase.Began);
						break;
					case "lift":
						Finger(Input.mousePosition, TouchPhase.Ended);
						break;
					case "drag":
						Drag(args[0], new Vector2(Number(args[1]), Number(args[2])));
						break;
					case "key":
						Input.HostKeyDown(Key(arg));
						PlayerLoop.Frame();
						Input.HostKeyUp(Key(arg));
						PlayerLoop.Frame();
						break;
					case "hold":
						Input.HostKeyDown(Key(arg));
						break;
					case "release":
						Input.HostKeyUp(Key(arg));
						break;
					case "axis":
						Input.HostSetAxis(args[0], Number(args[1]));
						break;
					case "tilt":
						Input.HostSetAcceleration(new Vector3(Number(args[0]), Number(args[1]), Number(args[2])));
						break;
					case "text":
						TouchScreenKeyboard.HostType(arg);
						break;
					case "scene":
						PlayerLoop.LoadScene(arg);
						break;
					case "show":
						Show();
						break;
					case "quit":
						Application.Quit();
						break;
					default:
						Console.WriteLine("host: unknown command " + words[0]);
						break;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
			{
				Console.WriteLine("host: bad arguments for " + words[0]);
			}
		}

		static void Tap(string name)
		{
			GameObject go = GameObject.Find(name);
			AutoSpriteControlBase control = go == null ? null : go.GetComponent<AutoSpriteControlBase>();
			if (control == null)
				Console.WriteLine("host: no control " + name);
			else if (!control.Tap())
				Console.WriteLine("host: " + name + " did not take the tap");
		}

		static void Finger(Vector2 position, TouchPhase phase)
		{
			Touch touch = new Touch();
			touch.position = position;
			touch.phase = phase;
			touch.tapCount = 1;
			Input.HostSetTouches(new[] { touch });
			PlayerLoop.Frame();
		}

		// A finger put down on the screen at a point (in pixels, from the bottom left) and lifted, over two frames.
		static void Touch(Vector2 position)
		{
			Finger(position, TouchPhase.Began);
			Finger(position, TouchPhase.Ended);
		}

		// A finger put down on a control (where its camera shows it), moved to a point and lifted, over three frames, and a
		// frame with no finger.
		static void Drag(string name, Vector2 to)
		{
			GameObject go = GameObject.Find(name);
			AutoSpriteControlBase control = go == null ? null : go.GetComponent<AutoSpriteControlBase>();
			if (control == null)
			{
				Console.WriteLine("host: no control " + name);
				return;
			}
			Vector3 from = control.renderCamera.WorldToScreenPoint(control.GetCenterPoint());
			if (!control.Press())
			{
				Console.WriteLine("host: " + name + " did not take the touch");
				return;
			}
			Finger(new Vector2(from.x, from.y), TouchPhase.Began);
			control.Drag();
			Finger(to, TouchPhase.Moved);
			control.Release();
			Finger(to, TouchPhase.Ended);
			PlayerLoop.Frame();
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		// Prints the scene's visible texts and controls, one a line.
		public static void Show()
		{
			Console.WriteLine("scene " + Application.loadedLevelName);
			foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
			{
				string path = PathOf(c.transform);
				if (c is SpriteText text && !text.IsHidden() && text.Text != "")
					Console.WriteLine("  text " + path + ": " + text.Text.Replace("\n", "\\n"));
				else if (c is TextMesh mesh && !string.IsNullOrEmpty(mesh.text))
					Console.WriteLine("  text " + path + ": " + mesh.text);
				else if (c is UIStateToggleBtn toggle && !toggle.IsHidden())
					Console.WriteLine("  toggle " + path + " [" + toggle.CurrentState() + "]" + (toggle.controlIsEnabled ? "" : " (disabled)") + (toggle.GetCenterPoint() != Vector3.zero ? " at " + toggle.GetCenterPoint() : ""));
				else if (c is AutoSpriteControlBase control && !control.IsHidden())
					Console.WriteLine("  button " + path + (control.controlIsEnabled ? "" : " (disabled)") + (control.GetCenterPoint() != Vector3.zero ? " at " + control.GetCenterPoint() : ""));
			}
		}
	}
}
