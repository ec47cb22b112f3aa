/*
 * Drives sticker editing from mouse input every frame. A click raycasts the cursor point and
 * either selects an idle sticker it hits or deselects the current one when nothing relevant is
 * hit. Holding the button near the click point for more than 0.05 s switches from editNow to
 * dragNow. From then on UpdateDrag feeds the cursor position to the sticker each frame until
 * release, or until a Button collider under the cursor returns it to editNow. A five-second
 * countdown, restarted on selection, on clicks and while dragging, fades and destroys the selected
 * sticker when it runs out.
 */
using UnityEngine;

public class StickerController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so if more than one controller exists the last one to wake is the one
    /// StickerItem.SelectSticker reaches.
    /// </summary>
    public static StickerController instance;

    /// <summary>
    /// editNow means a sticker is selected and can be dragged, pinched or recoloured; dragNow means
    /// it is following the cursor.
    /// </summary>
    public enum StickerControllerState
    {
        disabled,
        enabled,

        editNow,
        dragNow,
        scaleNow

    }

    public StickerControllerState   currentStickerControllerState;
    public StickerItem              currentActiveStickerItem;
    /// <summary>
    /// When true, Update counts timeToDestroy down. SelectSticker sets it, and the expiry and
    /// delete paths clear it.
    /// </summary>
    bool                            timer;
    /// <summary>
    /// Seconds left before the selected sticker is removed. It is reset to 5 on selection, on
    /// clicking any sticker and on every drag frame, so a sticker times out only after five seconds
    /// without such interaction.
    /// </summary>
    public float                    timeToDestroy;


    private void Awake()
    {
        instance = this;

    }

    // Update is called once per frame
    void Update()
    {

        if (currentActiveStickerItem != null )
            if (timer)
            {
                timeToDestroy -= Time.deltaTime;
                if (timeToDestroy < 0) {

                    // Marking destroying stops new drags from starting, and the disabled collider
                    // keeps the dying sticker from being clicked during its 2-second delayed
                    // Destroy.
                    currentActiveStickerItem.destroying = true;
                    currentActiveStickerItem.GetComponent<BoxCollider2D>().enabled = false;
                    Painter.instance.BakeStickers(false);
                    StartCoroutine(StaticParams.LerpColorCanvasImage(currentActiveStickerItem.gameObject, 0f, 4));
                    Destroy( currentActiveStickerItem.gameObject, 2 );
                    PanelAlign.HideAllPanels();
                    // Clearing the flag keeps this block from running again on the frames before
                    // the object is actually destroyed.
                    timer = false;
                }
            }

        if (Input.GetMouseButtonDown(0))
        {
            // Anchor for the hold check below: a hold becomes a drag only while the cursor stays
            // within 0.5 world units of this point.
            clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            {
                Vector3 wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // A zero direction makes RaycastAll a point test that returns every 2D collider
                // under the cursor, so a button, a sticker and a colour swatch can all be seen in
                // one click.
                RaycastHit2D[] hitr = Physics2D.RaycastAll(wp, Vector2.zero);

                bool _doNotDoNext = false;
                bool _doNotDoNext_Color = false;
                StickerItem _si = null;
                if (hitr != null)
                {
                    foreach (RaycastHit2D hit in hitr)
                    {
                        if (hit.collider)
                        {
                            // Any collider whose name contains "Button" blocks selection for this
                            // click, even if a sticker also lies under it; if several stickers
                            // overlap, the last one in hit order ends up in _si.
                            if (hit.collider.name.Contains("Button"))
                            {
                                _doNotDoNext = true;
                            }
                            else if (hit.collider.GetComponent<StickerItem>())
                            {
                                _si = hit.collider.GetComponent<StickerItem>();
                                timeToDestroy = 5f;

                            }
                            else if (hit.collider.name == "DeleteCurrentSticker")
                            {
                                StartCoroutine(StaticParams.LerpColorCanvasImage(currentActiveStickerItem.gameObject, 0f, 4));
                                Destroy(currentActiveStickerItem.gameObject, 2);
                                PanelAlign.HideAllPanels();
                                timer = false;
                            }
                            // A ColorItem hit only suppresses the deselect below, so picking a
                            // colour leaves the current sticker selected for SetColor.
                            if (hit.collider.GetComponent<ColorItem>())
                            {
                                _doNotDoNext_Color = true;
                            }
                        }
                    }
                }
                // A hit sticker is selected only if it is idle; pressing on the already selected
                // sticker (in edit state) changes nothing here, which lets the press go on into a
                // drag.
                if (!_doNotDoNext && _si != null)
                {
                    if (_si.currentStickerState == StickerItem.StickerState.onSceneIdle)
                        SelectSticker(_si);
                }
                else
                {
                    if (!_doNotDoNext_Color)
                    {
                        if (currentActiveStickerItem)
                            currentActiveStickerItem.SetStickerState(StickerItem.StickerState.onSceneIdle);
                        currentStickerControllerState = StickerControllerState.enabled;
                        clickHoldTimer = 0;
                    }
                }

            }

        }

        if (Input.GetMouseButton(0)) {
            // Only editNow can start a drag; the dragNow case just keeps adding to the hold timer.
            if ((currentStickerControllerState == StickerControllerState.editNow ||
                currentStickerControllerState == StickerControllerState.dragNow))
            {
                clickHoldTimer += Time.deltaTime;
                // At 60 fps each frame adds about 0.0167 s, so roughly the fourth held frame
                // passes 0.05 s; if the cursor has by then moved 0.5 units or more from clickPos,
                // no drag starts.
                if (clickHoldTimer > .05f)
                {
                    if (Vector2.Distance(clickPos, Camera.main.ScreenToWorldPoint(Input.mousePosition)) < .5f)
                    {

                        if (currentStickerControllerState == StickerControllerState.editNow && !currentActiveStickerItem.destroying)
                        {
                            StartDrag(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                        }


                    }

                }
            }
        }

        // Runs every frame but acts only in dragNow, and before the release check, so the frame of
        // release still moves the target once.
        UpdateDrag();

        if (Input.GetMouseButtonUp(0)) {
            clickHoldTimer = 0;
            CancelDrag();
        }

    }


    Vector2 clickPos;
    float   clickHoldTimer;
    /// <summary>
    /// Idles the previous sticker, puts the new one in onSceneEditNow, restarts the five-second
    /// timer and switches Painter.instance.paint off.
    /// </summary>
    public void SelectSticker(StickerItem _si)
    {

        if (currentActiveStickerItem)
            currentActiveStickerItem.SetStickerState(StickerItem.StickerState.onSceneIdle);

        currentActiveStickerItem = _si;
        currentActiveStickerItem.SetStickerState(StickerItem.StickerState.onSceneEditNow);

        PanelAlign.HideAllPanels();

        currentStickerControllerState = StickerControllerState.editNow;



        timer = true;
        timeToDestroy = 5f;
        Painter.instance.paint = false;
    }

    /// <summary>
    /// The target is set before the state change, so the sticker's first lerp heads for the cursor
    /// and not for an older target.
    /// </summary>
    void StartDrag (Vector2 _mousePos)
    {
        currentStickerControllerState = StickerControllerState.dragNow;
        currentActiveStickerItem.SetTargetPosition(_mousePos);
        currentActiveStickerItem.SetStickerState(StickerItem.StickerState.onSceneDragNow);
    }
    void UpdateDrag()
    {

        if (currentStickerControllerState == StickerControllerState.dragNow && currentActiveStickerItem)
        {
            Vector3 wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hitr = Physics2D.RaycastAll(wp, Vector2.zero);

            if (hitr != null)
            {
                foreach (RaycastHit2D hit in hitr)
                {
                    // Hovering a Button collider ends the drag at once and returns before the
                    // target is updated, so the sticker stops short of the button.
                    if (hit.collider )
                        if (hit.collider.name.Contains("Button"))
                    {
                            CancelDrag();
                            return;
                    }
                }
            }

            timeToDestroy = 5f;
            currentActiveStickerItem.SetTargetPosition(wp);

        }
    }
    /// <summary>
    /// Called on release and from UpdateDrag; it acts only in dragNow and returns to editNow, which
    /// shows the delete child again.
    /// </summary>
    void CancelDrag ()
    {
        if (currentStickerControllerState == StickerControllerState.dragNow)
        {
            clickPos = Vector2.zero;
            clickHoldTimer = 0;
            currentStickerControllerState = StickerControllerState.editNow;

            currentActiveStickerItem.SetStickerState(StickerItem.StickerState.onSceneEditNow);
        }
    }



    /// <summary>
    /// Recolours only while a sticker is in editNow and marked isColorEditable; in any other case
    /// the call does nothing.
    /// </summary>
    public void SetColor(ColorItem _ci)
    {
        if (currentStickerControllerState == StickerControllerState.editNow)
        {
            if (currentActiveStickerItem.isColorEditable)
            {

                currentActiveStickerItem.SetStickerColor(_ci);


            }
        }
    }


}
