// Stand-in for the Unity engine (UnityEngine): the frame loop, scene loading, time, input and the
// screen. Engine is the host's side, which the start drives: the build order, the scene builder and
// the input of the frame to come.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 0.02f;

		public static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Object> destroyed = new List<Object>();

		/// <summary>
		/// What the last frame's OnGUI calls drew, on the screen (origin bottom left).
		/// </summary>
		public static readonly List<Drawn> Draws = new List<Drawn>();

		/// <summary>
		/// Each clip played since the list was last cleared, muted ones marked.
		/// </summary>
		public static readonly List<string> Sounds = new List<string>();

		public static string[] BuildOrder = new string[0];
		public static System.Action<string> SceneBuilder;
		internal static string pendingLevel;
		internal static string loadingLevel;
		internal static int loadingFrames;

		public static readonly List<Touch> Touches = new List<Touch>();
		public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
		public static Vector3 MousePosition = new Vector3(-1, -1, 0);
		public static bool MouseDown;
		public static Vector3 Acceleration;
		public static DeviceOrientation Orientation;

		public static void Reset(string[] buildOrder, System.Action<string> sceneBuilder)
		{
			Objects.Clear();
			destroyed.Clear();
			Draws.Clear();
			Sounds.Clear();
			BuildOrder = buildOrder;
			SceneBuilder = sceneBuilder;
			pendingLevel = loadingLevel = null;
			Touches.Clear();
			KeysDown.Clear();
			MousePosition = new Vector3(-1, -1, 0);
			MouseDown = false;
			Acceleration = Vector3.zero;
			Orientation = DeviceOrientation.Unknown;
			Time.time = 0;
			Physics.gravity = new Vector3(0, -9.81f, 0);
			PlayerPrefs.Reload();
		}

		/// <summary>
		/// Replaces every object not kept by DontDestroyOnLoad with the scene that the builder makes.
		/// </summary>
		public static void Load(string name)
		{
			int index = System.Array.IndexOf(BuildOrder, name);
			if (index < 0)
			{
				Debug.Log("Level '" + name + "' couldn't be loaded because it is not in the build order");
				return;
			}
			Objects.RemoveAll(o => !Ancestors(o).Any(t => t.gameObject.keep));
			Application.loadedLevel = index;
			Application.loadedLevelName = name;
			SceneBuilder(name);
		}

		private static IEnumerable<Transform> Ancestors(GameObject gameObject)
		{
			for (Transform transform = gameObject.transform; transform != null; transform = transform.parent)
			{
				yield return transform;
			}
		}

		private static IEnumerable<T> All<T>() where T : Component
		{
			return Objects.ToArray().SelectMany(o => o.components.OfType<T>()).ToArray();
		}

		private static void Send(string message)
		{
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>())
			{
				if (behaviour.enabled && Objects.Contains(behaviour.gameObject))
				{
					GUI.Reset();
					GameObject.Call(behaviour, message);
				}
			}
		}

		public static void Run(float seconds)
		{
			for (int i = (int)System.Math.Round(seconds / FrameTime); i > 0; i--)
			{
				Frame();
			}
		}

		public static void Frame()
		{
			Draws.Clear();
			for (MonoBehaviour[] fresh = All<MonoBehaviour>().Where(b => !b.started).ToArray(); fresh.Length > 0; fresh = All<MonoBehaviour>().Where(b => !b.started).ToArray())
			{
				foreach (MonoBehaviour behaviour in fresh)
				{
					behaviour.started = true;
					GameObject.Call(behaviour, "Start");
				}
			}
			foreach (GUITexture element in All<GUITexture>())
			{
				bool hit = element.HitTest(MousePosition);
				if (hit && !element.hovered)
				{
					element.gameObject.SendMessage("OnMouseEnter");
				}
				if (hit && MouseDown)
				{
					element.gameObject.SendMessage("OnMouseDown");
				}
				if (!hit && element.hovered)
				{
					element.gameObject.SendMessage("OnMouseExit");
				}
				element.hovered = hit;
			}
			Send("FixedUpdate");
			foreach (Rigidbody body in All<Rigidbody>().Where(b => !b.isKinematic))
			{
				if (body.useGravity)
				{
					body.velocity = body.velocity + Physics.gravity * FrameTime;
				}
				body.transform.position = body.transform.position + body.velocity * FrameTime;
			}
			Send("Update");
			Send("OnGUI");
			Time.time += FrameTime;

			Touches.Clear();
			KeysDown.Clear();
			MouseDown = false;
			foreach (Object obj in destroyed)
			{
				Component component = obj as Component;
				if (component != null)
				{
					component.gameObject.components.Remove(component);
				}
				else
				{
					Objects.RemoveAll(o => Ancestors(o).Any(t => t.gameObject == obj));
				}
			}
			destroyed.Clear();
			if (loadingLevel != null && --loadingFrames <= 0)
			{
				pendingLevel = loadingLevel;
				loadingLevel = null;
			}
			if (pendingLevel != null)
			{
				string name = pendingLevel;
				pendingLevel = null;
				Load(name);
			}
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static bool isLoadingLevel { get { return Engine.loadingLevel != null; } }

		public static void LoadLevel(string name)
		{
			Engine.pendingLevel = name;
		}

		public static void LoadLevel(int index)
		{
			Engine.pendingLevel = index < Engine.BuildOrder.Length ? Engine.BuildOrder[index] : index.ToString();
		}

		/// <summary>
		/// The level loads after about a second of frames.
		/// </summary>
		public static void LoadLevelAsync(string name)
		{
			Engine.loadingLevel = name;
			Engine.loadingFrames = (int)(1.0f / Engine.FrameTime);
		}
	}

	public static class Time
	{
		/// <summary>
		/// A fixed 0.02 s every frame, unlike Unity, where deltaTime is the measured length of the
		/// last frame.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static float time { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 800 by 480, whereas Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			// Writes to standard output with a "log: " prefix, where Unity writes to its console
			// and log file.
			System.Console.WriteLine("log: " + message);
		}
	}

	/// <summary>
	/// Only Began and Moved; Unity also has Stationary, Ended and Canceled.
	/// </summary>
	public enum TouchPhase
	{
		Began,
		Moved,
	}

	/// <summary>
	/// Two members, numbered 0 and 1. Unity's KeyCode has many keys, with Escape at 27 and Space at
	/// 32; here, other key names fail to parse.
	/// </summary>
	public enum KeyCode
	{
		Escape,
		Space,
	}

	/// <summary>
	/// Unity also has FaceDown, which is absent here.
	/// </summary>
	public enum DeviceOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		FaceUp,
	}

	public struct Touch
	{
		public Touch(TouchPhase phase, Vector2 position, Vector2 deltaPosition)
		{
			this.phase = phase;
			this.position = position;
			this.deltaPosition = deltaPosition;
		}

		public TouchPhase phase { get; private set; }
		public Vector2 position { get; private set; }
		public Vector2 deltaPosition { get; private set; }
		public float deltaTime { get { return Engine.FrameTime; } }
	}

	public static class Input
	{
		public static Touch[] touches { get { return Engine.Touches.ToArray(); } }
		public static int touchCount { get { return Engine.Touches.Count; } }
		public static Vector3 acceleration { get { return Engine.Acceleration; } }
		public static DeviceOrientation deviceOrientation { get { return Engine.Orientation; } }
		public static bool anyKeyDown { get { return Engine.KeysDown.Count > 0 || Engine.MouseDown; } }

		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.KeysDown.Contains(key);
		}
	}
}
