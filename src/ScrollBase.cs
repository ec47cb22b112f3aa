using UnityEngine;

// A panel's list: the renderers and colliders under its "Content", shown or hidden together
public class ScrollBase : MonoBehaviour {

	Renderer[] items_Renderers = new Renderer[0];
	Collider2D[] items_Colliders = new Collider2D[0];

	public void InitItems()
	{
		foreach (Transform tr in GetComponentsInChildren<Transform>(true))
		{
			if (tr.name == "Content")
			{
				items_Renderers = tr.GetComponentsInChildren<Renderer>(true);
				items_Colliders = tr.GetComponentsInChildren<Collider2D>(true);
				break;
			}
		}
	}

	public void ShowHideItems(bool show)
	{
		// Items destroyed since InitItems are skipped
		foreach (Renderer r in items_Renderers)
		{
			if (r) r.enabled = show;
		}
		foreach (Collider2D col in items_Colliders)
		{
			if (col) col.enabled = show;
		}
	}
}
