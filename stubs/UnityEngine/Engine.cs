// Stand-in for the Unity player loop (the engine is not here). Engine is the host's handle: it
// builds a scene, runs frames (Start, physics, Update, coroutines, end-of-frame destroys, scene
// loads) and sets the mouse. Time, Input, Screen, Application and Debug are the engine's statics
// as the scripts read them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool building;
		static Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();

		/// <summary>Builds the named scene; set by the host, called by LoadScene.</summary>
		public static Action<string> SceneBuilder;

		/// <summary>A fresh start: every object, DontDestroyOnLoad ones too, is gone.</summary>
		public static void Reset()
		{
			foreach (GameObject o in objects.ToArray()) Object.Destroy(o);
			DestroyQueued();
			coroutines.Clear();
			Time.timeScale = 1;
			Input.held = Input.wasHeld = false;
			Application.pendingLevel = null;
		}

		/// <summary>Takes a built object out of the scene, as a prefab asset that scripts instantiate.</summary>
		public static void Prefab(GameObject gameObject) { gameObject.isPrefab = true; }

		/// <summary>Unloads the scene but for DontDestroyOnLoad objects, builds the named one and wakes it.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject o in objects.ToArray())
				if (o.transform.parentT == null && !o.dontDestroyOnLoad) Object.Destroy(o);
			DestroyQueued();
			Application.loadedLevelName = name;
			building = true;
			try { if (SceneBuilder != null) SceneBuilder(name); }
			finally { building = false; }
			foreach (GameObject o in objects.ToArray())
				if (o.transform.parentT == null) Activate(o);
		}

		public static void SetMouse(float x, float y, bool held)
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.held = held;
		}

		public static void Step(float deltaTime)
		{
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;

			foreach (MonoBehaviour b in Running(false))
			{
				if (b.started || !b.enabledCalled || !b.gameObject.Live) continue;
				b.started = true;
				Call(b, "Start", null);
			}

			if (Time.deltaTime > 0)
				foreach (GameObject o in objects.ToArray())
					foreach (Rigidbody body in o.GetComponents<Rigidbody>())
						if (o.Live) body.Step(Time.deltaTime);

			foreach (MonoBehaviour b in Running(true))
				if (b.enabled && b.gameObject.Live && !b.destroyed) Call(b, "Update", null);

			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner.destroyed || !c.owner.gameObject.Live)
				{
					coroutines.Remove(c);
					continue;
				}
				c.wait -= Time.deltaTime;
				if (c.wait <= 0 && !Resume(c)) coroutines.Remove(c);
			}

			DestroyQueued();
			Input.wasHeld = Input.held;

			if (Application.pendingLevel != null)
			{
				string level = Application.pendingLevel;
				Application.pendingLevel = null;
				LoadScene(level);
			}
		}

		static List<MonoBehaviour> Running(bool started)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject o in objects.ToArray())
				foreach (Component c in o.components)
					if (c is MonoBehaviour && (!started || ((MonoBehaviour)c).started)) list.Add((MonoBehaviour)c);
			return list;
		}

		internal static bool Resume(Coroutine c)
		{
			if (!c.routine.MoveNext()) return false;
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.wait = wait != null ? wait.seconds : 0;
			return true;
		}

		internal static void Activate(GameObject gameObject)
		{
			List<Component> all = new List<Component>();
			gameObject.Collect(all, false);
			foreach (Component c in all) if (c.gameObject.Live) Enable(c);
		}

		// Awake once, when the object is first live; then OnEnable if the behaviour is enabled.
		internal static void Enable(Component c)
		{
			if (building || c.destroyed) return;
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake", null);
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c.enabledCalled)
			{
				c.enabledCalled = true;
				Call(c, "OnEnable", null);
			}
		}

		internal static void Disable(Component c)
		{
			if (building || !c.enabledCalled) return;
			c.enabledCalled = false;
			Call(c, "OnDisable", null);
		}

		static void DestroyQueued()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o.destroyed) continue;
				GameObject g = o as GameObject;
				if (g != null)
				{
					g.transform.parent = null;
					List<Component> all = new List<Component>();
					g.Collect(all, true);
					foreach (Component c in all)
					{
						if (c.gameObject.Live) Disable(c);
						c.destroyed = c.gameObject.destroyed = true;
						objects.Remove(c.gameObject);
					}
				}
				else if (o is Component)
				{
					Component c = (Component)o;
					if (c.gameObject.Live) Disable(c);
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
				o.destroyed = true;
			}
		}

		// A message by name, to a method of any access up the class chain, with or without its value.
		internal static void Call(Component c, string name, object value)
		{
			if (!(c is MonoBehaviour)) return;
			string key = c.GetType().FullName + "." + name;
			MethodInfo[] found;
			if (!methods.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1) list.Add(m);
				methods[key] = found = list.ToArray();
			}
			if (found.Length == 0) return;
			MethodInfo method = found[0];
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			object result;
			try { result = method.Invoke(c, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			// A Start or message that is a coroutine runs as one.
			if (result is System.Collections.IEnumerator) ((MonoBehaviour)c).StartCoroutine((System.Collections.IEnumerator)result);
		}
	}

	public static class Time
	{
		public static float deltaTime, unscaledDeltaTime;
		public static float timeScale = 1;
	}

	public static class Input
	{
		internal static bool held, wasHeld;
		public static Vector3 mousePosition;

		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
		// "Fire1" is the left mouse button.
		public static bool GetButton(string buttonName) { return buttonName == "Fire1" && GetMouseButton(0); }
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && GetMouseButtonDown(0); }
		public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && GetMouseButtonUp(0); }
	}

	public static class Screen
	{
		public static int width = 800, height = 480;
	}

	public enum RuntimePlatform
	{
		WindowsEditor,
		Android,
		IPhonePlayer
	}

	public static class Application
	{
		public static string persistentDataPath = ".";
		public static RuntimePlatform platform;
		public static string loadedLevelName;
		internal static string pendingLevel;

		// The scene is swapped at the end of the frame.
		public static void LoadLevel(string name)
		{
			Debug.Log("LoadLevel " + name);
			pendingLevel = name;
		}
	}

	public static class Debug
	{
		/// <summary>Where log lines go; the console unless the host says otherwise.</summary>
		public static Action<string> Logger = Console.WriteLine;
		public static void Log(object message) { Logger(Convert.ToString(message)); }
	}
}
