// Stand-in for UnityEngine's built-in components (the engine is not here). Art and sound are blank
// placeholders that only keep their state; cameras project for real; a rigidbody moves with its
// velocity and drag; colliders are boxes for raycasts and 2D point tests. Contacts are not
// detected here: the host says which objects touch.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Material(string name) { this.name = name; }
	}

	public class Texture2D : Object
	{
		public int width, height;
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Bounds bounds;

		// 100 pixels to a world unit, as Unity imports sprites.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, bounds = new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0)) };
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class GUIStyle { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		Material material_;

		public Material material
		{
			get { return material_ ?? (material_ = new Material("Default-Material")); }
			set { material_ = value; }
		}

		// A unit box, scaled and placed with the object.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Abs(transform.lossyScale)); }
		}

		internal static Vector3 Abs(Vector3 v) { return new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z)); }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		public override Bounds bounds
		{
			get { return new Bounds(transform.position, Abs(Vector3.Scale(sprite != null ? sprite.bounds.size : Vector3.zero, transform.lossyScale))); }
		}
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleSystem : Component
	{
		public int particleCount;
		public void Emit(int count) { particleCount += count; }
	}

	public class AudioSource : Behaviour
	{
		public bool mute;

		public void PlayOneShot(AudioClip clip)
		{
			if (!mute) Debug.Log("sound: " + clip.name);
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// <summary>The live camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject o in GameObject.FindGameObjectsWithTag("MainCamera"))
					if (o.camera != null) return o.camera;
				return null;
			}
		}

		// The screen point in the camera's view, -1 to 1 across its viewport rect, and the view's
		// half extents at one unit from the camera.
		void View(Vector3 screen, out float u, out float v, out float halfWidth, out float halfHeight)
		{
			float w = rect.width * Screen.width, h = rect.height * Screen.height;
			u = (screen.x - rect.x * Screen.width) / w * 2 - 1;
			v = (screen.y - rect.y * Screen.height) / h * 2 - 1;
			halfHeight = orthographic ? orthographicSize : Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			halfWidth = halfHeight * w / h;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float u, v, hw, hh;
			View(position, out u, out v, out hw, out hh);
			Quaternion r = transform.rotation;
			if (orthographic)
				return new Ray(transform.position + r * new Vector3(u * hw, v * hh, 0), r * Vector3.forward);
			return new Ray(transform.position, r * new Vector3(u * hw, v * hh, 1));
		}

		// position.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float u, v, hw, hh;
			View(position, out u, out v, out hw, out hh);
			float scale = orthographic ? 1 : position.z;
			return transform.position + transform.rotation * new Vector3(u * hw * scale, v * hh * scale, position.z);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, angularDrag;
		Vector3 force;

		// Applied at the next physics step.
		public void AddForce(Vector3 force) { this.force = this.force + force; }

		internal void Step(float dt)
		{
			velocity = velocity + force / mass * dt;
			force = Vector3.zero;
			velocity = velocity * Mathf.Clamp01(1 - drag * dt);
			angularVelocity = angularVelocity * Mathf.Clamp01(1 - angularDrag * dt);
			transform.position = transform.position + velocity * dt;
			// A body with less than 0.005 of kinetic energy per unit mass goes to sleep.
			if (0.5f * Vector3.Dot(velocity, velocity) < 0.005f) velocity = angularVelocity = Vector3.zero;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Renderer.Abs(Vector3.Scale(size, transform.lossyScale))); }
		}
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1), offset;

		internal bool OverlapPoint(Vector2 point)
		{
			Vector3 scale = transform.lossyScale, c = transform.position;
			return System.Math.Abs(point.x - c.x - offset.x * scale.x) <= System.Math.Abs(size.x * scale.x) / 2
				&& System.Math.Abs(point.y - c.y - offset.y * scale.y) <= System.Math.Abs(size.y * scale.y) / 2;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Collider otherCollider;
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>The nearest enabled box collider of a live object on the masked layers.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			foreach (GameObject o in Engine.objects)
			{
				if (!o.Live || (layerMask & (1 << o.layer)) == 0) continue;
				foreach (Collider c in o.GetComponents<Collider>())
				{
					float d;
					if (c.enabled && c.bounds.IntersectRay(ray, out d) && d <= maxDistance && d < hitInfo.distance)
						hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
				}
			}
			return hitInfo.collider != null;
		}
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapPointAll(Vector2 point)
		{
			List<Collider2D> hits = new List<Collider2D>();
			foreach (GameObject o in Engine.objects)
				foreach (BoxCollider2D c in o.GetComponents<BoxCollider2D>())
					if (o.Live && c.enabled && c.OverlapPoint(point)) hits.Add(c);
			return hits.ToArray();
		}
	}
}
