// Stand-in for the Unity player loop: the host side that builds scenes, runs the frames on a
// simulated clock and calls the scripts' messages (Awake, Start, FixedUpdate, Update, OnDestroy).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		/// <summary>Exceptions the scripts threw; each was logged and the frame went on.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly Stack<List<MonoBehaviour>> deferred = new Stack<List<MonoBehaviour>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingLevel;
		static float fixedAccumulator;

		/// <summary>Runs once a frame after the scripts' Update (the tween library hooks in here).</summary>
		public static event Action frameUpdate;

		internal class PendingInvoke
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		/// <summary>Name of the scene loaded last.</summary>
		public static string loadedLevel { get; private set; }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Destroys every object and clears the clock, input and registered scenes (for tests).</summary>
		public static void Reset()
		{
			DestroyAll();
			scenes.Clear();
			pendingLevel = null;
			fixedAccumulator = 0;
			Time.Reset();
			Input.Reset();
		}

		/// <summary>Destroys the objects of the current scene and builds the named one, as the player does.</summary>
		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) throw new ArgumentException("No scene registered as " + name);
			DestroyAll();
			loadedLevel = name;
			BeginDefer();
			build();
			EndDefer();
		}

		internal static void RequestLoad(string name) { pendingLevel = name; }

		static void DestroyAll()
		{
			foreach (var o in objects.ToArray())
				if (o.transform.parent == null) Destroy(o);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
		}

		/// <summary>Runs frames for the given span of unscaled simulated time.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - FrameTime / 2; t += FrameTime) Frame();
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = FrameTime;
			Time.realtimeSinceStartup += FrameTime;
			float scaled = FrameTime * Time.timeScale;
			RunStarts();

			fixedAccumulator += scaled;
			while (fixedAccumulator >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				foreach (var b in Live()) Messages.Call(b, "FixedUpdate");
				Resume(Coroutine.Wait.Fixed);
				Time.inFixedStep = false;
				RunStarts();
			}

			Time.frameDeltaTime = scaled;
			Time.time += scaled;
			RunStarts();
			foreach (var b in Live()) Messages.Call(b, "Update");
			foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
			{
				invokes.Remove(i);
				if (i.owner) Messages.Call(i.owner, i.method);
			}
			Resume(Coroutine.Wait.Frame);
			Resume(Coroutine.Wait.Seconds);
			// No LateUpdate is sent in this loop, while Unity sends it every frame after Update.
			if (frameUpdate != null) frameUpdate();
			Resume(Coroutine.Wait.EndOfFrame);
			coroutines.RemoveAll(c => c.done);
			Input.EndFrame();

			if (pendingLevel != null)
			{
				var level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			foreach (var b in behaviours.ToArray())
				if (b.started && b.enabled && !b.isDestroyed && b.gameObject.activeInHierarchy) yield return b;
		}

		static void RunStarts()
		{
			bool again = true;
			while (again)
			{
				again = false;
				foreach (var b in behaviours.ToArray())
					if (!b.started && b.awoken && b.enabled && !b.isDestroyed && b.gameObject.activeInHierarchy)
					{
						b.started = true;
						again = true;
						// A Start that returns IEnumerator is only called here, so its body never
						// runs, while Unity runs such a Start as a coroutine.
						Messages.Call(b, "Start");
					}
			}
		}

		static void Resume(Coroutine.Wait wait)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done || c.wait != wait) continue;
				bool ready;
				switch (wait)
				{
					case Coroutine.Wait.Seconds: ready = c.due <= Time.time; break;
					case Coroutine.Wait.Fixed: ready = true; break;
					default: ready = c.frame < Time.frameCount || wait == Coroutine.Wait.EndOfFrame; break;
				}
				if (ready) c.Step();
			}
		}

		internal static void BeginDefer() { deferred.Push(new List<MonoBehaviour>()); }

		internal static void EndDefer()
		{
			foreach (var b in deferred.Pop())
				if (!b.awoken && !b.isDestroyed && b.gameObject.activeInHierarchy) Awake(b);
		}

		static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			Messages.Call(b, "Awake");
		}

		internal static void OnComponentAdded(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null) return;
			behaviours.Add(b);
			if (deferred.Count > 0) deferred.Peek().Add(b);
			else if (b.gameObject.activeInHierarchy) Awake(b);
		}

		static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (var child in root.transform.children.ToArray())
				foreach (var o in Tree(child.gameObject)) yield return o;
		}

		internal static void OnActivated(GameObject go)
		{
			if (deferred.Count > 0) return;
			foreach (var o in Tree(go).ToList())
				foreach (var c in o.components.ToArray())
					if (c is MonoBehaviour b && !b.awoken && !b.isDestroyed && o.activeInHierarchy) Awake(b);
		}

		internal static void OnDeactivated(GameObject go)
		{
			foreach (var c in coroutines)
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
		}

		internal static void Destroy(Object obj)
		{
			if (!obj) return;
			if (obj is Component component)
			{
				if (component is MonoBehaviour b && b.awoken) Messages.Call(b, "OnDestroy");
				component.isDestroyed = true;
				component.gameObject.components.Remove(component);
				return;
			}
			var go = (GameObject)obj;
			foreach (var o in Tree(go).ToList())
			{
				foreach (var c in o.components.ToArray())
					if (c is MonoBehaviour b && b.awoken && !b.isDestroyed) Messages.Call(b, "OnDestroy");
				foreach (var c in o.components) c.isDestroyed = true;
				o.isDestroyed = true;
				objects.Remove(o);
			}
			behaviours.RemoveAll(b => b.isDestroyed);
			go.transform.SetParentKeepLocal(null);
		}
	}
}
