using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class StaticParams
{
	// Inactive renderers are included
	public static void SetOrderInLayer(Transform tr, int order)
	{
		foreach (Renderer r in tr.GetComponentsInChildren<Renderer>(true))
		{
			r.sortingOrder = order;
		}
	}

	// Stops when either transform is destroyed
	public static IEnumerator MoveToCorrectPlace(Transform what, Transform target, float speed)
	{
		// MoveTowards lands exactly on the target, so the exact comparison ends the loop; with a
		// speed of 0 it never ends.
		while (what && target && what.position != target.position)
		{
			what.position = Vector3.MoveTowards(what.position, target.position, speed * Time.deltaTime);
			yield return null;
		}
	}

	public static IEnumerator Scale(Transform what, Vector3 target, float speed)
	{
		while (what && what.localScale != target)
		{
			what.localScale = Vector3.MoveTowards(what.localScale, target, speed * Time.deltaTime);
			yield return null;
		}
	}

	// Alpha of every sprite under go toward the value, one unit a second
	public static IEnumerator LerpColor(GameObject go, float alpha)
	{
		// The list is taken once and covers only active renderers; ones added later are ignored,
		// and destroyed ones are skipped.
		SpriteRenderer[] srs = go.GetComponentsInChildren<SpriteRenderer>();
		bool done = false;
		while (go && !done)
		{
			done = true;
			foreach (SpriteRenderer sr in srs)
			{
				if (!sr) continue;
				Color c = sr.color;
				// The clamp keeps the new alpha within deltaTime of the old one and lands exactly
				// on the target: from 1 toward 0 with dt = 0.02, the next value is 0.98.
				c.a = Mathf.Clamp(alpha, c.a - Time.deltaTime, c.a + Time.deltaTime); //at most one step toward alpha
				sr.color = c;
				if (c.a != alpha) done = false;
			}
			yield return null;
		}
	}

	// The same for UI images, speed units a second
	public static IEnumerator LerpColorCanvasImage(GameObject go, float alpha, int speed)
	{
		Image[] images = go.GetComponentsInChildren<Image>();
		bool done = false;
		while (go && !done)
		{
			done = true;
			foreach (Image img in images)
			{
				if (!img) continue;
				Color c = img.color;
				// The same clamp with a window of speed × deltaTime.
				c.a = Mathf.Clamp(alpha, c.a - speed * Time.deltaTime, c.a + speed * Time.deltaTime);
				img.color = c;
				if (c.a != alpha) done = false;
			}
			yield return null;
		}
	}
}
