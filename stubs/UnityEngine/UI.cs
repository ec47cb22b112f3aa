// Part of the Unity stand-in (Unity itself is not rebuilt): the UI components, UnityEvent and the
// EventSystem's pointer test and Button clicks.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}

	public class ScrollRect : Behaviour { }
}

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Each frame finds the UI element under the pointer: the topmost active Image or Text whose
	/// screen rectangle holds it (overlay canvases above the others, later siblings above earlier
	/// ones). A press and release over the same interactable Button clicks it.
	/// </summary>
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		Button pressed;

		void OnEnable() { current = this; }

		public bool IsPointerOverGameObject() { return GraphicAt(Input.mousePosition) != null; }

		void Update()
		{
			if (Input.GetMouseButtonDown(0)) pressed = ButtonAt(Input.mousePosition);
			if (!Input.GetMouseButtonUp(0)) return;
			Button button = ButtonAt(Input.mousePosition);
			if (button != null && button == pressed && button.enabled && button.interactable) button.onClick.Invoke();
			pressed = null;
		}

		static Button ButtonAt(Vector2 point)
		{
			Graphic g = GraphicAt(point);
			return g != null ? g.GetComponentInParent<Button>() : null;
		}

		static Graphic GraphicAt(Vector2 point)
		{
			Graphic top = null, topOverlay = null;
			foreach (GameObject go in Host.objects)
				if (!go.asset && go.transform.parent == null) Collect(go.transform, point, ref top, ref topOverlay);
			return topOverlay ?? top;
		}

		static void Collect(Transform t, Vector2 point, ref Graphic top, ref Graphic topOverlay)
		{
			if (!t.gameObject.activeSelf) return;
			Graphic g = t.GetComponent<Graphic>();
			RectTransform rect = t as RectTransform;
			if (g != null && g.enabled && rect != null)
			{
				Canvas canvas = t.GetComponentInParent<Canvas>();
				bool overlay = canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay;
				Vector3[] corners = new Vector3[4];
				rect.GetWorldCorners(corners);
				Vector2 min = overlay ? (Vector2)corners[0] : (Vector2)Camera.main.WorldToScreenPoint(corners[0]);
				Vector2 max = overlay ? (Vector2)corners[2] : (Vector2)Camera.main.WorldToScreenPoint(corners[2]);
				if (point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y)
				{
					if (overlay) topOverlay = g;
					else top = g;
				}
			}
			foreach (Transform child in t.children) Collect(child, point, ref top, ref topOverlay);
		}
	}
}
