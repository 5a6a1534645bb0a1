// Stand-in for the Unity engine (the host): objects, components and the scene, only as far as src/ calls them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int lastID;
		int id = ++lastID;
		public virtual string name { get; set; }
		public int GetInstanceID() => id;

		// Copies a GameObject (or a component's GameObject) with its name, tag, layer and components into the scene.
		public static Object Instantiate(Object original)
		{
			var component = original as Component;
			var source = component != null ? component.gameObject : (GameObject)original;
			// Components are cloned field by field, so their references still point where the
			// original's did; Unity's Instantiate redirects references inside the copied object to
			// the copy.
			var copy = new GameObject(source.name + "(Clone)") { tag = source.tag, layer = source.layer };
			copy.components = source.components.Select(c => c.CopyTo(copy)).ToList();
			copy.SetActive(source.activeSelf);
			return component != null ? copy.components[source.components.IndexOf(component)] : copy;
		}

		internal Object Copy()
		{
			var copy = (Object)MemberwiseClone();
			copy.id = ++lastID;
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Driver.scene.Add(this);
		}

		public static GameObject Find(string name) => Driver.scene.FirstOrDefault(g => g.activeSelf && g.name == name);

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var primitive = new GameObject(type.ToString());
			primitive.AddComponent<Collider>();
			primitive.AddComponent<Renderer>();
			return primitive;
		}

		public Transform transform => GetComponent<Transform>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public void SetActive(bool value) => activeSelf = value;
		/// <summary>
		/// This sets only this object, since the stub has no children; Unity also sets every child.
		/// </summary>
		public void SetActiveRecursively(bool value) => SetActive(value);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag => gameObject.tag;
		public Transform transform => gameObject.transform;
		public Collider collider => gameObject.collider;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Renderer renderer => gameObject.renderer;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal Component CopyTo(GameObject owner)
		{
			var copy = (Component)Copy();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public Coroutine StartCoroutine(IEnumerator routine) => Driver.StartCoroutine(routine);
		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;
		/// <summary>
		/// relativeTo is ignored and the angles just add to eulerAngles, unlike Unity, which
		/// composes the rotation in the given space.
		/// </summary>
		public void Rotate(Vector3 angles, Space relativeTo) => eulerAngles = eulerAngles + angles;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public Bounds bounds => new Bounds(transform.position, transform.localScale);
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		/// <summary>
		/// Mode and mass are ignored and the force adds straight to velocity, which matches Unity's
		/// Impulse only at mass 1.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force;
		public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity = angularVelocity + torque;
	}

	public class Renderer : Behaviour
	{
		public Material material = new Material();
	}

	public class TrailRenderer : Renderer { }
	public class Material { public Texture mainTexture; }
	public class Texture : Object { }
	public class Font : Object { }
	public class AudioClip : Object { }
	public class GUIText : Behaviour { public string text = string.Empty; }

	public class Camera : Behaviour
	{
		public static Camera main => Driver.scene.Where(g => g.activeSelf && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault();

		// 50 pixels to a world unit; the middle of the 800 x 600 screen is on the camera's x and y.
		public Ray ScreenPointToRay(Vector3 pixel) => new Ray(transform.position + new Vector3((pixel.x - 400) / 50, (pixel.y - 300) / 50, 0), Vector3.forward);
	}

	// An audio device stand-in: it prints what it plays.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float playingUntil;
		public bool isPlaying => Time.time < playingUntil;

		public void Play()
		{
			PlayOneShot(clip);
			playingUntil = Time.time + 0.3f;
		}

		public void PlayOneShot(AudioClip sound) => System.Console.WriteLine("sound: " + sound.name);
	}

	public enum PrimitiveType { Sphere }
	public enum ForceMode { Impulse }
	public enum Space { World }
	public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer }

	public static class LayerMask
	{
		// The engine's own layers; the start adds the project's.
		public static List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", string.Empty, "Water", "UI", string.Empty, string.Empty };
		public static int NameToLayer(string layerName) => layers.IndexOf(layerName);
	}
}
