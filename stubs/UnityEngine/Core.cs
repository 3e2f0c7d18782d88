// Stand-in for Unity's engine (UnityEngine): Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
// The frame loop that drives them is StandIn.Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		internal bool destroyed;
		static int nextId;
		readonly int id = ++nextId;

		public string name
		{
			get => this is Component c ? c.go.m_Name : m_Name;
			set { if (this is Component c) c.go.m_Name = value; else m_Name = value; }
		}
		public override bool Equals(object o) => o is Object b ? this == b : o == null && destroyed;
		public override int GetHashCode() => id;

		static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj, float t = 0) { if (!IsNull(obj)) Engine.destroyQueue.Add((obj, Engine.Time + t)); }
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		/// <summary>
		/// Does nothing in this stub, unlike Unity, where it keeps the object alive when a new
		/// scene is loaded.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }
		public static Object FindObjectOfType(Type t) => Engine.AllLive().SelectMany(g => g.comps).FirstOrDefault(c => t.IsInstanceOfType(c) && c.go.activeInHierarchy);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool m_Active = true, prefab;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true) => Engine.roots.Add(this);
		internal GameObject(string name, bool bare) { m_Name = name; transform = new Transform { go = this }; comps.Add(transform); }

		public GameObject gameObject => this;
		public bool activeSelf => m_Active;
		public bool activeInHierarchy => m_Active && !prefab && !destroyed && (transform.m_Parent == null || transform.m_Parent.go.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			m_Active = value;
			Engine.RefreshTree(this);
		}
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public Animation animation => GetComponent<Animation>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();

		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour m) Engine.behaviours.Add(m);
			Engine.Refresh(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component GetComponent(Type t) => comps.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => comps.OfType<T>().Where(c => !((Object)(object)c).destroyed).ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Engine.Tree(this, includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, methodName, value, options);

		// Active objects only; "a/b" is a path (a leading '/' means from a root).
		public static GameObject Find(string name)
		{
			var parts = name.Trim('/').Split('/');
			foreach (var g in Engine.AllLive())
			{
				if (!g.activeInHierarchy || g.m_Name != parts[^1]) continue;
				var t = g.transform; int i = parts.Length - 1;
				while (i > 0 && t.m_Parent != null && t.m_Parent.go.m_Name == parts[i - 1]) { t = t.m_Parent; i--; }
				if (i == 0 && (!name.StartsWith("/") || t.m_Parent == null)) return g;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public bool CompareTag(string t) => go.tag == t;
		public Collider collider => go.collider;
		public Renderer renderer => go.renderer;
		public Animation animation => go.animation;
		public Rigidbody rigidbody => go.rigidbody;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => m_Parent; set => SetParent(value, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			bool wasActive = go.activeInHierarchy;
			if (m_Parent != null) m_Parent.children.Remove(this); else Engine.roots.Remove(go);
			m_Parent = p;
			if (p != null) p.children.Add(this); else if (!go.prefab) Engine.roots.Add(go);
			if (p != null && p.go.prefab) foreach (var g in Engine.Tree(go, true)) g.prefab = true;
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				var ps = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Divide(ws.x, ps.x), Divide(ws.y, ps.y), Divide(ws.z, ps.z));
			}
			if (wasActive != go.activeInHierarchy) Engine.RefreshTree(go);
		}
		static float Divide(float a, float b) => b == 0 ? a : a / b;

		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		/// <summary>
		/// Walks a copy of the child list, so a foreach that reparents children still visits each
		/// one; Unity's enumerator steps by index over the live children, where reparenting during
		/// the loop can skip some.
		/// </summary>
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		// Path relative to this transform, inactive children included.
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.go.m_Name == part && !c.destroyed);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		public Vector3 position
		{
			get => m_Parent != null ? m_Parent.TransformPoint(localPosition) : localPosition;
			set => localPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value;
		}
		public Quaternion rotation
		{
			get => m_Parent != null ? m_Parent.rotation * localRotation : localRotation;
			set => localRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value;
		}
		public Vector3 lossyScale => m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, localScale) : localScale;
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var l = m_Parent != null ? m_Parent.InverseTransformPoint(p) : p;
			var v = Quaternion.Inverse(localRotation) * (l - localPosition);
			return new Vector3(Divide(v.x, localScale.x), Divide(v.y, localScale.y), Divide(v.z, localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformVector(Vector3 v) { var s = lossyScale; var r = Quaternion.Inverse(rotation) * v; return new Vector3(Divide(r.x, s.x), Divide(r.y, s.y), Divide(r.z, s.z)); }

		public void Translate(Vector3 t) => position += TransformDirection(t);
		public void Translate(Vector3 t, Space s) => position += s == Space.World ? t : TransformDirection(t);
		public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set { if (m_Enabled == value) return; m_Enabled = value; Engine.Refresh(this); } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, on;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCo(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => Engine.StartCo(this, (IEnumerator)Engine.FindMethod(GetType(), methodName, 0).Invoke(this, null), methodName);
		public Coroutine StartCoroutine(string methodName, object value) => Engine.StartCo(this, (IEnumerator)Engine.FindMethod(GetType(), methodName, 1).Invoke(this, new[] { value }), methodName);
		// Stops only the coroutines started by this name, as in Unity.
		public void StopCoroutine(string methodName) => Engine.StopCo(c => c.owner == this && c.name == methodName);

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Inv { owner = this, name = methodName, at = Engine.Time + time, rate = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Inv { owner = this, name = methodName, at = Engine.Time + time, rate = repeatRate });
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.name == methodName);

	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string name;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}
	public sealed class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { internal Type type; public RequireComponent(Type t) { type = t; } }
}

namespace AOT
{
	/// <summary>
	/// Takes no argument in this stub, unlike Unity's attribute, whose constructor takes the
	/// delegate type of the native callback.
	/// </summary>
	public sealed class MonoPInvokeCallbackAttribute : Attribute { }
}
