// Stand-in for the Unity engine's modules the scripts call: time, input, cameras, renderers,
// animation, audio, PlayerPrefs, Application, Resources, Debug, Random. Nothing is drawn or heard;
// what matters to the game (clock, positions, state, what played) is kept for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal static bool inFixedStep;
		internal static float frameDeltaTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDeltaTime; } }

		internal static void Reset()
		{
			time = realtimeSinceStartup = unscaledDeltaTime = frameDeltaTime = 0;
			timeScale = 1;
			inFixedStep = false;
		}
	}

	/// <summary>Input as the host sets it: a touch is a press of mouse button 0 at a screen point.</summary>
	public static class Input
	{
		static bool pressed;
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }

		/// <summary>Host: a touch at this screen point during the next frame.</summary>
		public static void Touch(Vector3 screenPoint)
		{
			mousePosition = screenPoint;
			pressed = true;
		}

		internal static void EndFrame() { pressed = false; }

		internal static void Reset()
		{
			pressed = false;
			mousePosition = acceleration = Vector3.zero;
		}
	}

	/// <summary>Screen size in pixels, set by the host.</summary>
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public bool orthographic = true;

		public static Camera main
		{
			get
			{
				foreach (var o in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					var c = o.GetComponent<Camera>();
					if (c != null) return c;
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(
				(p.x - c.x) / (orthographicSize * aspect) * Screen.width / 2 + Screen.width / 2f,
				(p.y - c.y) / orthographicSize * Screen.height / 2 + Screen.height / 2f,
				p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			var c = transform.position;
			return new Vector3(
				(s.x - Screen.width / 2f) / (Screen.width / 2f) * orthographicSize * aspect + c.x,
				(s.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize + c.y,
				s.z + c.z);
		}
	}

	public class Texture : Object { }

	public class Material
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class AnimationState
	{
		public string name;
		public float length = 1;
		public float speed = 1;
		public float time;
	}

	/// <summary>Clips are named states of a length; a played clip runs on the scaled clock.</summary>
	public class Animation : MonoBehaviour, IEnumerable
	{
		public List<AnimationState> states = new List<AnimationState>();
		AnimationState current;

		public bool isPlaying { get { return current != null && current.time < current.length; } }

		public void Play()
		{
			if (states.Count > 0) Play(states[0].name);
		}

		public bool Play(string name)
		{
			current = states.Find(s => s.name == name);
			if (current == null) return false;
			current.time = 0;
			return true;
		}

		void Update()
		{
			if (current != null) current.time += Time.deltaTime * current.speed;
		}

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}

	public class AudioClip : Object { }

	/// <summary>Plays nothing; records each play in played (the object's name).</summary>
	public class AudioSource : Behaviour
	{
		public static readonly List<string> played = new List<string>();
		public AudioClip clip;

		public void Play() { played.Add(name); }
		public void PlayDelayed(float delay) { played.Add(name); }
		public void PlayOneShot(AudioClip clip) { played.Add(name); }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying = true;
		public void Stop() { isPlaying = false; }
	}

	/// <summary>Kept in a JSON file; PLAYERPREFS_PATH (or path) names it.</summary>
	public static class PlayerPrefs
	{
		public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.json";
		static Dictionary<string, int> values;
		static string loadedFrom;

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null || loadedFrom != path)
				{
					loadedFrom = path;
					values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(path))
						: new Dictionary<string, int>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void Save() { File.WriteAllText(path, JsonSerializer.Serialize(Values)); }

		/// <summary>Host: forget what was read, so the file is read again.</summary>
		public static void Reload() { values = null; }
	}

	public enum RuntimePlatform { LinuxPlayer, FlashPlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		/// <summary>At the end of the frame, destroys the scene and builds the one the host registered under name.</summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
	}

	public static class Handheld
	{
		public static int vibrations;
		public static void Vibrate() { vibrations++; }
	}

	public static class Debug
	{
		public static bool quiet;
		public static void Log(object message) { if (!quiet) Console.WriteLine(message); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log("ERROR: " + message); }
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static int seed { set { generator = new System.Random(value); } }

		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Loads files from the Resources folder (RESOURCES_PATH, else beside the program) by name without extension.</summary>
	public static class Resources
	{
		public static string path = Environment.GetEnvironmentVariable("RESOURCES_PATH")
			?? System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string name) where T : Object
		{
			var dir = System.IO.Path.GetDirectoryName(System.IO.Path.Combine(path, name));
			foreach (var file in Directory.GetFiles(dir, System.IO.Path.GetFileName(name) + ".*"))
				return new TextAsset { text = File.ReadAllText(file), name = name } as T;
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}
