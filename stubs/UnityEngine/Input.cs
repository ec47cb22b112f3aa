// Part of the Unity stand-in (Unity itself is not rebuilt): input, fed by the host, and the 2D point
// queries. No physics is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape, Z }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	/// <summary>
	/// What the host sets takes effect on the next frame; a press or a release reads as Down or Up
	/// for exactly that frame.
	/// </summary>
	public static class Input
	{
		static Vector2 nextPosition, position;
		static bool nextPressed, pressed, wasPressed;
		static List<Vector2> nextTouches = new List<Vector2>(), touches = new List<Vector2>(), lastTouches = new List<Vector2>();
		static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return position; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed && !wasPressed; }
		public static bool GetMouseButton(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !pressed && wasPressed; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index)
		{
			Vector2 last = index < lastTouches.Count ? lastTouches[index] : touches[index];
			return new Touch { position = touches[index], deltaPosition = touches[index] - last };
		}

		public static void SetPointer(Vector2 screenPosition, bool isPressed)
		{
			nextPosition = screenPosition;
			nextPressed = isPressed;
		}

		public static void SetTouches(params Vector2[] screenPositions) { nextTouches = new List<Vector2>(screenPositions); }

		public static void PressKey(KeyCode key) { nextKeys.Add(key); }

		internal static void NextFrame()
		{
			wasPressed = pressed;
			pressed = nextPressed;
			position = nextPosition;
			lastTouches = touches;
			touches = new List<Vector2>(nextTouches);
			keys = nextKeys;
			nextKeys = new HashSet<KeyCode>();
		}

		internal static void Clear()
		{
			nextPosition = position = Vector2.zero;
			nextPressed = pressed = wasPressed = false;
			nextTouches.Clear();
			touches.Clear();
			lastTouches.Clear();
			nextKeys.Clear();
			keys.Clear();
		}
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;

		internal bool Contains(Vector2 point)
		{
			Vector3 s = transform.lossyScale, c = transform.position;
			float hx = Mathf.Abs(size.x * s.x) / 2, hy = Mathf.Abs(size.y * s.y) / 2;
			float cx = c.x + offset.x * s.x, cy = c.y + offset.y * s.y;
			return point.x >= cx - hx && point.x <= cx + hx && point.y >= cy - hy && point.y <= cy + hy;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		/// <summary>
		/// A point query (the scripts pass a zero direction): every enabled BoxCollider2D of an
		/// active object that holds the point, in creation order. Never null.
		/// </summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (GameObject go in Host.objects)
				if (!go.asset && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is BoxCollider2D box && box.enabled && box.Contains(origin)) hits.Add(new RaycastHit2D { collider = box });
			return hits.ToArray();
		}
	}
}
