// Stand-in for UnityEngine's object model (the engine is not here): objects that read as null once
// destroyed, game objects with components and a transform hierarchy, behaviours and coroutines.
// Engine.cs runs their messages frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original)
		{
			// Only a GameObject is accepted here, and any other Object throws an invalid cast,
			// unlike Unity, which also clones a component's game object and returns the matching
			// component.
			GameObject source = (GameObject)original;
			return Instantiate(original, source.transform.position, source.transform.rotation);
		}

		// Clones the game object with its children and its components' field values; the clone is
		// a root of the scene, active, at the given place.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = ((GameObject)original).Clone(null);
			clone.name = original.name + "(Clone)";
			clone.transform.localPosition = position;
			clone.transform.localRotation = rotation;
			// The clone is always made active here, unlike Unity, where a clone of an inactive
			// original stays inactive.
			clone.activeSelf_ = true;
			Engine.Activate(clone);
			return clone;
		}

		// Takes effect at the end of the frame, as in Unity.
		public static void Destroy(Object obj)
		{
			if ((object)obj != null) Engine.destroyQueue.Add(obj);
		}

		/// <summary>
		/// A component target throws an invalid cast in this stub, unlike Unity, which applies
		/// DontDestroyOnLoad to the component's game object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).dontDestroyOnLoad = true;
		}

		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal List<Component> components = new List<Component>();
		internal bool activeSelf_ = true, isPrefab, dontDestroyOnLoad;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return activeSelf_; } }

		public bool activeInHierarchy
		{
			get { return activeSelf_ && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
		}

		// Active, in the scene (not a prefab) and not destroyed.
		internal bool Live
		{
			get
			{
				Transform root = transform;
				while (root.parentT != null) root = root.parentT;
				return !destroyed && !root.gameObject.isPrefab && activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelf_ == value) return;
			List<Component> all = new List<Component>();
			Collect(all, true);
			List<bool> wasLive = all.ConvertAll(c => c.gameObject.Live);
			activeSelf_ = value;
			for (int i = 0; i < all.Count; i++)
			{
				bool live = all[i].gameObject.Live;
				if (live && !wasLive[i]) Engine.Enable(all[i]);
				else if (!live && wasLive[i]) Engine.Disable(all[i]);
			}
		}

		internal void Collect(List<Component> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(components);
			foreach (Transform child in transform.children) child.gameObject.Collect(list, includeInactive);
		}

		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			components.Add(component);
			if (!Engine.building && Live) Engine.Enable(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components) if (c is T && !c.destroyed) return (T)c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)c).ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}

		// Only active objects are searched, as in Unity.
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<Component> all = new List<Component>();
			Collect(all, false);
			return all.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)c).ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SendMessage(string methodName, object value)
		{
			// No error is logged when no component has the method, unlike Unity, whose default
			// SendMessage reports a missing receiver.
			foreach (Component c in components.ToArray()) Engine.Call(c, methodName, value);
		}

		// Active scene objects only: prefabs and deactivated objects are not found.
		public static GameObject Find(string name)
		{
			return Engine.objects.Find(o => o.name == name && o.Live);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws.
			return Engine.objects.FindAll(o => o.tag == tag && o.Live).ToArray();
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject clone = new GameObject(name);
			clone.tag = tag;
			clone.layer = layer;
			clone.activeSelf_ = activeSelf_;
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			clone.transform.parent = parent;
			foreach (Component c in components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = c.Copy();
				copy.gameObject = clone;
				clone.components.Add(copy);
			}
			foreach (Transform child in transform.children) child.gameObject.Clone(clone.transform);
			return clone;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started, enabledCalled;

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Camera camera { get { return gameObject.camera; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }

		internal virtual Component Copy()
		{
			// A shallow copy keeps field references to objects inside the original's hierarchy,
			// unlike Unity's Instantiate, which remaps them to the matching cloned objects.
			Component copy = (Component)MemberwiseClone();
			copy.awoken = copy.started = copy.enabledCalled = false;
			return copy;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		Quaternion localRotation_ = Quaternion.identity;

		public Quaternion localRotation
		{
			get { return localRotation_; }
			set { localRotation_ = value.Normalized(); }
		}

		public Transform parent
		{
			get { return parentT; }
			// The local position, rotation and scale are kept as they are, so the world pose moves
			// with the new parent, unlike Unity's parent setter, which keeps the world pose.
			set
			{
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentT == null ? p : parentT.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = (parentT == null ? point : parentT.InverseTransformPoint(point)) - localPosition;
			p = Quaternion.Inverse(localRotation) * p;
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		// A direct child by name, active or not.
		public Transform FindChild(string name)
		{
			return children.Find(c => c.gameObject.name == name && !c.destroyed);
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		bool enabled_ = true;

		public bool enabled
		{
			get { return enabled_; }
			set
			{
				if (enabled_ == value) return;
				enabled_ = value;
				if (gameObject.Live && !Engine.building)
				{
					if (value) Engine.Enable(this);
					else Engine.Disable(this);
				}
			}
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wait;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs to the first yield now; the rest runs in later frames.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			if (Engine.Resume(coroutine)) Engine.coroutines.Add(coroutine);
			return coroutine;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}
