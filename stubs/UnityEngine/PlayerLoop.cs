// Stand-in only (not part of the Unity API): the player loop that the engine host runs. It loads
// a scene the game builds in code, runs frames of a fixed step and feeds the mouse, the Escape
// key, the answers to message boxes and typed text, as C# calls or as commands read from a
// TextReader:
//   wait S [STEP] | tap PATH | tap X Y | drag PATH PATH2 [...] | hold PATH S | key escape
//   scroll N | answer yes|no | type PATH TEXT | show [PATH] | quit
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace UnityStandIn
{
	public class PlayerLoop
	{
		public float step = 0.1f;
		public bool Ended { get; private set; }
		public static IReadOnlyList<string> Exceptions { get { return Engine.exceptions; } }
		public static IReadOnlyList<string> Errors { get { return Engine.errors; } }

		// Registers the code that builds the prefab template that Resources.Load(path) returns.
		public static void RegisterPrefab(string path, Func<GameObject> build) { Resources.Register(path, build); }

		// Loads a scene as a new start of the game: the previous scene and the static state of the
		// game are cleared, PlayerPrefs come from dataFolder, then build creates the objects with
		// their lifecycle held back, and Awake/OnEnable run over them in creation order.
		public static PlayerLoop Load(string dataFolder, Action build)
		{
			Engine.Reset();
			Physics.Reset();
			AVMsgBox.CloseAll();
			Input.button = Input.buttonDown = Input.buttonUp = false;
			Input.keysDown.Clear();
			Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
			Time.time = 0;
			Time.deltaTime = 0;
			Application.isQuitting = Application.levelToLoad = false;
			Application.persistentDataPath = Path.GetFullPath(dataFolder);
			Directory.CreateDirectory(Application.persistentDataPath);
			PlayerPrefs.Reload();
			StaticState.Restore(build.Method.DeclaringType.Assembly);
			scene = build;
			Build();
			return new PlayerLoop();
		}

		static Action scene;
		static void Build()
		{
			Engine.holdLifecycle = true;
			try { scene(); }
			finally { Engine.WakeCreated(); }
		}

		// Application.LoadLevel, as Unity does it: the scene's objects are destroyed and the scene
		// is built again; static state, PlayerPrefs, time and open message boxes carry over.
		static void LoadLevel()
		{
			Application.levelToLoad = false;
			foreach (GameObject root in Engine.roots.ToArray()) Engine.DestroyNow(root);
			Physics.Reset();
			Build();
		}

		public void Frame()
		{
			if (Ended) return;
			Time.deltaTime = step;
			Time.time += step;
			Physics.Step(step);
			Engine.Frame();
			if (Application.levelToLoad) LoadLevel();
			Input.buttonDown = Input.buttonUp = false;
			Input.keysDown.Clear();
			if (Application.isQuitting) Quit();
		}

		public void Wait(float seconds) { Wait(seconds, step); }
		public void Wait(float seconds, float frameStep)
		{
			float old = step;
			step = frameStep;
			for (int i = 0, n = (int)Math.Round(seconds / frameStep); i < n && !Ended; i++) Frame();
			step = old;
		}

		// The screen point of an object: the centre of its box collider, else its position.
		public static Vector3 ScreenPoint(string path)
		{
			GameObject go = GameObject.Find(path);
			if (go == null) throw new ArgumentException("no active object " + path);
			BoxCollider box = go.GetComponent<BoxCollider>();
			Vector3 world = box != null ? box.bounds.center : go.transform.position;
			Vector3 s = Camera.main.WorldToScreenPoint(world);
			return new Vector3(s.x, s.y, 0);
		}

		void Press(Vector3 at)
		{
			Input.mousePosition = at;
			Input.button = Input.buttonDown = true;
			Frame();
		}
		void Release(Vector3 at)
		{
			Input.mousePosition = at;
			Input.button = false;
			Input.buttonUp = true;
			Frame();
		}

		public void Tap(string path) { Tap(ScreenPoint(path)); }
		public void Tap(float x, float y) { Tap(new Vector3(x, y, 0)); }
		void Tap(Vector3 at)
		{
			Press(at);
			Release(at);
		}

		public void Drag(params string[] paths)
		{
			Vector3[] points = paths.Select(ScreenPoint).ToArray();
			Press(points[0]);
			for (int i = 1; i < points.Length; i++)
				for (int f = 1; f <= 5; f++)
				{
					Input.mousePosition = Vector3.Lerp(points[i - 1], points[i], f / 5f);
					Frame();
				}
			Release(points[points.Length - 1]);
		}

		public void Hold(string path, float seconds)
		{
			Vector3 at = ScreenPoint(path);
			Press(at);
			Wait(seconds);
			Release(at);
		}

		public void Key(string key)
		{
			if (key != "escape") throw new ArgumentException("unknown key " + key);
			Input.keysDown.Add(KeyCode.Escape);
			Frame();
		}

		// The mouse wheel turned by N notches (up is positive) for one frame.
		public void Scroll(float notches)
		{
			Input.scroll = notches;
			Frame();
			Input.scroll = 0;
		}

		public void Answer(bool yes)
		{
			if (!AVMsgBox.IsShowingDialog()) throw new InvalidOperationException("no message box is open");
			AVMsgBox.Answer(yes);
			Frame();
		}

		// Types text into the text input at path, as the on-screen keyboard does.
		public void Type(string path, string text)
		{
			GameObject go = GameObject.Find(path);
			if (go == null) throw new ArgumentException("no active object " + path);
			go.GetComponent<tk2dUITextInput>().Text = text;
			Frame();
		}

		public void Quit()
		{
			if (Ended) return;
			Ended = true;
			Engine.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		// The active objects under path (or the whole scene) with their texts, sprite names and
		// values, one per line, indented by depth; then the open message box.
		public string Show(string path = null)
		{
			StringBuilder sb = new StringBuilder();
			if (path == null) foreach (GameObject root in Engine.roots.ToArray()) Describe(root, 0, sb);
			else
			{
				GameObject go = GameObject.Find(path);
				if (go == null) throw new ArgumentException("no active object " + path);
				Describe(go, 0, sb);
			}
			AVMsgBox box = AVMsgBox.Current;
			if (box != null) sb.Append("[message box ").Append(box.type).Append("] ").Append(box.title).Append(": ").Append(box.text).Append('\n');
			return sb.ToString();
		}

		static void Describe(GameObject go, int depth, StringBuilder sb)
		{
			if (!go.activeSelf || go.destroyed) return;
			sb.Append(new string(' ', depth * 2)).Append(go.name);
			tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
			if (text != null) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
			tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
			if (sprite != null) sb.Append(" [").Append(sprite.CurrentSprite.name).Append(']');
			tk2dUIProgressBar bar = go.GetComponent<tk2dUIProgressBar>();
			if (bar != null) sb.Append(" value=").Append(bar.Value.ToString("0.00", CultureInfo.InvariantCulture));
			Vector3 p = go.transform.position, scale = go.transform.localScale;
			sb.Append(string.Format(CultureInfo.InvariantCulture, " at=({0:0.###},{1:0.###})", p.x, p.y));
			if (scale != Vector3.one) sb.Append(string.Format(CultureInfo.InvariantCulture, " scale={0:0.###}", scale.x));
			foreach (AudioSource audio in go.GetComponents<AudioSource>())
			{
				if (audio.isPlaying) sb.Append(" plays=").Append(audio.clip.name).Append(audio.loop ? " loop" : "");
				if (audio.lastOneShot != null) sb.Append(" oneshot=").Append(audio.lastOneShot.name);
			}
			sb.Append('\n');
			foreach (Transform child in go.transform.children.ToArray()) Describe(child.gameObject, depth + 1, sb);
		}

		// Runs one command line; errors in a command go to standard error.
		public void Execute(string line, TextWriter output)
		{
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return;
			try
			{
				switch (words[0])
				{
					case "wait":
						Wait(Float(words[1]), words.Length > 2 ? Float(words[2]) : step);
						break;
					case "tap":
						float x, y;
						if (words.Length == 3 && TryFloat(words[1], out x) && TryFloat(words[2], out y)) Tap(x, y);
						else Tap(Rest(line, 1));
						break;
					case "drag": Drag(words.Skip(1).ToArray()); break;
					case "hold": Hold(string.Join(" ", words.Skip(1).Take(words.Length - 2)), Float(words[words.Length - 1])); break;
					case "key": Key(words[1]); break;
					case "scroll": Scroll(Float(words[1])); break;
					case "answer": Answer(words[1] == "yes"); break;
					case "type": Type(words[1], Rest(line, 2)); break;
					case "show":
						output.Write(Show(words.Length > 1 ? Rest(line, 1) : null));
						output.Flush();
						break;
					case "quit": Quit(); break;
					default: Console.Error.WriteLine("unknown command: " + line); break;
				}
			}
			catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is IndexOutOfRangeException || e is FormatException)
			{
				Console.Error.WriteLine(line + ": " + e.Message);
			}
		}

		public void Run(TextReader input, TextWriter output)
		{
			string line;
			while (!Ended && (line = input.ReadLine()) != null) Execute(line, output);
			Quit();
		}

		static string Rest(string line, int skip)
		{
			return string.Join(" ", line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Skip(skip));
		}
		static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
		static bool TryFloat(string s, out float f) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f); }
	}

	// The static fields of the game's classes as they were before the first load, so that each
	// load starts from them, as a new start of the program does.
	static class StaticState
	{
		static readonly Dictionary<FieldInfo, object> initial = new Dictionary<FieldInfo, object>();
		static readonly HashSet<Assembly> seen = new HashSet<Assembly>();

		static IEnumerable<FieldInfo> Fields(Assembly assembly)
		{
			foreach (Type t in assembly.GetTypes())
			{
				if (t.IsGenericTypeDefinition || (t.Namespace ?? "").StartsWith("UnityEngine") || t.Namespace == "UnityStandIn") continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) yield return f;
			}
		}

		static object Copy(object v)
		{
			if (v is Array) return ((Array)v).Clone();
			if (v is IList && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), v);
			return v;
		}

		internal static void Restore(Assembly game)
		{
			foreach (Assembly a in new[] { game, typeof(PlayerLoop).Assembly })
			{
				if (seen.Add(a))
				{
					foreach (FieldInfo f in Fields(a)) initial[f] = Copy(f.GetValue(null));
					continue;
				}
				foreach (FieldInfo f in Fields(a)) if (initial.ContainsKey(f)) f.SetValue(null, Copy(initial[f]));
			}
		}
	}
}
