/*
 * A picture slot in the scene that shows a chosen image and frame, saves both choices in
 * PlayerPrefs under keys built from sceneElementNumber, and can send characters walking past.
 * Awake finds child parts by name and collects the scene's PlayerController objects.
 * TryLoadSavedImage and TryLoadSavedFrame restore the saved choices at startup. SetMainImage and
 * SetMainFrame instead animate a new object into place, fade out the previous one and save the
 * choice. A lock overlay is toggled by SetMeLocked and BuyElementSuccess.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class SceneElement : MonoBehaviour
{
    public SpriteRenderer currentMainImage;
    private GameObject currentGOMainImage;
    private GameObject currentGOMainFrame;
    private Transform FramePos;

    public Transform PlayerPos;
    
    public Transform spawnPoint;
    public Transform[] endPoint;

    private GameObject currentFrame;
    /// <summary>
    /// Forms the PlayerPrefs keys, so it must differ between elements. For example, 3 gives
    /// "SceneElement_3" and "SceneElement_3_frame".
    /// </summary>
    public int sceneElementNumber;
    private GalleryImageParams currentGalleryImageParams;
    public bool isElementLocked;

    private GameObject goLocker;
    
    public List<PlayerController> characters;

	void Awake ()
	{
        // Includes inactive children, so the Locker overlay is found while hidden.
        foreach (var item in GetComponentsInChildren<Transform>(true))
        {
            if (item.name == "MainImage")
            {
                currentMainImage = item.GetComponent<SpriteRenderer>();
            }

            else if (item.name == "FramePos")
            {
                FramePos = item;
            }
            else if (item.name == "PlayerPos")
            {
                PlayerPos = item;
            }
            else if (item.name == "Locker")
            {
                goLocker = item.gameObject;
            }
        }
        
        characters = new List<PlayerController>();
        //Get all characters
        characters.AddRange(FindObjectsOfType<PlayerController>());
	}

    public void TryLoadSavedImage()
    {
        if(PlayerPrefs.HasKey("SceneElement_" + sceneElementNumber))
        {
            // The saved value is the image path stored by SaveImage. The sprite is applied only
            // when loading returns one.
            var sprite = GalleryReader.instance.LoadImage(PlayerPrefs.GetString("SceneElement_" + sceneElementNumber));
            if(sprite)
            {
                currentMainImage.sprite = sprite;
            }
        }
    }
    internal void TryLoadSavedFrame()
    {
        if (PlayerPrefs.HasKey("SceneElement_" + sceneElementNumber + "_frame"))
        {
            SetMainFrame_Startup(PanelFrames.instance.LoadSavedFrame(PlayerPrefs.GetString("SceneElement_" + sceneElementNumber + "_frame")));
        }
        else
        {
            // With no saved frame, the element starts with the first frame PanelFrames provides.
            SetMainFrame_Startup(PanelFrames.instance.LoadFirstFrame());
            
        }
    }

    private void SaveImage(string _imageAdress)
    {
        PlayerPrefs.SetString("SceneElement_" + sceneElementNumber, _imageAdress);
    }

    private void SaveFrame(string _frameName)
    {
        PlayerPrefs.SetString("SceneElement_" + sceneElementNumber + "_frame", _frameName);
    }

    /// <summary>
    /// Set new texture to mainImage.
    /// </summary>
    /// <param name="_gip"></param>
	public void SetMainImage(GalleryImageParams _gip)
    {
        // Each choice gets a new object layered over the previous one. It glides toward the main
        // image's position and scales to one.
        GameObject go = new GameObject();
        go.transform.position = transform.position;
        go.AddComponent<SpriteRenderer>();
        go.GetComponent<SpriteRenderer>().sprite = _gip.currentSpriteImage;
        go.GetComponent<SpriteRenderer>().sortingOrder = currentMainImage.sortingOrder;
        go.transform.parent = transform;
        StartCoroutine(StaticParams.MoveToCorrectPlace(go.transform, currentMainImage.transform, 5f));
        StartCoroutine(StaticParams.Scale(go.transform, Vector3.one, 2f));

        // The path is saved at once, before the animation finishes.
        SaveImage(_gip.imagePath);
        
        Destroy(go.GetComponent<BoxCollider2D>());

        if (currentGOMainImage)
        {
            StartCoroutine(StaticParams.LerpColor(currentGOMainImage, 0));
        }

        // The previous image is faded and then removed after 6 seconds, which leaves time for the
        // fade.
        Destroy(currentGOMainImage, 6f);
        currentGOMainImage = go;



    }
    /// <summary>
    /// Set new texture to main frame
    /// </summary>
    /// <param name="fip"></param>
    internal void SetMainFrame(FrameItemParams fip)
    {
        GameObject go = Instantiate(fip.srcGoFrame);
        go.name = fip.srcGoFrame.name;
        go.transform.position = transform.position;
        // The frame is set to order 0 in its layer.
        StaticParams.SetOrderInLayer(go.transform, 0);
        go.transform.parent = transform;
        StartCoroutine(StaticParams.MoveToCorrectPlace(go.transform, transform, 5f));
        // A horizontal scale of 0.87 matches the size SetMainFrame_Startup gives the frame.
        StartCoroutine(StaticParams.Scale(go.transform, new Vector3(0.87f, 1f, 1f), 2f));

        SaveFrame(fip.srcGoFrame.name);

        Debug.Log("fip.srcGoFrame.name " + fip.srcGoFrame.name);
        Destroy(go.GetComponent<BoxCollider2D>());

        if (currentGOMainFrame)
        {
            StartCoroutine(StaticParams.LerpColor(currentGOMainFrame, 0));
        }

        Destroy(currentGOMainFrame, 6f);
        currentGOMainFrame = go;
    }
    /// <summary>
    /// Only for start of game
    /// </summary>
    /// <param name="_srcGoFrame"></param>
    private void SetMainFrame_Startup(GameObject _srcGoFrame)
    {
        GameObject go = Instantiate(_srcGoFrame);
        go.name = _srcGoFrame.name;

        go.transform.position = _srcGoFrame.transform.position;
        go.transform.parent = transform;
        // Ends at this element's position with the same 0.87 horizontal scale, without animation
        // or saving.
        go.transform.position = transform.position;
        go.transform.localScale = new Vector3(0.87f, 1f, 1f);
        Destroy(go.GetComponent<BoxCollider2D>());
        currentGOMainFrame = go;
    }

    public void SpawnCharacters()
    {
        
        StartCoroutine(WaitForEndPoint());
    }


    /// <summary>
    /// Runs two rounds one second apart, so endPoint needs at least two entries. Each round takes
    /// the first non-busy, non-player character in the order Shuffle gives, moves it to spawnPoint
    /// and walks it to that round's end point. If no character is free, the round passes without a
    /// spawn.
    /// </summary>
    IEnumerator WaitForEndPoint()
    {
        //Get point
        int endPointIndex = 0;
        while (endPointIndex < 2)
        {
            //Random shuffle
            foreach (PlayerController pc in characters.Shuffle())
            {
                if (!pc.isBusy)
                {
                    if (pc.playerType != PlayerType.player)
                    {
                        Debug.Log("player name: " + pc.name);
                        pc.transform.position = spawnPoint.position;
                        pc.isBusy = true;
                        pc.Walk(endPoint[endPointIndex].position);
                        break;
                    }
                }
                
            }
            yield return new WaitForSeconds(1f);
            endPointIndex++;
        }
        
    }

    public void SetMeLocked()
    {
        // The flag and the overlay change together. BuyElementSuccess undoes both.
        isElementLocked = true;
        goLocker.SetActive(true);
    }

    public void SetText()
    {
        // Shows the element number in the first TextMesh found among the children.
        GetComponentInChildren<TextMesh>().text = sceneElementNumber.ToString();
    }

    public void BuyElementSuccess()
    {
        goLocker.SetActive(false);
        isElementLocked = false;
    }
}
