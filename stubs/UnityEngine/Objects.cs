// Stand-in for Unity (UnityEngine): the object model. Object ("destroyed equals null"), GameObject, Component, Transform,
// Behaviour, MonoBehaviour, ScriptableObject, Texture, colliders; Instantiate (Unity's cloning rule), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		string m_name = "";

		public string name
		{
			get { return this is Component c && c.m_gameObject != null ? c.m_gameObject.name : m_name; }
			set { if (this is Component c && c.m_gameObject != null) c.m_gameObject.name = value; else m_name = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_destroyed; }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.m_destroyed, bn = (object)b == null || b.m_destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object exists) { return (object)exists != null && !exists.m_destroyed; }

		// Destroyed at the end of the frame (at once when the host calls it outside a frame).
		public static void Destroy(Object obj)
		{
			if (!obj) return;
			if (Engine.Depth > 0) Engine.DestroyQueue.Add(obj);
			else Engine.Call(() => Engine.DestroyNow(obj));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (!g) return;
			while (g.transform.parent != null) g = g.transform.parent.gameObject;
			g.m_keep = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject g in Engine.Live.ToList())
			{
				if (g.m_destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				found.AddRange(g.m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)));
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true, m_asset, m_keep;
		readonly Transform m_transform;

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_asset = asset;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!asset) Engine.Live.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			m_active = value;
			Engine.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			Engine.Refresh(c);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in m_components) if (c is T t && !c.m_destroyed) return t; return default(T); }
		public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed); }
		public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		// Active objects only; "a/b" looks a path of names up.
		public static GameObject Find(string name)
		{
			return Engine.Live.FirstOrDefault(g => !g.m_destroyed && g.activeInHierarchy && (name.Contains("/") ? g.Path().EndsWith(name.StartsWith("/") ? name : "/" + name) : g.name == name));
		}

		internal string Path() { return (m_transform.m_parent == null ? "" : m_transform.m_parent.m_gameObject.Path()) + "/" + name; }

		// This object and its descendants, depth first.
		internal List<GameObject> Tree() { var all = new List<GameObject>(); Walk(all); return all; }
		void Walk(List<GameObject> all) { all.Add(this); foreach (Transform t in m_transform.m_children) t.m_gameObject.Walk(all); }
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject?.transform; } }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; Engine.Refresh(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_on, m_started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Coroutines.Start(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
		}
		public void StopCoroutine(string methodName) { Coroutines.Stop(c => c.m_owner == this && c.m_name == methodName); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(c => c.m_owner == this && c.m_root == routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	// Blank placeholder art.
	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_pos = Vector3.zero, m_scale = Vector3.one;
		internal Quaternion m_rot = Quaternion.identity;

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, m_parent) || (parent != null && parent.IsChildOf(this))) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			m_parent?.m_children.RemoveRef(this);
			m_parent = parent;
			parent?.m_children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				if (ps.x != 0 && ps.y != 0 && ps.z != 0) m_scale = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
			}
			Engine.Reparented(m_gameObject);
		}

		public Vector3 localPosition { get { return m_pos; } set { m_pos = value; } }
		public Quaternion localRotation { get { return m_rot; } set { m_rot = value; } }
		public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }

		public Vector3 position
		{
			get { return m_parent == null ? m_pos : m_parent.TransformPoint(m_pos); }
			set { m_pos = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_rot : m_parent.rotation * m_rot; }
			set { m_rot = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_pos + m_rot * Vector3.Scale(m_scale, p);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(m_rot) * ((m_parent == null ? p : m_parent.InverseTransformPoint(p)) - m_pos);
			return new Vector3(Div(v.x, m_scale.x), Div(v.y, m_scale.y), Div(v.z, m_scale.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public bool IsChildOf(Transform parent) { for (Transform t = this; t != null; t = t.m_parent) if (ReferenceEquals(t, parent)) return true; return false; }
		public IEnumerator GetEnumerator() { return m_children.ToList().GetEnumerator(); }
	}

	// Instantiate: clones a hierarchy and its components. Fields are copied; those pointing inside the cloned hierarchy
	// (directly, or in arrays, List<>, [Serializable] classes, delegate targets) are re-pointed to the clones (Unity's rule).
	static class Cloner
	{
		static readonly HashSet<Type> EngineTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				var copy = (Object)Copy(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			Engine.Defer++;
			try
			{
				root = CopyTree(go, null, map);
				root.name = go.name + "(Clone)";
				root.transform.m_pos = go.transform.position;
				root.transform.m_rot = go.transform.rotation;
				if (position.HasValue) root.transform.m_pos = position.Value;
				if (rotation.HasValue) root.transform.m_rot = rotation.Value;
				foreach (var pair in map.ToList())
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
			}
			finally { Engine.Defer--; }
			Engine.RefreshTree(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, GameObject parent, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { m_active = src.m_active };
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.m_pos = src.transform.m_pos;
			g.transform.m_rot = src.transform.m_rot;
			g.transform.m_scale = src.transform.m_scale;
			if (parent != null) { g.transform.m_parent = parent.transform; parent.transform.m_children.Add(g.transform); }
			foreach (Component c in src.m_components.Where(c => !(c is Transform) && !c.m_destroyed))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = g;
				if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
				g.m_components.Add(n);
				map[c] = n;
			}
			foreach (Transform t in src.transform.m_children.ToList()) CopyTree(t.m_gameObject, g, map);
			return g;
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && !EngineTypes.Contains(t) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(src);
					// Collections Unity never serializes (Dictionary, HashSet, Queue...) keep the clone's own, as constructed.
					if (v is IEnumerable && !(v is string) && !(v is Array) && !IsList(v.GetType()) && v.GetType().Namespace?.StartsWith("System") == true) continue;
					f.SetValue(dst, Map(v, map));
				}
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static object Map(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out object m)) return m;
			if (v is Object || v is string || v.GetType().IsValueType) return v;
			if (v is Delegate d)
			{
				Delegate[] list = d.GetInvocationList();
				if (!list.Any(x => x.Target != null && map.ContainsKey(x.Target))) return v;
				return Delegate.Combine(list.Select(x => x.Target != null && map.TryGetValue(x.Target, out object nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x).ToArray());
			}
			if (v is Array a && a.Rank == 1)
			{
				var na = (Array)a.Clone();
				map[v] = na;
				if (!a.GetType().GetElementType().IsValueType) for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), map), i);
				return na;
			}
			Type type = v.GetType();
			if (IsList(type))
			{
				var nl = (IList)Activator.CreateInstance(type);
				map[v] = nl;
				foreach (object x in (IList)v) nl.Add(Map(x, map));
				return nl;
			}
			return type.IsDefined(typeof(SerializableAttribute), false) && !type.Assembly.FullName.StartsWith("System") && type.Assembly != typeof(object).Assembly ? Copy(v, map, false) : v;
		}

		static object Copy(object v, Dictionary<object, object> map, bool unityObject)
		{
			object n = RuntimeHelpers.GetUninitializedObject(v.GetType());
			map[v] = n;
			for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(n, unityObject ? f.GetValue(v) : Map(f.GetValue(v), map));
			return n;
		}
	}
}
