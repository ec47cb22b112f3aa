/*
 * Stores the latest instance in a static field on Awake and keeps the child, active or not, named
 * PanelFirstMenuObj.
 */
using UnityEngine;
using DG.Tweening;

public class PanelFirstMenu : MonoBehaviour
{
	public static PanelFirstMenu instance;
	private GameObject PanelFirstMenuObj;

	private void Awake ()
	{
		instance = this;
		foreach (Transform tr in GetComponentsInChildren<Transform>(true)) {
			if (tr.name == "PanelFirstMenuObj") {
				PanelFirstMenuObj = tr.gameObject;
			}
		}

	}

	private void Start ()
	{
	}

	private void Update ()
	{
	}
}
