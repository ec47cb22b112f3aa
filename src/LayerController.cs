/*
 * Keeps sprite draw order matched to depth for every LayerWorker found at Start, re-ranking them
 * every updateIntencity seconds and on demand. Normal workers are sorted from highest y to lowest
 * and get sortingOrder offsets of 40 per rank, so lower objects draw in front. Lower-flagged
 * workers get zero or negative offsets, and upper-flagged ones get offsets above every normal
 * rank. Workers marked ignore, or both lower and upper, go back to their saved defaults.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LayerController : MonoBehaviour {

	public static LayerController instance;

	List<LayerWorker> list_LayerElements = new List<LayerWorker>();

	public float updateIntencity = 0.5f;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
		// Only workers existing at Start are tracked; renderers added to them later are picked up
		// by RefreshAllLists_AddNewItems.
		foreach (LayerWorker lw in FindObjectsOfType<LayerWorker>()) list_LayerElements.Add(lw);

		StartCoroutine(LayerWork()); //layer refresh method
	}


	IEnumerator LayerWork()
	{
		while (true)
		{
			List<LayerWorker> tempLower = new List<LayerWorker>();
			List<LayerWorker> tempUpper = new List<LayerWorker>();

			list_LayerElements.Sort((us1, us2) => us2.transform.position.y.CompareTo(us1.transform.position.y)); //sort the list by descending position of element from 0 along the Y axis 
			for (int i = 0; i < list_LayerElements.Count; i++)
			{
				// The rank counts every worker, not just normal ones. For example, normal workers
				// alone at y 5, 2 and -1 get 0, 40 and 80.
				if(!list_LayerElements[i].ignore && !list_LayerElements[i].lower && !list_LayerElements[i].upper) list_LayerElements[i].SetTemp__OrderInLayer(i * 40);
				else if(list_LayerElements[i].lower && !list_LayerElements[i].ignore && !list_LayerElements[i].upper) tempLower.Add(list_LayerElements[i]);
				else if (!list_LayerElements[i].lower && !list_LayerElements[i].ignore && list_LayerElements[i].upper) tempUpper.Add(list_LayerElements[i]);
				else list_LayerElements[i].ReturnDefault__OrderInLayer();
			}

			// Ordered by lowerUpperPosition ascending: the first gets 0, the next -40, then -80.
			tempLower.Sort((us1, us2) => us1.lowerUpperPosition.CompareTo(us2.lowerUpperPosition));
			for (int i = 0; i < tempLower.Count; i++)
			{
				tempLower[i].SetTemp__OrderInLayer(i * -40);
			}

			tempUpper.Sort((us1, us2) => us1.lowerUpperPosition.CompareTo(us2.lowerUpperPosition));
			for (int i = 0; i < tempUpper.Count; i++)
			{
				// Starts at Count × 40, above any normal offset. For example, with 5 tracked
				// workers the uppers get 200, 400 and so on.
				tempUpper[i].SetTemp__OrderInLayer(list_LayerElements.Count * (i + 1) * 40);
			}


			yield return new WaitForSeconds(updateIntencity);
		}
	}

	/// <summary>
	/// Adds renderers that appeared since Start, then reorders at once instead of waiting for the
	/// next tick.
	/// </summary>
	public void RefreshAllLists_AddNewItems() //adding new items. List Rebuild Method
	{
		foreach (LayerWorker lw in list_LayerElements) lw.CheckForNewItems();
		ManualLayerRefresh();
	}

	/// <summary>
	/// Performs the same pass as one LayerWork iteration, immediately.
	/// </summary>
	public void ManualLayerRefresh() //renumbering sortingOrder
	{
		List<LayerWorker> tempLower = new List<LayerWorker>();
		List<LayerWorker> tempUpper = new List<LayerWorker>();

		list_LayerElements.Sort((us1, us2) => us2.transform.position.y.CompareTo(us1.transform.position.y)); //sort the list by descending position of element from 0 along the Y axis 
		for (int i = 0; i < list_LayerElements.Count; i++)
		{
			if (!list_LayerElements[i].ignore && !list_LayerElements[i].lower && !list_LayerElements[i].upper) list_LayerElements[i].SetTemp__OrderInLayer(i * 40);
			else if (list_LayerElements[i].lower && !list_LayerElements[i].ignore && !list_LayerElements[i].upper) tempLower.Add(list_LayerElements[i]);
			else if (!list_LayerElements[i].lower && !list_LayerElements[i].ignore && list_LayerElements[i].upper) tempUpper.Add(list_LayerElements[i]);
			else list_LayerElements[i].ReturnDefault__OrderInLayer();
		}

		tempLower.Sort((us1, us2) => us1.lowerUpperPosition.CompareTo(us2.lowerUpperPosition));
		for (int i = 0; i < tempLower.Count; i++)
		{
			tempLower[i].SetTemp__OrderInLayer(i * -40);
		}

		tempUpper.Sort((us1, us2) => us1.lowerUpperPosition.CompareTo(us2.lowerUpperPosition));
		for (int i = 0; i < tempUpper.Count; i++)
		{
			tempUpper[i].SetTemp__OrderInLayer(list_LayerElements.Count * (i + 1) * 40);
		}
	}
}
