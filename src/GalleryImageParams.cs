/*
 * Holds one gallery image, as a sprite and its file path, and shows it on a UI Image or a
 * SpriteRenderer depending on isUI.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GalleryImageParams : MonoBehaviour {

	public Sprite currentSpriteImage;

	public string imagePath;

	public bool isPlaceUsedInTable;

	public bool isUI;

	public Button closeButton;

	void Awake()
	{
		// Deletes the file if present, then reloads the whole folder and rebuilds the panel from
		// it instead of removing just this entry.
		closeButton.onClick.AddListener(() => 
			{ 
				if(File.Exists(imagePath)) //We delete the touchable element, rewrite List, rebuild PanelImage
				{
					File.Delete(imagePath);
				}
				List<GalleryImageParams> list_GalleryImageParams = GalleryReader.instance.LoadAllFilesFromDir();
				PanelImages.instance.RebuildUIPanel(list_GalleryImageParams);
			});
	}

	/// <summary>
	/// Copies sprite and path from another instance and marks the slot used. Non-UI copies are also
	/// scaled to 0.4.
	/// </summary>
	public void RecieveParams(GalleryImageParams _gip)
	{
		currentSpriteImage = _gip.currentSpriteImage;
		imagePath = _gip.imagePath;
		isPlaceUsedInTable = true;
		if (isUI)
		{
			GetComponent<Image>().sprite = currentSpriteImage;
		}
		else
		{
			GetComponent<SpriteRenderer>().sprite = currentSpriteImage;
			transform.localScale = new Vector2(0.4f, 0.4f);
		}
		Debug.Log(transform.parent.name + " RecieveParams " + _gip.imagePath);
	}

	/// <summary>
	/// Clears the slot but reactivates the object, so an empty slot stays visible.
	/// </summary>
	public void NullMe()
	{
		Debug.Log("NullMe");
		isPlaceUsedInTable = false;
		gameObject.SetActive(true);
		if (isUI)
		{
			GetComponent<Image>().sprite = null;
		}
		else
		{
			GetComponent<SpriteRenderer>().sprite = null;
		}
		imagePath = string.Empty;
	}
}
