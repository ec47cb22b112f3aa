using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
	/// <summary>
	/// The typed commands, one a line; each runs the frames it takes. A wrong command or an unknown
	/// name is answered with one line.
	/// </summary>
	public static class Commands
	{
		static readonly Dictionary<string, string> usage = new Dictionary<string, string>
		{
			{ "scene", "scene NAME" }, { "tap", "tap NAME | tap X Y" }, { "drag", "drag X1 Y1 X2 Y2 [SECONDS]" },
			{ "pinch", "pinch X Y FROM TO" }, { "key", "key NAME" }, { "wait", "wait SECONDS" },
			{ "call", "call OBJECT Component.Method [ARGS]" }, { "save", "save" }, { "look", "look" }, { "quit", "quit" },
		};

		// The store's answers to a paid purchase: the billing stand-in never pays, so no command calls them.
		static readonly string[] storeOnly = { "GalleryController.SaveFramesCount", "SceneElement.BuyElementSuccess" };

		/// <summary>
		/// Runs one command line; false after quit.
		/// </summary>
		public static bool Run(string line)
		{
			string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#")) return true;
			try
			{
				switch (a[0])
				{
					case "scene":
						SceneManager.LoadScene(a[1]);
						Host.Frame();
						Host.Frame();
						break;
					case "tap":
						Vector2 p = a.Length > 2 ? new Vector2(Number(a[1]), Number(a[2])) : Centre(a[1]);
						Press(p);
						Release(p);
						break;
					case "drag":
						Drag(new Vector2(Number(a[1]), Number(a[2])), new Vector2(Number(a[3]), Number(a[4])), a.Length > 5 ? Number(a[5]) : 0.5f);
						break;
					case "pinch":
						Pinch(new Vector2(Number(a[1]), Number(a[2])), Number(a[3]), Number(a[4]));
						break;
					case "key":
						Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
						Host.Frame();
						break;
					case "wait":
						Host.Run(Number(a[1]));
						break;
					case "call":
						Call(Find(a[1]), a[2], a.Skip(3).ToArray());
						Host.Frame();
						break;
					case "save":
						Save();
						break;
					case "look":
						Look();
						break;
					case "quit":
						return false;
					default:
						Console.WriteLine("unknown command '" + a[0] + "': " + string.Join(", ", usage.Values));
						break;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
			{
				Console.WriteLine("usage: " + usage[a[0]]);
			}
			catch (ArgumentException e)
			{
				Console.WriteLine(e.Message);
			}
			return true;
		}

		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static void Press(Vector2 p)
		{
			Input.SetPointer(p, true);
			Host.Frame();
		}

		static void Release(Vector2 p)
		{
			Input.SetPointer(p, false);
			Host.Frame();
		}

		// Press, hold a moment, move over the given time, release.
		static void Drag(Vector2 from, Vector2 to, float seconds)
		{
			Press(from);
			Host.Run(0.1f);
			int frames = Math.Max(1, (int)(seconds * 60));
			for (int i = 1; i <= frames; i++) Press(Vector2.Lerp(from, to, (float)i / frames));
			Release(to);
		}

		// Two touches around a point, spread from one distance apart to the other over half a second.
		static void Pinch(Vector2 centre, float from, float to)
		{
			for (int i = 0; i <= 30; i++)
			{
				float half = (from + (to - from) * i / 30) / 2;
				Input.SetTouches(centre - new Vector2(half, 0), centre + new Vector2(half, 0));
				Host.Frame();
			}
			Input.SetTouches();
			Host.Frame();
		}

		// The painting screen's save button: the save lines, and the canvas into the gallery.
		static void Save()
		{
			if (!GameButtons.instance) throw new ArgumentException("save works on the painting screen");
			GameButtons.instance.SaveTutorial();
			GalleryReader.instance.SaveImage(GameObject.Find("Background").GetComponent<Image>().sprite.texture.EncodeToPNG());
			Host.Frame();
		}

		/// <summary>
		/// The first active object of that name, or a Parent/Child path.
		/// </summary>
		public static GameObject Find(string path)
		{
			string[] names = path.Split('/');
			foreach (Transform t in Object.FindObjectsOfType<Transform>())
			{
				Transform found = t.name == names[0] ? t : null;
				for (int i = 1; i < names.Length && found != null; i++)
					found = Enumerable.Range(0, found.childCount).Select(found.GetChild).FirstOrDefault(c => c.name == names[i] && c.gameObject.activeInHierarchy);
				if (found != null) return found.gameObject;
			}
			throw new ArgumentException("no active object named " + path);
		}

		// The centre of its collider, else of its UI rectangle, else its position; on the screen.
		static Vector2 Centre(string path)
		{
			GameObject go = Find(path);
			BoxCollider2D box = go.GetComponent<BoxCollider2D>();
			Vector2 p = box != null && box.enabled ? Screen(go, go.transform.position + Vector3.Scale(box.offset, go.transform.lossyScale)) : Screen(go, go.transform.position);
			if (p.x < 0 || p.y < 0 || p.x > UnityEngine.Screen.width || p.y > UnityEngine.Screen.height) throw new ArgumentException(path + " is off-screen");
			return p;
		}

		static Vector2 Screen(GameObject go, Vector3 world)
		{
			Canvas canvas = go.GetComponentInParent<Canvas>();
			return canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? (Vector2)world : (Vector2)Camera.main.WorldToScreenPoint(world);
		}

		// What a scene's button or animation event does: calls a public method of a component.
		static void Call(GameObject go, string target, string[] args)
		{
			string[] parts = target.Split('.');
			if (parts.Length != 2) throw new FormatException();
			if (storeOnly.Contains(target)) throw new ArgumentException(target + " is the store's answer to a paid purchase: only the store calls it");
			Component component = go.GetComponentsInChildren<Component>(true).FirstOrDefault(c => c.gameObject == go && c.GetType().Name == parts[0]);
			if (component == null) throw new ArgumentException(go.name + " has no " + parts[0]);
			MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
			if (method == null) throw new ArgumentException(parts[0] + " has no public " + parts[1] + " taking " + args.Length + " arguments");
			object[] values = method.GetParameters().Select((p, i) => Value(p.ParameterType, args[i])).ToArray();
			try
			{
				object result = method.Invoke(component, values);
				if (result is IEnumerator routine) ((MonoBehaviour)component).StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("[exception] " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		static object Value(Type type, string arg)
		{
			if (type == typeof(string)) return arg;
			if (type == typeof(bool)) return bool.Parse(arg);
			if (type.IsEnum) return Enum.Parse(type, arg);
			if (type == typeof(GameObject)) return Find(arg);
			if (typeof(Component).IsAssignableFrom(type)) return Find(arg).GetComponentsInChildren<Component>(true).FirstOrDefault(type.IsInstanceOfType);
			return Convert.ChangeType(Number(arg), type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The screen stand-in: the scene, then each visible sprite, image and text with its screen
		/// position, then each sound that plays.
		/// </summary>
		static void Look()
		{
			Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
			foreach (Transform t in Object.FindObjectsOfType<Transform>())
			{
				Vector2 p = Screen(t.gameObject, t.position);
				if (p.x < 0 || p.y < 0 || p.x > UnityEngine.Screen.width || p.y > UnityEngine.Screen.height) continue;
				string at = "  " + t.name + " (" + (int)p.x + ", " + (int)p.y + ")";
				SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
				if (sr != null && sr.enabled) Console.WriteLine(at + " sprite " + Name(sr.sprite) + " " + sr.color + " order " + sr.sortingOrder);
				Image image = t.GetComponent<Image>();
				if (image != null && image.enabled) Console.WriteLine(at + " image " + Name(image.sprite) + " " + image.color);
				Text text = t.GetComponent<Text>();
				if (text != null && text.enabled) Console.WriteLine(at + " text \"" + text.text + "\"");
				TextMesh mesh = t.GetComponent<TextMesh>();
				if (mesh != null) Console.WriteLine(at + " text \"" + mesh.text + "\"");
			}
			foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
				Console.WriteLine("  sound " + source.clip.name + (source.loop ? " looped" : " once") + " volume " + source.volume.ToString(CultureInfo.InvariantCulture));
		}

		// A picture without a name, such as a saved drawing, by its size
		static string Name(Sprite sprite)
		{
			if (sprite == null) return "-";
			return string.IsNullOrEmpty(sprite.name) ? (int)sprite.rect.width + "x" + (int)sprite.rect.height : sprite.name;
		}
	}
}
