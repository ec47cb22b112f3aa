using UnityEngine;

public class MenuController : MonoBehaviour {

	public static MenuController instance;

	public int totalLayerCounter; //layers of the album, read by MenuAlbum.SetLowestLayer

	void Awake()
	{
		// The most recently woken instance wins.
		instance = this;
	}
}
