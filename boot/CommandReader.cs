// The start's command reader (the player's input comes from here). One command a line:
// wait SECONDS | tap PATH | hold PATH SECONDS | swipe PATH DX DY | type PATH TEXT|VALUE | key escape |
// call CLASS.METHOD [ARGS] | show [PATH] | quit. Frames run between commands; each line is echoed.
// A call argument is converted to the parameter's type; for a GameObject/Object/Component it is an object path.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Boot
{
	/// <summary>
	/// Runs a text script against the live game, one command at a time. Pointer commands feed
	/// InputFeed and also call the UI handler interfaces directly, without an EventSystem. Most
	/// commands then advance Engine by one or more frames, so their effects show up before the next
	/// line is read.
	/// </summary>
	public class CommandReader
	{
		public TextWriter Output { get; }
		public bool Finished { get; private set; }

		public CommandReader(TextWriter output)
		{
			Output = output;
			// Engine gets the same writer, so anything it prints lands in one stream with the
			// echoed commands.
			Engine.Out = output;
		}

		public void Run(TextReader input)
		{
			string line;
			while (!Finished && (line = input.ReadLine()) != null) Execute(line);
			// When input runs out without a quit, an implicit one still saves PlayerPrefs and
			// prints the end marker.
			if (!Finished) Execute("quit");
		}

		public void Execute(string line)
		{
			line = line.Trim();
			// Blank lines and '#' lines are skipped without an echo, and after Finished every line
			// is ignored.
			if (line == "" || line.StartsWith("#") || Finished) return;
			Output.WriteLine("> " + line);
			// Only the first space splits, so paths and typed text keep their spaces. For example,
			// "type Form/Name Ann Lee" gives cmd "type" and rest "Form/Name Ann Lee".
			var parts = line.Split(' ', 2);
			string cmd = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1].Trim() : "";
			try
			{
				switch (cmd)
				{
					case "wait": Engine.RunSeconds(Num(rest)); break;
					case "tap": Tap(rest); break;
					// hold and swipe take their numbers from the end of the line, so the path
					// before them may contain spaces.
					case "hold": { var (p, a) = SplitLast(rest, 1); Hold(p, Num(a[0])); break; }
					case "swipe": { var (p, a) = SplitLast(rest, 2); Swipe(p, Num(a[0]), Num(a[1])); break; }
					case "type": Type(rest); break;
					case "key": Key(rest); break;
					case "call": Call(rest); break;
					case "show": Show(rest); break;
					// quit and unknown commands return here, before the QuitRequested check below.
					case "quit": Quit(); return;
					default: Output.WriteLine($"! unknown command '{cmd}'"); return;
				}
			}
			catch (CommandException e) { Output.WriteLine("! " + e.Message); }
			// If game code asked to quit during this command, the reader ends with "(the game
			// quit)".
			if (Engine.QuitRequested) Quit();
		}

		sealed class CommandException : Exception { public CommandException(string m) : base(m) { } }

		static float Num(string s) =>
			float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : throw new CommandException($"not a number: '{s}'");

		// "a/b c/d 1 2" -> path "a/b c/d", args ["1","2"] (paths may hold spaces).
		static (string, string[]) SplitLast(string s, int n)
		{
			var w = s.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// At least one word must remain for the path besides the n trailing arguments.
			if (w.Length <= n) throw new CommandException("missing arguments");
			return (string.Join(" ", w.Take(w.Length - n)), w.Skip(w.Length - n).ToArray());
		}

		void Quit()
		{
			// A second Quit does nothing, so the implicit quit at end of input cannot save or
			// print twice.
			if (Finished) return;
			Finished = true;
			PlayerPrefs.Save();
			Output.WriteLine(Engine.QuitRequested ? "(the game quit)" : "(end)");
		}

		// "PARENT/NAME#n" is the n-th active child named NAME (clones in a list share one name).
		static GameObject Target(string path)
		{
			int hash = path.LastIndexOf('#'), slash = path.LastIndexOf('/');
			GameObject go = null;
			// The "#n" form applies only when '#' comes after the last '/', the parent part is
			// non-empty and the suffix parses as an int. Otherwise the whole string, '#' included,
			// is looked up as a plain path. For example, "List/Item#2" picks the second active
			// child named Item under List; an n of 0 or past the count finds nothing.
			if (hash > slash && slash > 0 && int.TryParse(path.Substring(hash + 1), out int n))
			{
				string name = path.Substring(slash + 1, hash - slash - 1);
				go = (Engine.Lookup(path.Substring(0, slash))?.transform.Cast<Transform>() ?? Enumerable.Empty<Transform>())
					.Where(c => c.name == name && c.gameObject.activeSelf).ElementAtOrDefault(n - 1)?.gameObject;
			}
			else if (path != "") go = Engine.Lookup(path);
			// An empty path or a failed lookup throws, and Execute prints that as an error line.
			return go != null ? go : throw new CommandException($"no active object at '{path}'");
		}

		static Vector2 ScreenPos(GameObject go)
		{
			var p = go.transform.position;
			// The object's world x and y are taken as pixel offsets from the screen centre. For
			// example, on an 800x600 screen an object at (10, -20) is pressed at (410, 280).
			return new Vector2(Screen.width / 2f + p.x, Screen.height / 2f + p.y);
		}

		// The nearest object from go up to its root that has a component of type T (as the EventSystem bubbles).
		static T[] Handlers<T>(GameObject go) where T : class
		{
			// Climbs from go towards the root and stops at the first level with at least one
			// matching handler. All handlers at that level are returned; a Behaviour must be
			// active and enabled, while other components always count.
			for (var t = go.transform; t != null; t = t.parent)
			{
				var hs = t.GetComponents<Component>().OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
				if (hs.Length > 0) return hs;
			}
			return new T[0];
		}
		static bool Interactable(Selectable s)
		{
			if (!s.interactable) return false;
			// Any CanvasGroup with interactable off on this object or an ancestor blocks the
			// Selectable.
			for (var t = s.transform; t != null; t = t.parent)
				if (t.GetComponents<CanvasGroup>().Any(g => !g.interactable)) return false;
			return true;
		}

		/// <summary>
		/// A fresh event with no EventSystem is built for each handler call.
		/// </summary>
		static PointerEventData Pointer(Vector2 pos) => new PointerEventData(null) { position = pos };
		// A handler's exception is printed and the game goes on, as in Unity.
		static void Safe(Action a) { try { a(); } catch (Exception e) { UnityEngine.Debug.LogException(e); } }

		void Down(GameObject go, Vector2 pos)
		{
			// The feed is updated before the handlers run; enter handlers are called before down
			// handlers.
			InputFeed.MoveTo(pos);
			InputFeed.Press(KeyCode.Mouse0);
			foreach (var h in Handlers<IPointerEnterHandler>(go)) Safe(() => h.OnPointerEnter(Pointer(pos)));
			foreach (var h in Handlers<IPointerDownHandler>(go)) Safe(() => h.OnPointerDown(Pointer(pos)));
		}
		void Up(GameObject go, Vector2 pos, bool click)
		{
			InputFeed.MoveTo(pos);
			InputFeed.Release(KeyCode.Mouse0);
			foreach (var h in Handlers<IPointerUpHandler>(go)) Safe(() => h.OnPointerUp(Pointer(pos)));
			// Release order is up, then click (only if asked), then exit.
			if (click) Click(go, pos);
			foreach (var h in Handlers<IPointerExitHandler>(go)) Safe(() => h.OnPointerExit(Pointer(pos)));
		}
		void Click(GameObject go, Vector2 pos)
		{
			// Finds the nearest level that has a click handler or a Button/Toggle, runs every
			// click handler there, then fires the Button's onClick or flips the Toggle if it is
			// active, enabled and interactable. Higher levels are never visited after that, even
			// if nothing fired.
			for (var t = go.transform; t != null; t = t.parent)
			{
				var comps = t.GetComponents<Component>();
				var clicks = comps.OfType<IPointerClickHandler>().ToArray();
				var sel = comps.OfType<Selectable>().FirstOrDefault(s => s is Button || s is Toggle);
				if (clicks.Length == 0 && sel == null) continue;
				foreach (var h in clicks) Safe(() => h.OnPointerClick(Pointer(pos)));
				if (sel != null && sel.isActiveAndEnabled && Interactable(sel))
				{
					if (sel is Button b) b.onClick.Invoke();
					else if (sel is Toggle g) g.isOn = !g.isOn;
				}
				return;
			}
		}

		void Tap(string path)
		{
			var go = Target(path);
			var pos = ScreenPos(go);
			Down(go, pos);
			// A frame runs between press and release, so the game sees the button held for one
			// frame.
			Engine.RunFrame();
			Up(go, pos, true);
			Engine.RunFrame();
		}

		void Hold(string path, float seconds)
		{
			var go = Target(path);
			var pos = ScreenPos(go);
			Down(go, pos);
			Engine.RunSeconds(seconds);
			Up(go, pos, true);
			Engine.RunFrame();
		}

		void Swipe(string path, float dx, float dy)
		{
			var go = Target(path);
			var from = ScreenPos(go);
			Down(go, from);
			Engine.RunFrame();
			// The pointer moves in five equal steps, one frame each; dx 100 gives offsets 20, 40,
			// 60, 80, 100. The release sends no click, and the up and exit handlers are those of
			// the starting object.
			const int steps = 5;
			for (int i = 1; i <= steps; i++)
			{
				InputFeed.MoveTo(from + new Vector2(dx, dy) * (i / (float)steps));
				Engine.RunFrame();
			}
			Up(go, from + new Vector2(dx, dy), false);
			Engine.RunFrame();
		}

		void Type(string rest)
		{
			// The path is the longest prefix that names an active object with an InputField, or a
			// Slider, which the value moves to (standing in for a drag of its handle).
			var w = rest.Split(' ');
			// The longest prefix is tried first. "Form/Name Ann Lee" tries the whole string, then
			// "Form/Name Ann", then "Form/Name". A Slider is set only when exactly one word
			// follows its path; otherwise an InputField gets all the remaining words.
			for (int n = w.Length; n >= 1; n--)
			{
				var go = Engine.Lookup(string.Join(" ", w.Take(n)));
				if (go != null && go.GetComponents<Slider>().Length > 0 && n == w.Length - 1) go.GetComponents<Slider>()[0].value = Num(w[n]);
				else if (go == null || go.GetComponents<InputField>().Length == 0) continue;
				else go.GetComponents<InputField>()[0].text = string.Join(" ", w.Skip(n));
				// One frame runs after the value or text is set.
				Engine.RunFrame();
				return;
			}
			throw new CommandException($"no active InputField or Slider in '{rest}'");
		}

		void Key(string name)
		{
			if (!name.Equals("escape", StringComparison.OrdinalIgnoreCase)) throw new CommandException($"unknown key '{name}'");
			// Press and release fall on separate frames, so the key reads as down for one frame.
			InputFeed.Press(KeyCode.Escape);
			Engine.RunFrame();
			InputFeed.Release(KeyCode.Escape);
			Engine.RunFrame();
		}

		void Call(string rest)
		{
			var w = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// The class is everything before the last dot, so "Ns.Shop.Open" means class "Ns.Shop"
			// and method "Open".
			int dot = w.Length > 0 ? w[0].LastIndexOf('.') : -1;
			if (dot <= 0) throw new CommandException("use call CLASS.METHOD [ARGS]");
			string cls = w[0].Substring(0, dot), name = w[0].Substring(dot + 1);
			var args = w.Skip(1).ToArray();
			// Main's assembly is searched first, then every assembly in its load context.
			var type = typeof(Main).Assembly.GetType(cls) ?? System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Main).Assembly).Assemblies.Select(a => a.GetType(cls)).FirstOrDefault(t => t != null)
				?? throw new CommandException($"no class '{cls}'");
			// The instance comes from FindObjectOfType, and it must be a MonoBehaviour.
			var target = UnityEngine.Object.FindObjectOfType(type) as MonoBehaviour ?? throw new CommandException($"no live {cls}");
			// Only the parameter count is matched, so among overloads with the same count the
			// first one found is used.
			var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length)
				?? throw new CommandException($"no public {cls}.{name} taking {args.Length} argument(s)");
			var ps = method.GetParameters();
			var values = new object[args.Length];
			for (int i = 0; i < args.Length; i++) values[i] = Convert(args[i], ps[i].ParameterType);
			object r;
			// With DoNotWrapExceptions the method's own exception is logged as it is, and the
			// script continues.
			try { r = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null); }
			catch (Exception e) { UnityEngine.Debug.LogException(e); r = null; }
			// An IEnumerator result is started as a coroutine on the target before the frame runs.
			if (r is IEnumerator e2) target.StartCoroutine(e2);
			Engine.RunFrame();
		}

		static object Convert(string s, System.Type t)
		{
			try
			{
				// The checks run in order: string; enum, case-insensitive; GameObject or its base
				// types except object, as a path; Component types, via GetComponent on that path's
				// object. Anything else goes through ChangeType with the invariant culture, so
				// "1.5" reads as a float. Errors from Target pass through unchanged.
				if (t == typeof(string)) return s;
				if (t.IsEnum) return Enum.Parse(t, s, true);
				if (t != typeof(object) && t.IsAssignableFrom(typeof(GameObject))) return Target(s);
				if (typeof(Component).IsAssignableFrom(t)) return Target(s).GetComponent(t);
				return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
			}
			catch (Exception e) when (!(e is CommandException)) { throw new CommandException($"cannot read '{s}' as {t.Name}"); }
		}

		void Show(string path)
		{
			var sb = new StringBuilder();
			// With no path, each active root is printed in turn.
			if (path != "") Tree(Target(path), 0, sb);
			else foreach (var r in Engine.Roots.ToArray()) if (r.gameObject.activeSelf) Tree(r.gameObject, 0, sb);
			Output.Write(sb.ToString());
		}

		static void Tree(GameObject go, int depth, StringBuilder sb)
		{
			// Each level indents two spaces. Each component adds the tag of the first case it
			// matches.
			sb.Append(' ', depth * 2).Append(go.name);
			foreach (var c in go.GetComponents<Component>())
				switch (c)
				{
					case Text t: sb.Append(" \"").Append((t.text ?? "").Replace("\n", "\\n")).Append('"'); break;
					case Image i: sb.Append(" [").Append(i.sprite ? i.sprite.name : "").Append(']'); break;
					case Slider s: sb.Append(" slider=").Append(s.value.ToString(CultureInfo.InvariantCulture)); break;
					case Toggle g: sb.Append(g.isOn ? " toggle=on" : " toggle=off"); break;
					case InputField f: sb.Append(" input=\"").Append(f.text).Append('"'); break;
					case Button b: sb.Append(b.interactable ? " (button)" : " (button, off)"); break;
					case SpriteRenderer r: sb.Append(" [").Append(r.sprite ? r.sprite.name : "").Append(']'); break;
					// An Animator is shown only when its speed is 0.
					case Animator a when a.speed == 0: sb.Append(" (paused)"); break;
					// The game's own scripts, those from Main's assembly, appear by type name in
					// braces.
					case MonoBehaviour m when m.GetType().Assembly == typeof(Main).Assembly: sb.Append(" {").Append(m.GetType().Name).Append('}'); break;
				}
			sb.AppendLine();
			for (int i = 0; i < go.transform.childCount; i++)
			{
				var ch = go.transform.GetChild(i).gameObject;
				// Inactive children and their whole subtrees are left out.
				if (ch.activeSelf) Tree(ch, depth + 1, sb);
			}
		}
	}
}
