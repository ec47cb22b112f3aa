/*
 * Reads and writes artwork files in folderName under targetDirectory, and survives scene loads.
 * Awake makes sure the folder exists. If that throws, it switches targetDirectory to
 * Application.persistentDataPath for all later loads and saves. LoadAllFilesFromDir turns each
 * file in the folder into a sprite through LoadImage, and SaveImage writes new bytes under a
 * timestamped .png name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GalleryReader : MonoBehaviour {

	public static GalleryReader instance;

	private Text txt;
	private SpriteRenderer SprTest;
	public string folderName = "HippoPaint";

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this);
		try //if there are no access to the gallery - an exception occurs
		{
			if (!Directory.Exists(targetDirectory + "/" + folderName))
			{
				Directory.CreateDirectory(targetDirectory + "/" + folderName);
			}
		}
		catch (Exception ex)
		{
			targetDirectory = Application.persistentDataPath;
		}
	}


	// Use this for initialization
	void Start () {
	}

	void Save()
	{
	}

	/// <summary>
	/// Field initialisers run before Awake, so this default is what Awake tests and may replace.
	/// </summary>
	private string targetDirectory = "/storage/emulated/0/DCIM/"; //gallery path
	public List<GalleryImageParams> LoadAllFilesFromDir() //load images and write to List
	{
		List<GalleryImageParams> list_GalleryImageParams = new List<GalleryImageParams>();
		string exactFolder = targetDirectory + "/" + folderName + "/";
		// Exceptions are logged, and the images collected so far are returned, so callers get a
		// list rather than an exception.
		try
		{
			if (Directory.Exists(exactFolder))
			{
				string[] files = Directory.GetFiles(exactFolder);
				foreach (string file in files)
				{
					GalleryImageParams newGip = new GalleryImageParams();
					newGip.imagePath = file;
					newGip.currentSpriteImage = LoadImage(newGip.imagePath);
					list_GalleryImageParams.Add(newGip);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Exception while getting saved images: " + ex.Message);
		}
		return list_GalleryImageParams;
	}

	public Sprite LoadImage(string _path) //load a specific file, create a sprite
	{
		// A missing file gives a null sprite rather than an exception.
		if (!File.Exists(_path))
		{
			return null;
		}
		byte[] bytes = System.IO.File.ReadAllBytes(_path);
		Texture2D tex = new Texture2D(512, 752, TextureFormat.ETC_RGB4, false);
		// LoadImage replaces the 512×752 size and format with those of the decoded image. The
		// sprite then covers the whole texture with a centred pivot.
		tex.LoadImage(bytes);       // ..this will auto-resize the texture dimensions.
		return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
	}

	void TXT(string _txt)
	{
	}

	public void SaveImage(byte[] bytes) //image saving method
	{
		// The separators '/', ' ' and ':' in the local date string become '_' to form a file name;
		// the exact text follows the current culture.
		string pngFileName = "myArt_" + DateTime.Now.ToString().Replace('/','_').Replace(' ', '_').Replace(':', '_') + ".png"; 
		string myFolderLocation = targetDirectory + "/" + folderName + "/"; //path to the gallery
		string myScreenshotLocation = myFolderLocation + pngFileName;

		Debug.Log(myScreenshotLocation);

		TXT("myFolderLocation= " + myFolderLocation);

		TXT("\n");
		TXT("myScreenshotLocation= " + myScreenshotLocation);

		try
		{
			if (!Directory.Exists(myFolderLocation))
			{
				Directory.CreateDirectory(myFolderLocation);
			}
		}
		catch (Exception ex)
		{
			TXT(ex.Message);
			Debug.Log("ex" + ex.Message);
		}

		TXT("+ENSURE THAT FOLDER LOCATION EXISTS ");

		File.WriteAllBytes(myScreenshotLocation, bytes);

		TXT("REFRESHING= ");
	}

}
