// Part of the Unity stand-in (Unity itself is not rebuilt): the engine's loop, and the host's side
// of it: run frames, and reset everything between tests. Scenes are registered with
// SceneManager.Register, assets with Resources.Register, input with Input.SetPointer and the like.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		internal class Invocation { public double due; public MonoBehaviour target; public string method; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<MonoBehaviour> pending = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<KeyValuePair<double, Object>> destroys = new List<KeyValuePair<double, Object>>();
		internal static double time;
		internal static int frame, loading;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>
		/// One frame: pending Starts, Updates, coroutines, LateUpdates, due Invokes and destroys,
		/// then a pending scene load.
		/// </summary>
		public static void Frame(float deltaTime = 1f / 60f)
		{
			frame++;
			time += deltaTime;
			Time.deltaTime = deltaTime;
			Input.NextFrame();
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && !b.started)
				{
					b.started = true;
					b.Call("Start");
				}
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.live && b.started) b.Call("Update");
			foreach (Coroutine c in coroutines.ToArray()) c.Resume();
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.live && b.started) b.Call("LateUpdate");
			foreach (Invocation i in invokes.ToArray())
				if (i.due <= time + 1e-6)
				{
					invokes.Remove(i);
					if (i.target) i.target.Call(i.method);
				}
			foreach (KeyValuePair<double, Object> d in destroys.ToArray())
				if (d.Key <= time + 1e-6)
				{
					destroys.Remove(d);
					DestroyNow(d.Value);
				}
			SceneManager.LoadPending();
		}

		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (int i = (int)Math.Round(seconds / deltaTime); i > 0; i--) Frame(deltaTime);
		}

		/// <summary>
		/// Destroys every object and asset and starts the clock, the input and the random numbers
		/// again; PlayerPrefs are read again from the file.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			Resources.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			pending.Clear();
			time = 0;
			frame = 0;
			Input.Clear();
			PlayerPrefs.Reload();
			SceneManager.Clear();
			Random.source = new System.Random(0);
		}

		internal static Component NewComponent(Type type, GameObject go)
		{
			Component c = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? (Component)Activator.CreateInstance(type, true)
				: (Component)RuntimeHelpers.GetUninitializedObject(type);
			c.gameObject = go;
			go.components.Add(c);
			// Unity's serializer gives null public arrays and Lists an empty value.
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
					f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
			if (c is MonoBehaviour b) behaviours.Add(b);
			return c;
		}

		/// <summary>
		/// Runs Awake (once) and OnEnable or OnDisable as the object's state asks; while a scene is
		/// being built, it waits until the builder returns.
		/// </summary>
		internal static void Refresh(MonoBehaviour b)
		{
			if (b.destroyed || b.gameObject.asset) return;
			if (loading > 0)
			{
				if (!pending.Contains(b)) pending.Add(b);
				return;
			}
			bool active = b.gameObject.activeInHierarchy;
			if (active && !b.awoken)
			{
				b.awoken = true;
				b.Call("Awake");
			}
			bool live = active && b.enabled && !b.destroyed;
			if (live == b.live) return;
			b.live = live;
			b.Call(live ? "OnEnable" : "OnDisable");
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true)) Refresh(b);
		}

		internal static void Build(Action build)
		{
			loading++;
			try { build(); }
			finally { loading--; }
			MonoBehaviour[] waiting = pending.ToArray();
			pending.Clear();
			foreach (MonoBehaviour b in waiting) Refresh(b);
		}

		internal static GameObject Root(GameObject go)
		{
			Transform t = go.transform;
			while (t.parent != null) t = t.parent;
			return t.gameObject;
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.transform.destroyed = true;
				go.transform.Attach(null);
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			Component component = (Component)obj;
			// Unity refuses to destroy a Transform on its own.
			if (component is Transform) return;
			if (component is MonoBehaviour b)
			{
				if (b.live)
				{
					b.live = false;
					b.Call("OnDisable");
				}
				behaviours.Remove(b);
			}
			component.destroyed = true;
			component.gameObject.components.Remove(component);
		}

		internal static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return methods[key] = m;
		}

		/// <summary>
		/// A script's exception is printed on one line and the frame goes on, as Unity does.
		/// </summary>
		internal static void Report(Exception e)
		{
			string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
			Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + " " + at);
		}
	}
}
