// A stand-in for the Unity engine, which no registry serves and which does not run here: not Unity, and no
// part of it. It holds only the members that the scripts in src/ and the example call: vectors, a scene of
// GameObjects whose messages are sent by name, input that the host sets each frame, and a plain physics step
// of boxes. No rendering, no sound, no turning physics, no scene files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public float this[int i] {
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString () { return string.Format(CultureInfo.InvariantCulture, "({0:F3}, {1:F3}, {2:F3})", x, y, z); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString () { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static class Mathf {
		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	}

	public static class Time {
		public static float deltaTime { get { return 0.02f; } }
	}

	public enum RigidbodyConstraints { None, FreezeRotation }

	public struct RaycastHit { }

	// Keyboard and mouse are devices: the host sets what is held, moved and pressed each frame.
	public static class Input {
		public static HashSet<string> keys = new HashSet<string>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static HashSet<int> buttonsDown = new HashSet<int>();
		public static bool GetKey (string name) { return keys.Contains(name); }
		public static float GetAxis (string name) { float value; return axes.TryGetValue(name, out value) ? value : 0; }
		public static bool GetMouseButtonDown (int button) { return buttonsDown.Contains(button); }
	}

	public class GameObject {
		// The live scene, walked by the physics and the host; the host empties it before it builds a scene.
		public static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform;

		public GameObject () {
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }

		public T AddComponent<T> () where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Component GetComponent (Type type) { return components.Find(type.IsInstanceOfType); }

		// Calls the method of that name, private ones too, on each component that has one.
		public void SendMessage (string name, object value = null) {
			foreach (Component component in components) {
				MethodInfo method = component.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null)
					method.Invoke(component, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}
	}

	public class Component {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Component GetComponent (Type type) { return gameObject.GetComponent(type); }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
		public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
	}

	public class MonoBehaviour : Component { }

	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = new Quaternion(0, 0, 0, 1);

		// A child's position is its parent's position plus its localPosition.
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		// From localEulerAngles' pitch and yaw, on +y up: yaw 0 faces +z, yaw 90 faces +x, pitch 90 faces down.
		public Vector3 forward {
			get {
				double pitch = localEulerAngles.x * Math.PI / 180, yaw = localEulerAngles.y * Math.PI / 180;
				return new Vector3((float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)-Math.Sin(pitch), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
			}
		}

		public Vector3 right {
			get {
				double yaw = localEulerAngles.y * Math.PI / 180;
				return new Vector3((float)Math.Cos(yaw), 0, (float)-Math.Sin(yaw));
			}
		}
	}

	public class Material {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	// A speaker is a device: Play only marks the source as playing.
	public class AudioSource : Component {
		public bool isPlaying;
		public void Play () { isPlaying = true; }
	}

	public abstract class Collider : Component {
		public bool isTrigger;
		internal abstract Vector3 size { get; }
		internal Vector3 min { get { return transform.position - size * 0.5f; } }
		internal Vector3 max { get { return transform.position + size * 0.5f; } }
	}

	public class BoxCollider : Collider {
		internal override Vector3 size { get { return transform.localScale; } }
	}

	public class CapsuleCollider : Collider {
		public float height = 2, radius = 0.5f;
		internal override Vector3 size { get { return new Vector3(2 * radius, height, 2 * radius); } }
	}

	public class Collision {
		public GameObject gameObject;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool useGravity = true;
		public float drag, angularDrag = 0.05f;
		public RigidbodyConstraints constraints;
		// The force, on a mass of 1, over one fixed step.
		public void AddForce (Vector3 force) { velocity = velocity + force * Time.deltaTime; }
		public void AddForce (float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
	}

	public static class Physics {
		static HashSet<Tuple<Collider, Collider>> inTrigger = new HashSet<Tuple<Collider, Collider>>();

		static List<T> All<T> () where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject g in GameObject.scene)
				foreach (Component component in g.components)
					if (component is T)
						found.Add((T)component);
			return found;
		}

		// Whether any collider's box comes within radius of the point.
		public static bool CheckSphere (Vector3 position, float radius) {
			foreach (Collider collider in All<Collider>()) {
				Vector3 gap = new Vector3();
				for (int i = 0; i < 3; i++)
					gap[i] = position[i] - Mathf.Clamp(position[i], collider.min[i], collider.max[i]);
				if (gap.x * gap.x + gap.y * gap.y + gap.z * gap.z <= radius * radius)
					return true;
			}
			return false;
		}

		// Whether the ray enters a collider's box within maxDistance; a box that it starts inside does not count.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) {
			hit = new RaycastHit();
			foreach (Collider collider in All<Collider>()) {
				Vector3 min = collider.min, max = collider.max;
				float near = 0, far = maxDistance;
				bool inside = true;
				for (int i = 0; i < 3; i++) {
					bool outside = origin[i] < min[i] || origin[i] > max[i];
					inside &= !outside;
					if (direction[i] == 0) {
						if (outside)
							far = -1;
						continue;
					}
					float a = (min[i] - origin[i]) / direction[i], b = (max[i] - origin[i]) / direction[i];
					near = Math.Max(near, Math.Min(a, b));
					far = Math.Min(far, Math.Max(a, b));
				}
				if (!inside && near <= far)
					return true;
			}
			return false;
		}

		// Gravity, drag and velocity move each body; then triggers get OnTriggerEnter when an overlap begins,
		// and solid boxes push the body out along the axis of least overlap and send it OnCollisionStay.
		public static void Simulate (float step) {
			foreach (Rigidbody body in All<Rigidbody>()) {
				if (body.useGravity)
					body.velocity.y -= 9.81f * step;
				body.velocity = body.velocity * Math.Max(0, 1 - body.drag * step);
				body.transform.position = body.transform.position + body.velocity * step;
				Collider own = (Collider)body.GetComponent(typeof(Collider));
				if (own == null)
					continue;
				foreach (Collider other in All<Collider>()) {
					if (other.gameObject == body.gameObject)
						continue;
					Vector3 overlap = new Vector3();
					int axis = 0;
					for (int i = 0; i < 3; i++) {
						overlap[i] = Math.Min(own.max[i], other.max[i]) - Math.Max(own.min[i], other.min[i]);
						if (overlap[i] < overlap[axis])
							axis = i;
					}
					bool touching = overlap[axis] > 0;
					Tuple<Collider, Collider> pair = Tuple.Create(own, other);
					if (other.isTrigger) {
						if (!touching)
							inTrigger.Remove(pair);
						else if (inTrigger.Add(pair))
							other.gameObject.SendMessage("OnTriggerEnter", own);
					} else if (touching) {
						Vector3 push = new Vector3();
						push[axis] = own.transform.position[axis] < other.transform.position[axis] ? -overlap[axis] : overlap[axis];
						body.transform.position = body.transform.position + push;
						body.velocity[axis] = 0;
						Collision collision = new Collision();
						collision.gameObject = other.gameObject;
						body.gameObject.SendMessage("OnCollisionStay", collision);
					}
				}
			}
		}
	}
}
