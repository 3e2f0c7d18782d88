// Stand-in for Unity's player loop: the host side (namespace StandIn) that owns the world,
// steps frames and sends the messages; tests and the example drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Engine
	{
		public static float Time { get; internal set; }
		public static bool QuitRequested;
		public static List<string> Log = new List<string>();
		public static List<Exception> Errors = new List<Exception>();
		public static List<string> GUIButtons = new List<string>(), GUILabels = new List<string>();

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static List<Inv> invokes = new List<Inv>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static string dataPath;
		static bool madePath;
		internal static System.Random random = new System.Random(1);
		internal static int frame;
		internal static float deltaTime;
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>(), now = new HashSet<KeyCode>();
		internal static List<string> clicks = new List<string>();
		internal static Vector3 mouse;
		static bool touching;
		internal class Inv { public MonoBehaviour owner; public string name; public float at, rate; }

		public static void Reset(string dataPath = null)
		{
			if (Engine.dataPath != null) PlayerPrefs.Save();
			foreach (var g in AllLive().ToList()) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			roots.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); invokes.Clear(); resources.Clear();
			Log.Clear(); Errors.Clear(); GUIButtons.Clear(); GUILabels.Clear(); clicks.Clear();
			pressed.Clear(); prev.Clear(); now.Clear(); touching = false; mouse = Vector3.zero;
			Time = 0; deltaTime = 0; frame = 0; QuitRequested = false;
			random = new System.Random(1);
			string old = Engine.dataPath;
			bool oldMade = madePath;
			madePath = dataPath == null || (oldMade && dataPath == old);
			Engine.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
			// a data folder the engine made goes with its world, unless the new start keeps it
			if (oldMade && old != Engine.dataPath && Directory.Exists(old)) Directory.Delete(old, true);
			Directory.CreateDirectory(Engine.dataPath);
			PlayerPrefs.Load();
		}

		public static void AddResource(string path, Object asset) => resources[path] = asset;

		// Detaches go (and its children) from the live world: an asset for Instantiate/Resources.
		public static GameObject MakePrefab(GameObject go)
		{
			go.transform.parent = null;
			roots.Remove(go);
			bool wasActive = go.activeInHierarchy;
			foreach (var g in Tree(go, true)) g.prefab = true;
			if (wasActive) RefreshTree(go);
			return go;
		}

		public static void PressKey(KeyCode k) => pressed.Add(k);
		// A finger on the screen: Unity reports a touch as mouse button 0 at its position.
		public static void SetTouch(Vector3 screenPos, bool down) { mouse = screenPos; touching = down; }
		public static void ClickGUIButton(string text) => clicks.Add(text);

		public static void Run(float seconds, float dt = 1 / 30f) { float end = Time + seconds - dt / 2; while (Time < end) Step(dt); }
		public static bool RunUntil(Func<bool> cond, float maxSeconds, float dt = 1 / 30f)
		{
			float end = Time + maxSeconds;
			while (!cond()) { if (Time >= end) return false; Step(dt); }
			return true;
		}

		public static void Step(float dt = 1 / 30f)
		{
			WWW.WaitFrame(dt);
			frame++; Time += dt; deltaTime = dt;
			prev = now; now = pressed; pressed = new HashSet<KeyCode>();
			if (touching) now.Add(KeyCode.Mouse0);
			var live = behaviours.ToList();
			// The frame loop sends only Start, Update and OnGUI; Unity also sends FixedUpdate and
			// LateUpdate each frame, and this loop never calls them.
			foreach (var b in live) if (b.on && !b.started) { b.started = true; Call(b, "Start", null, false); }
			foreach (var b in live) if (b.on && b.started) Call(b, "Update", null, false);
			foreach (var co in coroutines.ToList())
				if (!co.done && co.frame != frame && Ready(co)) Advance(co);
			foreach (var i in invokes.ToList())
			{
				if (i.at > Time + 1e-4f || !invokes.Contains(i)) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (i.rate > 0) i.at += i.rate; else invokes.Remove(i);
				Call(i.owner, i.name, null, false);
			}
			GUIButtons.Clear(); GUILabels.Clear();
			// OnGUI runs once per step here; Unity calls it several times a frame, once for each
			// GUI event such as layout and repaint.
			foreach (var b in live) if (b.on && b.started) Call(b, "OnGUI", null, false);
			clicks.Clear();
			foreach (var d in destroyQueue.ToList()) if (d.at <= Time + 1e-4f) { destroyQueue.Remove(d); DestroyNow(d.obj); }
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			if (methods.TryGetValue((t, name, args), out var m)) return m;
			for (var bt = t; bt != null && m == null; bt = bt.BaseType)
				m = bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			return methods[(t, name, args)] = m;
		}

		// Calls a message on a component. True if a method was found.
		internal static bool Call(Component c, string name, object arg, bool hasArg)
		{
			var m = (hasArg ? FindMethod(c.GetType(), name, 1) : null) ?? FindMethod(c.GetType(), name, 0);
			if (m == null) return false;
			try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (ArgumentException e) { Report(e); }
			return true;
		}
		internal static void Report(Exception e) { Errors.Add(e); Debug.LogException(e); }

		internal static bool Send(GameObject g, string name, object arg, SendMessageOptions opt)
		{
			bool any = false;
			if (g.activeInHierarchy)
				foreach (var c in g.comps.OfType<MonoBehaviour>().ToList()) any |= Call(c, name, arg, true);
			if (!any && opt == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
			return any;
		}

		// Awake / OnEnable / OnDisable as the component's state requires.
		internal static void Refresh(Component c)
		{
			if (!(c is MonoBehaviour b) || b.destroyed) return;
			if (b.go.activeInHierarchy && !b.awoken) { b.awoken = true; Call(b, "Awake", null, false); }
			bool want = b.awoken && b.m_Enabled && b.go.activeInHierarchy && !b.destroyed;
			if (want == b.on) return;
			b.on = want;
			Call(b, want ? "OnEnable" : "OnDisable", null, false);
		}
		internal static void RefreshTree(GameObject g)
		{
			foreach (var c in g.comps.ToList()) Refresh(c);
			if (!g.activeInHierarchy) StopCo(co => co.owner.go == g);
			foreach (var t in g.transform.children.ToList()) RefreshTree(t.go);
		}

		internal static IEnumerable<GameObject> Tree(GameObject g, bool includeInactive)
		{
			if (!includeInactive && !g.activeInHierarchy) yield break;
			yield return g;
			foreach (var t in g.transform.children.ToList()) foreach (var x in Tree(t.go, includeInactive)) yield return x;
		}
		internal static IEnumerable<GameObject> AllLive() => roots.ToList().SelectMany(r => Tree(r, true)).Where(g => !g.destroyed);

		// ---- coroutines ----
		internal static Coroutine StartCo(MonoBehaviour owner, IEnumerator e, string name)
		{
			if (!owner.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!"); return null; }
			var co = new Coroutine { owner = owner, root = e, name = name };
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		internal static void StopCo(Predicate<Coroutine> p)
		{
			foreach (var co in coroutines.Where(c => p(c)).ToList()) { co.done = true; coroutines.Remove(co); }
		}
		/// <summary>
		/// Any other yielded value resumes on the next frame, and that includes a started Coroutine
		/// and a nested IEnumerator; Unity instead waits until the yielded coroutine has finished.
		/// </summary>
		static bool Ready(Coroutine co) => co.wait switch
		{
			WaitForSeconds _ => Time >= co.until - 1e-4f,
			WWW w => w.isDone,
			_ => true,
		};
		// Runs to the next yield: null (next frame), WaitForSeconds or WWW.
		static void Advance(Coroutine co)
		{
			co.frame = frame;
			bool more;
			try { more = co.root.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more) { co.done = true; coroutines.Remove(co); return; }
			co.wait = co.root.Current;
			if (co.wait is WaitForSeconds ws) co.until = Time + ws.seconds;
		}

		// ---- destroy ----
		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject g)
			{
				var tree = Tree(g, true).ToList();
				var all = tree.SelectMany(x => x.comps).OfType<MonoBehaviour>().ToList();
				foreach (var b in all) if (b.on) { b.on = false; Call(b, "OnDisable", null, false); }
				foreach (var b in all) if (b.awoken) Call(b, "OnDestroy", null, false);
				if (g.transform.m_Parent != null) g.transform.m_Parent.children.Remove(g.transform); else roots.Remove(g);
				foreach (var x in tree) { x.destroyed = true; foreach (var c in x.comps) Gone(c); }
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour b) { if (b.on) { b.on = false; Call(b, "OnDisable", null, false); } if (b.awoken) Call(b, "OnDestroy", null, false); }
				c.go.comps.Remove(c);
				Gone(c);
			}
			else obj.destroyed = true;
		}
		static void Gone(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour b) { behaviours.Remove(b); StopCo(co => co.owner == b); invokes.RemoveAll(i => i.owner == b); }
		}

		// ---- instantiate ----
		internal static Object Clone(Object original, Vector3 pos, Quaternion rot)
		{
			var srcGo = original is Component oc ? oc.go : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(srcGo, map);
			foreach (var kv in map) if (kv.Key is Component sc) CopyFields(sc, (Component)kv.Value, map);
			copy.m_Name = srcGo.m_Name + "(Clone)";
			roots.Add(copy);
			copy.transform.localPosition = pos; copy.transform.localRotation = rot;
			foreach (var kv in map) if (kv.Value is MonoBehaviour mb) behaviours.Add(mb);
			RefreshTree(copy);
			return map[original];
		}
		static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.m_Name, true) { tag = s.tag, m_Active = s.m_Active };
			map[s] = g; map[s.transform] = g.transform;
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localRotation = s.transform.localRotation;
			g.transform.localScale = s.transform.localScale;
			foreach (var c in s.comps)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g; g.comps.Add(n); map[c] = n;
			}
			foreach (var ch in s.transform.children)
			{
				var cg = CloneTree(ch.go, map);
				cg.transform.m_Parent = g.transform; g.transform.children.Add(cg.transform);
			}
			return g;
		}
		// Copies what Unity serializes: public or [SerializeField] fields of serializable types.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
		}
		static bool Serializable(Type t) =>
			t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Namespace == "UnityEngine")
			|| (t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType()))
			|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]))
			|| (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true);
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var r) ? r : o;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
					return na;
				case IList l:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) nl.Add(CopyValue(x, map));
					return nl;
			}
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Namespace == "UnityEngine")) return v;
			var n = Activator.CreateInstance(t, true);
			CopyFields(v, n, map);
			return n;
		}
	}
}
