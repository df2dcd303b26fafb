// Stand-in for the Unity engine's built-in components: an orthographic Camera, BoxCollider and
// Physics (raycasts over boxes, trigger enter), Rigidbody (AddForce moves the body), and the
// renderer, audio, particle and animation components, which keep their state (what plays) since
// nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 1;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		public Color backgroundColor;
		public float depth;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>
		/// Points map as through an orthographic camera facing +z with no rotation, whatever
		/// orthographic and the transform's rotation say; Unity projects a perspective camera by
		/// its field of view and applies rotation.
		/// </summary>
		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 s = WorldToScreenPoint(w);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
		}
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool isTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 worldSize = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z));
				return new Bounds(transform.position + Vector3.Scale(s, center), worldSize);
			}
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 velocity;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Force) velocity += force * Physics.fixedDeltaTime / mass;
			else if (mode == ForceMode.Acceleration) velocity += force * Physics.fixedDeltaTime;
			else if (mode == ForceMode.Impulse) velocity += force / mass;
			else velocity += force;
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
	}

	public static class Physics
	{
		public const float fixedDeltaTime = 0.02f;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static IEnumerable<Collider> ActiveColliders()
		{
			return Engine.components.OfType<Collider>().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy);
		}

		static bool Holds(Bounds b, Vector3 p)
		{
			return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
		}

		// Hits the enabled box of an active object whose box holds the ray's x,y, nearest the camera.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			Collider best = null;
			foreach (Collider c in ActiveColliders())
			{
				Bounds b = c.bounds;
				// The ray's direction is ignored: a box is hit when it holds the origin's x and y
				// and its z range lies within the origin and origin plus distance; Unity traces
				// along the direction.
				if (!Holds(b, ray.origin) || b.max.z < ray.origin.z || b.min.z > ray.origin.z + distance) continue;
				if (best == null || b.min.z < best.bounds.min.z) best = c;
			}
			if (best == null) return false;
			hit.collider = best;
			float z = Math.Max(best.bounds.min.z, ray.origin.z);
			hit.point = new Vector3(ray.origin.x, ray.origin.y, z);
			hit.distance = z - ray.origin.z;
			return true;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, float distance) { RaycastHit hit; return Raycast(ray, out hit, distance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
		{
			return Raycast(new Ray(origin, direction), out hit, distance);
		}
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return ActiveColliders().Where(c => Holds(c.bounds, ray.origin) && c.bounds.max.z >= ray.origin.z)
				.OrderBy(c => c.bounds.min.z).Select(c => new RaycastHit { collider = c, point = ray.origin }).ToArray();
		}

		internal static void Reset() { touching.Clear(); }

		// Moves bodies by their velocity, then sends OnTriggerEnter to both sides of each pair of
		// colliders that begins to overlap where one has a Rigidbody.
		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Engine.components.OfType<Rigidbody>().ToArray())
			{
				if (body.destroyed || body.isKinematic || !body.gameObject.activeInHierarchy) continue;
				if (body.useGravity) body.velocity += gravity * dt;
				body.velocity = body.velocity * Math.Max(0, 1 - body.drag * dt);
				body.transform.position = body.transform.position + body.velocity * dt;
			}
			Collider[] all = ActiveColliders().ToArray();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					// isTrigger is not checked and z is ignored, so any two boxes overlapping in x
					// and y, with a Rigidbody on either, get OnTriggerEnter; Unity sends it only
					// when one is a trigger, and Step sends no OnTriggerStay or OnTriggerExit.
					if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
					if (a.gameObject == b.gameObject) continue;
					Bounds ba = a.bounds, bb = b.bounds;
					if (ba.max.x < bb.min.x || bb.max.x < ba.min.x || ba.max.y < bb.min.y || bb.max.y < ba.min.y) continue;
					var pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add(pair);
					if (touching.Contains(pair)) continue;
					foreach (Component c in a.gameObject.components.ToArray()) if (c is MonoBehaviour && ((Behaviour)c).enabled) Engine.Send(c, "OnTriggerEnter", b);
					foreach (Component c in b.gameObject.components.ToArray()) if (c is MonoBehaviour && ((Behaviour)c).enabled) Engine.Send(c, "OnTriggerEnter", a);
				}
			touching.Clear();
			touching.UnionWith(now);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public int sortingOrder;
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		// A clip with no samples behind it (nothing is heard).
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public float pitch = 1;
		public bool mute;
		public bool playOnAwake;
		public bool isPlaying { get; private set; }
		// The clip last played as a one-shot (nothing is heard).
		public AudioClip lastOneShot { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { lastOneShot = c; }
		public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; }
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10;
		public bool enableEmission = true;
		public bool loop = true;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { }
	}

	public class AnimationClip : Object { }

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public string playing { get; private set; }
		public bool isPlaying { get { return playing != null; } }
		/// <summary>
		/// Play with no clip plays "default", and both Play overloads return true for any name;
		/// Unity returns false when there is no such clip to play.
		/// </summary>
		public bool Play() { playing = clip != null ? clip.name : "default"; return true; }
		public bool Play(string name) { playing = name; return true; }
		public void Stop() { playing = null; }
		public bool IsPlaying(string name) { return playing == name; }
	}
}
