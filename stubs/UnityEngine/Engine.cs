// Stand-in for the Unity engine: the player loop that the host drives. It keeps the scene, sends the messages
// (Awake, OnEnable, Start, FixedUpdate, Update, OnGUI, OnMouseDown) by reflection, runs coroutines,
// invokes and delayed destroys, and loads levels through the host's scene builder. Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameStep = 0.02f;
		// Level names by build index, for Application.loadedLevel and LoadLevel(int).
		public static string[] LevelNames = new string[0];
		// Builds the named level's objects; false when the level has no scene here.
		public static Func<string, bool> SceneBuilder;
		// Prints errors and log lines (Unity's console) to standard error.
		public static bool Echo;
		public static readonly List<string> Played = new List<string>();
		public static readonly List<string> Ads = new List<string>();
		public static readonly List<string> Errors = new List<string>();
		public static readonly List<string> GuiButtons = new List<string>();

		internal static double time;
		internal static long frame;
		internal static string levelName = string.Empty;
		internal static string pendingLevel;
		internal static int makingPrefab;
		static int loading;

		static readonly List<GameObject> scene = new List<GameObject>();
		static List<GameObject> loaded = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, double>>> invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, double>>>();
		static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		static bool nextFire1;
		static List<Touch> nextTouches = new List<Touch>();
		static List<GameObject> nextClicks = new List<GameObject>();
		static string nextGui, gui;

		public static string LevelName { get { return levelName; } }
		// The level that was loaded before this one.
		public static string PreviousLevel { get; private set; }
		public static IEnumerable<GameObject> ActiveObjects() { return scene.Where(g => g.activeInHierarchy).ToArray(); }

		// Clears the scene, prefabs, time, input and records, for a fresh start.
		public static void Reset()
		{
			foreach (GameObject g in scene.ToArray()) DestroyNow(g);
			scene.Clear();
			loaded.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			Resources.prefabs.Clear();
			Played.Clear(); Ads.Clear(); Errors.Clear(); GuiButtons.Clear();
			time = 0; frame = 0; Time.timeScale = 1f;
			levelName = PreviousLevel = string.Empty; pendingLevel = null;
			loading = 0; makingPrefab = 0;
			nextKeys.Clear(); nextFire1 = false; nextTouches.Clear(); nextClicks.Clear(); nextGui = gui = null;
			Input.keysDown.Clear(); Input.fire1Up = false; Input.touches.Clear();
		}

		// Runs code as a scene load: what it creates is awakened once it returns, so its fields can be set first.
		public static void Build(Action build)
		{
			loading++;
			try { build(); }
			finally { loading--; }
			if (loading > 0) return;
			List<GameObject> made = loaded;
			loaded = new List<GameObject>();
			foreach (GameObject g in made)
				if (g.activeInHierarchy)
					foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
						if (!mb.awakeCalled && !mb.destroyed && g.activeInHierarchy) Awaken(mb);
		}

		// Builds a prefab: not in the scene, gets no messages; Resources.Load(path) returns it when path is given.
		public static GameObject MakePrefab(string resourcePath, Func<GameObject> build)
		{
			makingPrefab++;
			GameObject prefab;
			try { prefab = build(); }
			finally { makingPrefab--; }
			if (resourcePath != null) Resources.prefabs[resourcePath] = prefab;
			return prefab;
		}

		public static void Click(GameObject target) { nextClicks.Add(target); }
		public static void QueueFire1() { nextFire1 = true; }
		public static void QueueKey(KeyCode key) { nextKeys.Add(key); }
		public static void QueueTouch(Vector2 position, TouchPhase phase = TouchPhase.Ended)
		{
			Touch t = new Touch();
			t.position = position;
			t.phase = phase;
			nextTouches.Add(t);
		}
		public static void QueueGui(string label) { nextGui = label; }

		public static void RecordAd(string location) { Ads.Add(location); }
		public static void Log(string message) { if (Echo) Console.Error.WriteLine(message); }

		// One frame of the player loop.
		public static void Frame()
		{
			frame++;
			// Time moves by a fixed FrameStep, scaled by Time.timeScale, each frame, while Unity
			// advances it by the measured frame time.
			time += FrameStep * Time.timeScale;
			Input.keysDown = nextKeys; nextKeys = new HashSet<KeyCode>();
			Input.fire1Up = nextFire1; nextFire1 = false;
			Input.touches = nextTouches; nextTouches = new List<Touch>();
			gui = nextGui; nextGui = null;
			List<GameObject> clicks = nextClicks;
			nextClicks = new List<GameObject>();
			// A click's mouse button is released in the frame after its press.
			nextFire1 = clicks.Count > 0;
			foreach (GameObject g in clicks)
				if (g && g.activeInHierarchy) SendMessage(g, "OnMouseDown");

			RunStarts();
			// FixedUpdate runs at most once per frame here, and only while timeScale is above
			// zero; Unity runs it zero or more times per frame to keep a fixed timestep.
			if (Time.timeScale > 0) Broadcast("FixedUpdate");
			Broadcast("Update");
			RunInvokes();
			RunCoroutines();
			GuiButtons.Clear();
			// OnGUI is sent once per frame here, while Unity calls it several times per frame,
			// once for each GUI event such as layout and repaint.
			Broadcast("OnGUI");
			gui = null;
			RunDestroys();
			Input.keysDown = new HashSet<KeyCode>(); Input.fire1Up = false; Input.touches = new List<Touch>();
			if (pendingLevel != null) LoadPending();
		}

		internal static void Register(GameObject g)
		{
			scene.Add(g);
			if (loading > 0) loaded.Add(g);
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && loading == 0 && c.owner.activeInHierarchy) Awaken(mb);
		}

		static void Awaken(MonoBehaviour mb)
		{
			mb.awakeCalled = true;
			Message(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.owner.activeInHierarchy) Enable(mb);
		}

		// OnEnable, and Start before its next Update if it has not started yet.
		internal static void Enable(MonoBehaviour mb)
		{
			Message(mb, "OnEnable");
			mb.startPending = !mb.startCalled;
		}

		static IEnumerable<GameObject> Tree(GameObject g)
		{
			yield return g;
			foreach (Transform child in g.transform.children.ToArray())
				foreach (GameObject d in Tree(child.owner)) yield return d;
		}

		internal static void Activate(GameObject g)
		{
			if (loading > 0) { foreach (GameObject d in Tree(g)) if (!loaded.Contains(d)) loaded.Add(d); return; }
			foreach (GameObject d in Tree(g).ToArray())
				foreach (MonoBehaviour mb in d.components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb.destroyed || !d.activeInHierarchy) continue;
					if (!mb.awakeCalled) Awaken(mb);
					else if (mb.enabled) Enable(mb);
				}
		}

		/// <summary>
		/// Only the coroutines of the deactivated behaviours are stopped and no OnDisable is sent,
		/// while Unity sends OnDisable to each behaviour that was active and enabled.
		/// </summary>
		internal static void Deactivate(GameObject g)
		{
			foreach (GameObject d in Tree(g).ToArray())
				foreach (MonoBehaviour mb in d.components.OfType<MonoBehaviour>().ToArray())
					foreach (Coroutine c in coroutines) if (c.owner == mb) c.done = true;
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				MonoBehaviour[] pending = Behaviours(mb => mb.startPending && !mb.startCalled);
				if (pending.Length == 0) return;
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.destroyed || !mb.enabled || !mb.owner.activeInHierarchy || mb.startCalled) continue;
					mb.startCalled = true;
					mb.startPending = false;
					Message(mb, "Start");
				}
			}
		}

		static MonoBehaviour[] Behaviours(Func<MonoBehaviour, bool> which)
		{
			return scene.ToArray().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(mb => mb.enabled && !mb.destroyed && which(mb)).ToArray();
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in Behaviours(mb => mb.startCalled))
				if (!mb.destroyed && mb.enabled && mb.owner.activeInHierarchy) Message(mb, message);
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			// The most derived declaration of a name wins; declarations on base classes count too.
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
			methods[key] = found;
			return found;
		}

		// Calls a method by name on a behaviour, private ones too; exceptions are logged, as Unity does.
		internal static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Error(e.InnerException);
				return null;
			}
		}

		static void Message(MonoBehaviour mb, string name)
		{
			object result = Call(mb, name);
			if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
		}

		internal static void SendMessage(GameObject g, string name)
		{
			bool received = false;
			foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
			{
				if (mb.destroyed || FindMethod(mb.GetType(), name) == null) continue;
				received = true;
				Message(mb, name);
			}
			// A missing receiver reaches the console only when Echo is set and is not put in
			// Errors; Unity's SendMessage reports it as an error by default.
			if (!received) Log("SendMessage " + name + " has no receiver on " + g.name);
		}

		static void Error(Exception e)
		{
			string where = e.StackTrace == null ? string.Empty : e.StackTrace.Split('\n')[0].Trim();
			string text = e.GetType().Name + ": " + e.Message + " " + where;
			Errors.Add(text);
			if (Echo) Console.Error.WriteLine(text);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.owner.activeInHierarchy)
			{
				Log("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = mb;
			c.stack.Push(routine);
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		// Runs a coroutine to its next yield and works out when it may go on.
		static void Step(Coroutine c)
		{
			while (true)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Error(e); c.done = true; return; }
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; return; }
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator) { c.stack.Push((IEnumerator)yielded); continue; }
				c.resumeFrame = frame + 1;
				c.resumeTime = 0;
				c.waitFor = yielded as Coroutine;
				WaitForSeconds wait = yielded as WaitForSeconds;
				if (wait != null) c.resumeTime = time + wait.seconds;
				return;
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.owner.activeInHierarchy) { c.done = true; continue; }
				if (frame >= c.resumeFrame && time + 1e-6 >= c.resumeTime && (c.waitFor == null || c.waitFor.done)) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void Invoke(MonoBehaviour mb, string name, float delay)
		{
			invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, double>>(mb, new KeyValuePair<string, double>(name, time + delay)));
		}

		static void RunInvokes()
		{
			foreach (var entry in invokes.ToArray())
			{
				if (time + 1e-6 < entry.Value.Value) continue;
				invokes.Remove(entry);
				if (entry.Key.destroyed) continue;
				if (FindMethod(entry.Key.GetType(), entry.Value.Key) == null)
					Log("Trying to Invoke method: " + entry.Key.GetType().Name + "." + entry.Value.Key + " couldn't be called.");
				else
					Message(entry.Key, entry.Value.Key);
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (Object.IsNull(obj)) return;
			destroys.Add(new KeyValuePair<Object, double>(obj, delay <= 0 ? double.MinValue : time + delay));
		}

		static void RunDestroys()
		{
			foreach (var entry in destroys.ToArray())
			{
				if (time + 1e-6 < entry.Value) continue;
				destroys.Remove(entry);
				DestroyNow(entry.Key);
			}
		}

		/// <summary>
		/// Destroying sends no OnDisable or OnDestroy, which Unity sends; a Transform destroyed on
		/// its own is only marked destroyed and stays in its object's components, where Unity
		/// refuses and logs an error.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			GameObject g = obj as GameObject;
			Component c = obj as Component;
			if (g != null)
			{
				foreach (GameObject d in Tree(g).ToArray())
				{
					foreach (Component dc in d.components) dc.destroyed = true;
					d.destroyed = true;
					scene.Remove(d);
				}
				Transform parent = g.transform.parentField;
				if (parent != null) parent.children.Remove(g.transform);
			}
			else if (c != null && !(c is Transform))
			{
				c.destroyed = true;
				c.owner.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void LoadPending()
		{
			string name = pendingLevel;
			pendingLevel = null;
			// The release of a click that loaded the level belongs to the scene it ends.
			nextFire1 = false;
			// A level name that no scene is built for still unloads the current scene and leaves
			// an empty one, while Unity logs an error and keeps the current scene.
			foreach (GameObject g in scene.ToArray())
				if (!g.destroyed && !g.transform.root.owner.keepOnLoad) DestroyNow(g);
			PreviousLevel = levelName;
			levelName = name;
			bool built = false;
			Build(() => built = SceneBuilder != null && SceneBuilder(name));
			if (!built) Log("Level '" + name + "' has no scene here: it loads empty.");
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.owner;
			// Any other kind of Object comes back as the same instance, not a copy, while Unity's
			// Instantiate clones it.
			if (source == null) return original;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject top = CloneTree(source, null, copies);
			top.name = source.name + "(Clone)";
			top.transform.position = position ?? source.transform.position;
			if (rotation.HasValue) top.transform.rotation = rotation.Value;
			foreach (Object copy in copies.Values.ToArray())
				if (copy is Component) Relink((Component)copy, copies);
			if (!top.isPrefab && top.activeInHierarchy) Activate(top);
			return copies[original];
		}

		static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(g.name);
			copy.tag = g.tag;
			copy.activeField = g.activeField;
			copies[g] = copy;
			copies[g.transform] = copy.transform;
			copy.transform.localPosition = g.transform.localPosition;
			copy.transform.localScale = g.transform.localScale;
			copy.transform.rotation = g.transform.rotation;
			if (parent != null)
			{
				copy.transform.parentField = parent;
				parent.children.Add(copy.transform);
			}
			foreach (Component c in g.components.Skip(1).Where(c => !c.destroyed).ToArray())
			{
				Component cc = c.CloneFor(copy);
				copy.components.Add(cc);
				copies[c] = cc;
			}
			foreach (Transform child in g.transform.children.ToArray()) CloneTree(child.owner, copy.transform, copies);
			return copy;
		}

		// Fields that pointed inside the original now point at the matching part of the copy.
		static void Relink(Component copy, Dictionary<Object, Object> copies)
		{
			for (Type t = copy.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					object v = f.GetValue(copy);
					Object o = v as Object;
					Object mapped;
					if (o != null && copies.TryGetValue(o, out mapped)) f.SetValue(copy, mapped);
					Array arr = v as Array;
					if (arr != null && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
					{
						Array fresh = (Array)arr.Clone();
						for (int i = 0; i < fresh.Length; i++)
						{
							Object e = fresh.GetValue(i) as Object;
							if (e != null && copies.TryGetValue(e, out mapped)) fresh.SetValue(mapped, i);
						}
						f.SetValue(copy, fresh);
					}
				}
		}

		internal static bool GuiButton(string label)
		{
			GuiButtons.Add(label);
			if (gui == null || gui != label) return false;
			gui = null;
			return true;
		}

		internal static void Record(string kind, AudioClip clip)
		{
			if (clip) Played.Add(kind + ": " + clip.name);
		}
	}
}
