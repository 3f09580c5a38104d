// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour, coroutines). No rendering; the frames are run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool isDestroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.isDestroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return ReferenceEquals(this, o); }

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, position, rotation);
		}

		/// <summary>
		/// Takes effect at once here, so the object tests as null right after the call, while Unity
		/// destroys it only at the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj) { Engine.Destroy(obj); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		/// <summary>Set by the host on prefabs: an asset tree is never part of the scene.</summary>
		public bool isAsset;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!active || isDestroyed) return false;
				var parent = transform.parent;
				return parent == null ? !isAsset : parent.gameObject.activeInHierarchy;
			}
		}

		internal bool inScene
		{
			get
			{
				var t = transform;
				while (t.parent != null) t = t.parent;
				return !t.gameObject.isAsset && !isDestroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value) Engine.OnActivated(this);
			else Engine.OnDeactivated(this);
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T t && !c.isDestroyed) return t;
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			var own = GetComponent<T>();
			if (own != null) return own;
			foreach (var child in transform.children)
			{
				var found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			Attach(c);
			Engine.OnComponentAdded(c);
			return c;
		}

		/// <summary>Unity hands back the object's renderer; this stand-in adds one when missing.</summary>
		public Renderer renderer { get { return GetComponent<Renderer>() ?? AddComponent<Renderer>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		public void SendMessage(string methodName, object value)
		{
			// With no method of that name nothing happens here, while Unity's default SendMessage
			// logs an error when no receiver is found.
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour b && !b.isDestroyed) Messages.Call(b, methodName, value);
		}

		/// <summary>
		/// A name holding '/' is compared whole here, while Unity reads it as a path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (var o in Engine.objects)
				if (o.name == name && o.activeInHierarchy) return o;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var found = new List<GameObject>();
			// A tag that was never defined gives an empty array here, while Unity throws for an
			// undefined tag.
			foreach (var o in Engine.objects)
				if (o.tag == tag && o.activeInHierarchy) found.Add(o);
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Renderer renderer { get { return go.renderer; } }
		public Camera camera { get { return go.GetComponent<Camera>(); } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
	}

	/// <summary>A plain translation hierarchy: the world position is the sum of the local ones.</summary>
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				var world = position;
				SetParentKeepLocal(value);
				position = world;
				if (gameObject.activeInHierarchy) Engine.OnActivated(gameObject);
			}
		}

		internal void SetParentKeepLocal(Transform value)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}

	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: neither changing it nor SetActive sends OnEnable or OnDisable, which
		/// Unity sends.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		/// <summary>Calls the method by name after delay seconds of scaled time.</summary>
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, due = Time.time + time });
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, Fixed, EndOfFrame }

		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal Wait wait;
		internal float due;
		internal int frame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal void Step()
		{
			if (done) return;
			// Starting a coroutine on an inactive object just ends it silently here, while Unity
			// logs an error and does not start it.
			if (!owner || !owner.gameObject.activeInHierarchy || !routine.MoveNext())
			{
				done = true;
				return;
			}
			frame = Time.frameCount;
			var current = routine.Current;
			// Any other yielded value, a nested Coroutine included, waits one frame here, while
			// Unity waits until a yielded coroutine finishes.
			if (current is WaitForSeconds w) { wait = Wait.Seconds; due = Time.time + w.seconds; }
			else if (current is WaitForFixedUpdate) wait = Wait.Fixed;
			else if (current is WaitForEndOfFrame) wait = Wait.EndOfFrame;
			else wait = Wait.Frame;
		}
	}

	/// <summary>Finds and calls the engine's messages (Awake, Start, Update, ...) by name, private ones too.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			MethodInfo found;
			if (cache.TryGetValue((type, name), out found)) return found;
			for (var t = type; t != null && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract) { found = m; break; }
			cache[(type, name)] = found;
			return found;
		}

		internal static void Call(MonoBehaviour target, string name, object arg = null)
		{
			var m = Find(target.GetType(), name);
			if (m == null) return;
			try
			{
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				// As the player does: the exception is logged and the frame goes on.
				Engine.exceptions.Add(e.InnerException);
				Debug.LogError(e.InnerException);
			}
		}
	}

	/// <summary>Instantiate: copies an object tree with its components' fields; references into the tree point at the copies.</summary>
	internal static class Cloner
	{
		/// <summary>
		/// The copy keeps the source's name here, while Unity's Instantiate appends "(Clone)" to
		/// it.
		/// </summary>
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			Engine.BeginDefer();
			var copy = CopyTree(source, map);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.localRotation = rotation.Value;
			Engine.EndDefer();
			return original is GameObject ? (Object)copy : map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localRotation = source.transform.localRotation;
			foreach (var c in source.components)
			{
				if (c is Transform) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
				Engine.OnComponentAdded(cc);
			}
			foreach (var child in source.transform.children)
				CopyTree(child.gameObject, map).transform.SetParentKeepLocal(copy.transform);
			return copy;
		}

		static bool Copied(FieldInfo f)
		{
			var d = f.DeclaringType;
			if (d == typeof(Object) || d == typeof(Component) || d == typeof(MonoBehaviour)) return false;
			// Private fields of game scripts are never copied here, even with SerializeField,
			// while Unity copies such fields.
			return f.IsPublic || d.Assembly == typeof(Object).Assembly;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Copied(f)) f.SetValue(to, Map(f.GetValue(from), map));
		}

		static object Map(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (value is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) copy.Add(Map(item, map));
				return copy;
			}
			return value;
		}
	}
}
