/*
 * Represents a sticker both as a palette entry and as a placed copy on the canvas.
 * RecieveParams_Panel copies a palette entry's look from a source object, and SelectSticker clones
 * that source under the shared Contour, centres it on screen and hands it to StickerController. On
 * the canvas, SetStickerState toggles the delete child and the frame animator's "select" flag.
 * Update eases the sticker toward targetMoveTo while it is dragged, and applies two-finger pinch
 * scaling while it is in edit state.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickerItem : MonoBehaviour
{
    /// <summary>
    /// Shared by all stickers. Awake looks both up by name only while Contour is unset, so both
    /// objects must exist when the first sticker wakes.
    /// </summary>
    public static RectTransform Contour;
    public static RectTransform Background;

    public Image fillImage;
    public Image overlayImage;

    Animator animStickerFrame;
    public Sprite sprite;
    GameObject srcGo;

    public bool isColorEditable;

    Image StickerMainImage;

    public bool destroying;

    public enum StickerState
    {
        onPanel,
        onSceneIdle,
        onSceneEditNow,
        onSceneDragNow
    }

    public StickerState currentStickerState;

    GameObject DeleteCurrentSticker;

    private void Awake()
    {
        if (!Contour)
        {
            Contour = GameObject.Find("Contour").GetComponent<RectTransform>();
            Background = GameObject.Find("Background").GetComponent<RectTransform>();
        }

        // Matches itself and its descendants by name. The main image becomes both
        // StickerMainImage, which SetStickerColor recolours, and fillImage; the delete child is
        // hidden until edit state.
        foreach ( var i in  GetComponentsInChildren<Transform>())
        {
            if (i.name == "StickerFrame")
            {
                animStickerFrame = i.GetComponent<Animator>();
            }
            else if (i.name == "DeleteCurrentSticker")
                { DeleteCurrentSticker = i.gameObject;
                    DeleteCurrentSticker.SetActive(false);
                }
            else if (i.GetComponent<Image>() && i.name == "StickerMainImage")
            {
                StickerMainImage = i.GetComponent<Image>();
                fillImage = i.GetComponent<Image>();
            }
            else if (i.GetComponent<Image>() && i.name == "StickerMainImage_BG")
                overlayImage = i.GetComponent<Image>();

        }

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        switch (currentStickerState)
        {
            case StickerState.onPanel:

                break;
            case StickerState.onSceneIdle:

                break;
            case StickerState.onSceneEditNow:
                break;
            case StickerState.onSceneDragNow:
                    // A t of deltaTime*7 closes about 7·dt of the remaining gap each frame, about
                    // 11.7% at 60 fps, so the sticker trails the cursor smoothly; assigning the
                    // Vector2 result sets z to 0.
                    transform.position = Vector2.Lerp(transform.position, targetMoveTo, Time.deltaTime * 7);
                break;
            default: break;
        }

        // Pinching works only in edit state, not during a drag.
        if (currentStickerState == StickerState.onSceneEditNow && (Input.touchCount == 2))
        {

            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
            // The sign is flipped so that spreading the fingers is positive. With fingers 100 px
            // apart last frame and 120 px now: 100 - 120 = -20, flipped to 20, so the scale grows
            // by 0.2, clamped to the range 1 to 3.
            deltaMagnitudeDiff *= -1;

            float scaleFactor = transform.localScale.x;
            scaleFactor += (deltaMagnitudeDiff * 0.01f);
            scaleFactor = Mathf.Clamp(scaleFactor, 1f, 3f);

            // x and y both take the value derived from the current x scale; z is kept.
            transform.localScale = new Vector3(scaleFactor, scaleFactor, transform.localScale.z);
        }



    }


    Vector2 targetMoveTo;
    public void SetStickerState(StickerState _ss)
    {
        // On objects without a DeleteCurrentSticker child the call returns before
        // currentStickerState is stored, so their state never changes.
        if (DeleteCurrentSticker == null) return;

        currentStickerState = _ss;
        switch (currentStickerState)
        {
            case StickerState.onPanel:

                break;
            case StickerState.onSceneIdle:
                DeleteCurrentSticker.SetActive(false);
                animStickerFrame.SetBool("select", false);
                break;
            case StickerState.onSceneEditNow:
                DeleteCurrentSticker.SetActive(true);
                animStickerFrame.SetBool("select", true);
                break;
            // During a drag the delete child is hidden but the frame stays selected; edit state
            // shows both.
            case StickerState.onSceneDragNow:
                DeleteCurrentSticker.SetActive(false);
                animStickerFrame.SetBool("select", true);
                break;
            default: break;
        }
    }

    public void SetTargetPosition (Vector2 _target)
    {
        targetMoveTo = _target;
    }

    SpriteRenderer StickerMainImage_panel;
    SpriteRenderer StickerItemIMG_BG;

    /// <summary>
    /// Needs its own children StickerMainImage and StickerItemIMG_BG with SpriteRenderers, and the
    /// source's StickerMainImage and StickerMainImage_BG with Images; both sprites are copied, but
    /// only the main colour.
    /// </summary>
    public void RecieveParams_Panel(GameObject _srcGo)
    {
        srcGo = _srcGo;

        foreach (var i in GetComponentsInChildren<Transform>())
        {
            if (i.name == "StickerMainImage")
            {
                StickerMainImage_panel = i.GetComponent<SpriteRenderer>();
            }
            else if (i.name == "StickerItemIMG_BG")
            {
                StickerItemIMG_BG = i.GetComponent<SpriteRenderer>();
            }
        }

        foreach (var i in _srcGo.GetComponentsInChildren<RectTransform>())
        {
            if (i.name == "StickerMainImage")
            {
                fillImage = i.gameObject.GetComponent<Image>();
                StickerMainImage_panel.sprite = fillImage.sprite;
                StickerMainImage_panel.color = fillImage.color;
            }
            else if (i.name == "StickerMainImage_BG")
            {
                overlayImage = i.gameObject.GetComponent<Image>();
                StickerItemIMG_BG.sprite = overlayImage.sprite;
            }
        }

    }

    /// <summary>
    /// Requires RecieveParams_Panel to have set srcGo first. The clone is parented to Contour and
    /// placed at the world point under the screen centre, with z dropped by the Vector2 cast.
    /// </summary>
    public void SelectSticker()
    {

        GameObject _go = Instantiate(srcGo);
        _go.transform.parent = Contour.transform;
        _go.name = srcGo.name;
        _go.GetComponent<RectTransform>().position = (Vector2)Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * .5f, Screen.height * .5f));

        Debug.Log(srcGo.GetComponent<StickerItem>().isColorEditable);
        // isColorEditable is copied across explicitly. The clone is then idled so the controller's
        // SelectSticker, which only idles the previous sticker, can put it in edit state.
        _go.GetComponent<StickerItem>().isColorEditable = srcGo.GetComponent<StickerItem>().isColorEditable;
        _go.GetComponent<StickerItem>().SetStickerState(StickerItem.StickerState.onSceneIdle);

        StickerController.instance.SelectSticker(_go.GetComponent<StickerItem>());
    }

    public void SetStickerColor( ColorItem _ci )
    {
        // Uses the image found in Awake, so it relies on this sticker having a child named
        // StickerMainImage with an Image.
        StickerMainImage.color = _ci.col;
    }

}
