using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds each child renderer's original sortingOrder so every offset is added to the default and
/// never accumulates.
/// </summary>
public class LayerWorker : MonoBehaviour {

	public bool ignore;
	public bool lower;
	public bool upper;

	public int lowerUpperPosition = 0; //position in lower and upper array

	bool isAllowedChangeLayer = true;

	[System.Serializable]
	public class OrdersLayerParams //class with a list of data about all sprites of a parent object
	{
		public int defaultOrderInLayer;
		public Renderer currentSprite;
		public string defaultSortingLayerName;
	}

	public List<OrdersLayerParams> list_defaultOrderParams = new List<OrdersLayerParams>();

	// Use this for initialization
	void Start()
	{
		// Passing true includes inactive children.
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			OrdersLayerParams olp = new OrdersLayerParams();
			olp.currentSprite = r;
			olp.defaultOrderInLayer = r.sortingOrder;
			olp.defaultSortingLayerName = r.sortingLayerName;
			list_defaultOrderParams.Add(olp);
		}
	}

    public void ReturnDefault__OrderInLayer()
	{
		foreach(OrdersLayerParams _olp in list_defaultOrderParams)
		{
			_olp.currentSprite.sortingOrder = _olp.defaultOrderInLayer;
		}
	}

	public void SetTemp__OrderInLayer(int _layerStep) //alignment direction defines the direction of the step along the Y axis
	{
		if (isAllowedChangeLayer)
		{
			foreach (OrdersLayerParams _olp in list_defaultOrderParams)
			{
				_olp.currentSprite.sortingOrder = _olp.defaultOrderInLayer + _layerStep;
			}
		}
	}

	public void CheckForNewItems() //adding new sprites to List
	{
		
		List<OrdersLayerParams> newOLP = new List<OrdersLayerParams>();

		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			bool isKnown = false;
			foreach (OrdersLayerParams _olp in list_defaultOrderParams)
			{
				// Known renderers are matched by name, so a new renderer that shares a known name
				// is skipped.
				if (_olp.currentSprite.name == r.name) //if there is a sprite, then we proceed to the next one
				{
					isKnown = true;
					break;
				}
			}
			if (!isKnown)
			{
				OrdersLayerParams olp = new OrdersLayerParams();
				olp.currentSprite = r;
				olp.defaultOrderInLayer = r.sortingOrder;
				olp.defaultSortingLayerName = r.sortingLayerName;
				newOLP.Add(olp); //otherwise we create a new one
			}
		}
		foreach (OrdersLayerParams _olp in newOLP) list_defaultOrderParams.Add(_olp);
	}
}
