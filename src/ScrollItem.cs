/*
 * Each frame reads the pointer in world space and records a press begun over this object's own
 * collider. Once the drag threshold is passed it raises the start event shared by every instance
 * and follows the pointer. A release raises the end event only after a real drag, then clears both
 * flags.
 */
using UnityEngine;

// The draggable content of a list: a press on its collider that moves more than 0.5 units scrolls it vertically
public class ScrollItem : MonoBehaviour {

	public static event DoDrag OnDoDrag_Start;
	public static event DoDrag OnDoDrag_End;
	public delegate void DoDrag();

	bool isPressed;
	bool isDragging;
	Vector2 startPointerPos;
	Vector3 startPos;

	void Update()
	{
		Vector2 pointerPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		if (Input.GetMouseButtonDown(0))
		{
			foreach (RaycastHit2D hit in Physics2D.RaycastAll(pointerPos, Vector2.zero))
			{
				if (hit.collider && hit.collider.gameObject == gameObject)
				{
					isPressed = true;
					startPointerPos = pointerPos;
					startPos = transform.position;
				}
			}
		}

		if (isPressed && Input.GetMouseButton(0))
		{
			if (!isDragging && Vector2.Distance(startPointerPos, pointerPos) > 0.5f)
			{
				isDragging = true;
				if (OnDoDrag_Start != null) OnDoDrag_Start();
			}
			if (isDragging)
			{
				// A press at pointer y 1 with the item at y 3, then the pointer at y 2.2, puts the
				// item at y 4.2; x and z never change.
				transform.position = new Vector3(transform.position.x, startPos.y + pointerPos.y - startPointerPos.y, transform.position.z);
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			if (isDragging && OnDoDrag_End != null) OnDoDrag_End();
			isPressed = false;
			isDragging = false;
		}
	}
}
