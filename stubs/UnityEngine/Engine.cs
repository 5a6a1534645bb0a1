// Stand-in for the Unity engine (the host): the frame, messages, coroutines, physics, input, GUI, web and application,
// doing the least that lets src/ run. Driver is the one piece Unity has not: the start uses it to play frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	public static class Driver
	{
		public static List<Action> levels = new List<Action>();
		public static List<GameObject> scene = new List<GameObject>();
		public static bool quit;
		internal static int frameCount, nextLevel = -1;
		static List<Coroutine> coroutines = new List<Coroutine>();

		// Takes a template (a prefab) out of the scene, so that only its copies play.
		public static GameObject Prefab(GameObject template)
		{
			scene.Remove(template);
			return template;
		}

		public static void Load(int level)
		{
			scene.Clear();
			coroutines.Clear();
			Physics.touching.Clear();
			Application.loadedLevel = level;
			nextLevel = -1;
			levels[level]();
		}

		public static void Frame()
		{
			frameCount++;
			Time.time += Time.deltaTime;
			Input.Frame();
			List<MonoBehaviour> fresh;
			while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0)
				foreach (var b in fresh)
				{
					b.started = true;
					Send(b, "Start");
				}
			foreach (var b in Behaviours().Where(b => b.started))
				Send(b, "Update");
			Physics.Step();
			foreach (var c in coroutines.ToList())
				if (c.Ready)
					c.Step();
			coroutines.RemoveAll(c => c.done);
			GUI.drawn.Clear();
			foreach (var b in Behaviours())
				Send(b, "OnGUI");
			GUI.clicked = GUI.typed = null;
			if (nextLevel >= 0)
				Load(nextLevel);
		}

		static List<MonoBehaviour> Behaviours() => scene.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

		// Calls a message by name, private ones too; one that returns IEnumerator runs as a coroutine.
		internal static void Send(MonoBehaviour target, string message, object argument = null)
		{
			var method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return;
			try
			{
				if (method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument }) is IEnumerator routine)
					StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		internal static Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { routine = routine };
			coroutine.Step();
			if (!coroutine.done)
				coroutines.Add(coroutine);
			return coroutine;
		}
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal object waitFor;
		internal bool done;
		int frame;

		internal bool Ready => !done && frame < Driver.frameCount && (waitFor is WaitForSeconds w ? Time.time >= w.until : !(waitFor is Coroutine c) || c.done);

		internal void Step()
		{
			frame = Driver.frameCount;
			try
			{
				if (routine.MoveNext())
					waitFor = routine.Current;
				else
					done = true;
			}
			catch (Exception e)
			{
				done = true;
				Debug.LogError(e);
			}
		}
	}

	public class WaitForSeconds
	{
		internal float until;
		public WaitForSeconds(float seconds) { until = Time.time + seconds; }
	}

	public static class Time
	{
		/// <summary>
		/// This stub uses a fixed 0.02 s every frame; in Unity, deltaTime is the measured length of
		/// the last frame.
		/// </summary>
		public const float deltaTime = 0.02f;
		internal static float time;
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 1 here, so every run repeats the same numbers; Unity seeds differently each
		/// run unless a seed is set.
		/// </summary>
		static System.Random random = new System.Random(1);
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Screen
	{
		/// <summary>
		/// Always 800 here; Unity reports the real window width.
		/// </summary>
		public const int width = 800;
	}

	// The player's log goes to standard error.
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
	}

	public static class Application
	{
		public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SlicingGame")).FullName;
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		public static int loadedLevel;
		public static void LoadLevel(int index) => Driver.nextLevel = index;
		public static void Quit() => Driver.quit = true;
	}

	public static class Physics
	{
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<T> Active<T>() where T : Component => Driver.scene.Where(g => g.activeSelf).Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();

		// Moves the rigidbodies, then sends OnTriggerEnter to both sides of each pair, one of them a trigger, that starts to overlap.
		internal static void Step()
		{
			// Bodies only gain gravity, with no mass, drag or solid collisions, all of which
			// Unity's physics applies.
			foreach (var body in Active<Rigidbody>())
			{
				body.velocity = body.velocity + gravity * Time.deltaTime;
				body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
				body.transform.eulerAngles = body.transform.eulerAngles + body.angularVelocity * (Time.deltaTime * 57.3f);
			}
			var colliders = Active<Collider>();
			var now = new HashSet<(Collider, Collider)>();
			// Only a trigger meeting a non-trigger counts, no Rigidbody is needed, and there is no
			// Stay or Exit. Unity needs a Rigidbody on one side and also reports two triggers.
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (colliders[i].isTrigger != colliders[j].isTrigger && Overlap(colliders[i].bounds, colliders[j].bounds))
						now.Add((colliders[i], colliders[j]));
			var entered = now.Where(pair => !touching.Contains(pair)).ToList();
			touching = now;
			foreach (var (a, b) in entered)
			{
				foreach (var script in a.gameObject.components.OfType<MonoBehaviour>().ToList())
					Driver.Send(script, "OnTriggerEnter", b);
				foreach (var script in b.gameObject.components.OfType<MonoBehaviour>().ToList())
					Driver.Send(script, "OnTriggerEnter", a);
			}
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			for (int i = 0; i < 3; i++)
				if (a.min[i] >= b.max[i] || b.min[i] >= a.max[i])
					return false;
			return true;
		}

		// The nearest active collider that the ray enters within the distance; each hit shortens the distance.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			var found = false;
			foreach (var collider in Active<Collider>())
			{
				float near = 0, far = distance;
				var bounds = collider.bounds;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					float origin = ray.origin[i], direction = ray.direction[i];
					if (Math.Abs(direction) < 1e-6f)
					{
						if (origin < bounds.min[i] || origin > bounds.max[i])
							near = float.MaxValue;
						continue;
					}
					float t1 = (bounds.min[i] - origin) / direction, t2 = (bounds.max[i] - origin) / direction;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far)
				{
					found = true;
					distance = near;
					hit.point = ray.origin + ray.direction * near;
				}
			}
			return found;
		}
	}

	// The driver sets mousePosition, mouseHeld and fingers; the edges and touch phases follow, frame by frame.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseHeld;
		public static Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();
		static bool held, wasHeld;
		static List<Touch> touches = new List<Touch>();

		/// <summary>
		/// The button number is ignored, so every button reads the same held state; Unity tracks
		/// each button separately.
		/// </summary>
		public static bool GetMouseButton(int button) => held;
		public static bool GetMouseButtonDown(int button) => held && !wasHeld;
		public static bool GetMouseButtonUp(int button) => !held && wasHeld;
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];

		internal static void Frame()
		{
			wasHeld = held;
			held = mouseHeld;
			var next = new List<Touch>();
			foreach (var touch in touches.Where(t => t.phase != TouchPhase.Ended))
			{
				var down = fingers.TryGetValue(touch.fingerId, out var position);
				var moved = down && (position.x != touch.position.x || position.y != touch.position.y);
				var phase = !down ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary;
				next.Add(new Touch { fingerId = touch.fingerId, position = moved ? position : touch.position, phase = phase });
			}
			foreach (var finger in fingers.Where(f => !next.Any(t => t.fingerId == f.Key)))
				next.Add(new Touch { fingerId = finger.Key, position = finger.Value, phase = TouchPhase.Began });
			touches = next;
		}
	}

	// Keeps what each frame draws; the driver sets the caption clicked and the text typed for the next frame.
	public static class GUI
	{
		public static Color color, backgroundColor;
		public static GUISkin skin = new GUISkin();
		public static List<string> drawn = new List<string>();
		public static string clicked, typed;

		public static void Label(Rect position, string text) => drawn.Add(text);
		/// <summary>
		/// The view never scrolls here, unlike Unity.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
		public static void EndScrollView() { }

		public static string TextField(Rect position, string text, int maxLength)
		{
			if (typed != null)
				text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
			typed = null;
			drawn.Add("[" + text + "]");
			return text;
		}

		public static bool Button(Rect position, string text)
		{
			drawn.Add("<" + text + ">");
			return clicked == text;
		}
	}

	public class GUISkin
	{
		public Font font;
	}

	// A real HTTP GET, done before the constructor returns.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		public string text = string.Empty;
		public string error;

		/// <summary>
		/// Unity's WWW loads in the background and is yielded or polled.
		/// </summary>
		public WWW(string url)
		{
			try
			{
				text = client.GetStringAsync(url).GetAwaiter().GetResult();
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
	}
}
