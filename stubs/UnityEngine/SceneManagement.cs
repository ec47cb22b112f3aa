// Part of the Unity stand-in (Unity itself is not rebuilt): scenes are not files here; the host
// registers a builder for each name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static string active, next;

		public static void Register(string name, Action build) { builders[name] = build; }

		public static Scene GetActiveScene() { return new Scene { name = active }; }

		/// <summary>
		/// At the end of the frame, every scene object not kept by DontDestroyOnLoad is destroyed and
		/// the scene's builder runs; Awake and OnEnable of what it made run when it returns.
		/// </summary>
		public static void LoadScene(string sceneName) { next = sceneName; }

		internal static void LoadPending()
		{
			string name = next;
			next = null;
			if (name == null) return;
			Action build;
			if (!builders.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
				return;
			}
			foreach (GameObject go in Host.objects.ToArray())
				if (!go.asset && !Host.Root(go).keptOnLoad) Host.DestroyNow(go);
			active = name;
			Host.Build(build);
		}

		internal static void Clear() { active = next = null; }
	}
}
