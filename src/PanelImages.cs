/*
 * Builds a scrollable grid of image slots from a list of gallery images, then turns a tap on a
 * slot into a selection event. InitPanel picks one of two builds by isUI. Each build finds a
 * template row by child name, clones it until there is one row per imagesInLine images, and hands
 * the images to the slots in order. Slots left over are destroyed in the simple build and switched
 * off in the UI build. ShowPanelImages opens the panel and, after a short delay, lets Update read
 * taps. Picks and dismissals end in HidePanelContent and are reported through the static events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class PanelImages : MonoBehaviour
{

    /// <summary>
    /// Set to hidden by HidePanelContent. It becomes shown only through the ShowPanel coroutine,
    /// and Update reads taps only in that state.
    /// </summary>
    public PanelState currentPanelState;

    /// <summary>
    /// Invoked directly by SelectImageClick with the tapped slot, so at least one handler must be
    /// subscribed before a slot can be tapped.
    /// </summary>
    public static event SelectImage OnSelectImage;
    public delegate void SelectImage(GalleryImageParams p);

    /// <summary>
    /// Invoked by the close button listener wired in InitUIPanel and RebuildUIPanel, just before
    /// the panel hides. It also needs a subscriber.
    /// </summary>
    public static event ClosePanelNoChoice OnClosePanelNoChoice;
    public delegate void ClosePanelNoChoice();

    public enum PanelState
    {
        hidden,
        goingToShow,
        shown
    }
    /// <summary>
    /// Assigned in Awake, so it refers to whichever PanelImages woke last.
    /// </summary>
    public static PanelImages instance;
    /// <summary>
    /// Chooses InitUIPanel over InitSimplePanel. When false, HidePanelContent and ShowPanelImages
    /// also go through PanelAlign's static panel calls.
    /// </summary>
    public bool isUI;
    //These variables are only for not UI
    private GameObject srcAndFirstContentLine;
    /// <summary>
    /// Parent of every row. It is found by the exact child name "Content", and clones are
    /// reparented under it.
    /// </summary>
    private Transform trContent;
    private ScrollBase scrollBase;
    private PanelAlign myPanelAlign;

    //For UI Panel
    private List<GameObject> list_contentLines;
    /// <summary>
    /// Found by name only in the UI builds. In the simple build it stays null, and the null checks
    /// in HidePanelContent and ShowPanelImages skip it.
    /// </summary>
    private GameObject PanelImageObj;

    /// <summary>
    /// Slots per row. The template row must hold at least this many slots for every image to get
    /// one.
    /// </summary>
    public int imagesInLine = 3;
    /// <summary>
    /// Both components are looked up on this same GameObject. InitSimplePanel calls scrollBase
    /// directly, while show and hide skip it when it is absent.
    /// </summary>
    private void Awake()
    {
        instance = this;
        scrollBase = GetComponent<ScrollBase>();
        myPanelAlign = GetComponent<PanelAlign>();
    }
    //Called from GalleryController
    public void InitPanel(List<GalleryImageParams> _list_images)
    {
        if (isUI)
        {
            InitUIPanel(_list_images);
        }
        else
        {
            InitSimplePanel(_list_images);
        }
    }
    /// <summary>
    /// Filled only by InitSimplePanel, with children whose names contain "ImgMaskDown". These
    /// objects are switched on and off together with the panel.
    /// </summary>
    private List<GameObject> list_ImgMaskDown = new List<GameObject>();
    private void InitSimplePanel(List<GalleryImageParams> _list_images)
    {
        // Only active children are scanned here. A later match overwrites an earlier one, so the
        // template must be the only active object named exactly "ContentLine".
        foreach (Transform item in GetComponentsInChildren<Transform>())
        {
            if (item.name == "ContentLine")
            {
                srcAndFirstContentLine = item.gameObject;
            }
            else if (item.name == "Content")
            {
                trContent = item;
            }
            else if (item.name.Contains("ImgMaskDown"))
            {
                list_ImgMaskDown.Add(item.gameObject);
            }
        }

        //Main panel is not active until first open
        HidePanelContent();

        // Row count is the image count divided by imagesInLine, rounded up. With 7 images and 3
        // per line this gives 2.33, which the next step raises to 3. With 6 images it is exactly 2
        // and stays.
        float contentLinesCount = (float)_list_images.Count / imagesInLine;

        // The int cast truncates, so a value above its integer part means a partial last row. The
        // cast in the assignment keeps the result whole.
        if (contentLinesCount > (int)contentLinesCount)
            contentLinesCount = (int)(contentLinesCount + 1);

        // The template already serves as the first row, so only rows − 1 clones are made. For 3
        // rows, i takes 0 and 1. Zero images makes no clones.
        for (int i = 0; i < (contentLinesCount - 1); i++)
        {
            GameObject go = Instantiate(srcAndFirstContentLine, new Vector2(srcAndFirstContentLine.transform.position.x,
                                                                         srcAndFirstContentLine.transform.position.y - 2f),
                                                                        Quaternion.identity);
            // Assigning parent keeps the world position, so each clone stays 2 units below the
            // template until the content layout moves it.
            go.transform.parent = trContent;
        }

        // Slots are gathered after cloning, in hierarchy order, and image i goes to slot i. Only
        // active slots are found here.
        GalleryImageParams[] mas_gip = trContent.GetComponentsInChildren<GalleryImageParams>();

        for (int i = 0; i < _list_images.Count; i++)
        {
            mas_gip[i].RecieveParams(_list_images[i]);
        }

        foreach (var item in mas_gip)
        {
            // Any slot not marked isPlaceUsedInTable after the fill is destroyed here. The UI
            // builds only switch such slots off.
            if (!item.isPlaceUsedInTable)
            {
                Destroy(item.gameObject);
            }
        }
        // ScrollBase registers the final set of items and starts with them hidden, matching the
        // hidden panel.
        scrollBase.InitItems();
        scrollBase.ShowHideItems(false);
    }


    /// <summary>
    /// UI variant, and it may run again: clones from the previous call are destroyed and the
    /// template slots are cleared with NullMe so old images do not linger. Unused slots are only
    /// switched off, so NullMe can bring the template's back.
    /// </summary>
    private void InitUIPanel(List<GalleryImageParams> _list_images)
    {
        //Destroy created contentlines previously

        if (list_contentLines != null && list_contentLines.Count > 0)
        {
            // Destroy takes effect at frame end. Detaching first takes the old rows out of
            // trContent at once, so the scans later in this same call do not see them.
            foreach (var item in list_contentLines)
            {
                item.transform.parent = null;
                Destroy(item);
            }
            list_contentLines.Clear();
        }


        // Includes inactive children, so the template and PanelImageObj are found even while the
        // panel is hidden. The template's slots are cleared with NullMe before refilling.
        foreach (Transform item in GetComponentsInChildren<Transform>(true))
        {
            if (item.name == "ContentLine")
            {
                srcAndFirstContentLine = item.gameObject;
                foreach (var item2 in srcAndFirstContentLine.GetComponentsInChildren<GalleryImageParams>(true))
                {
                    item2.NullMe();
                }

            }
            else if (item.name == "Content")
            {
                trContent = item;
            }
            else if (item.name == "PanelImageObj")
            {
                PanelImageObj = item.gameObject;
            }

            else if (item.name == "ButtonClosePanel")
            {
                Button but = item.GetComponent<Button>();
                // Clearing listeners first means a repeated build leaves one handler, so a single
                // click raises OnClosePanelNoChoice once.
                but.onClick.RemoveAllListeners();
                but.onClick.AddListener(delegate 
                    {
                        OnClosePanelNoChoice();
                        HidePanelContent();
                    });
            }
        }

        // Same rounding up as in InitSimplePanel: 10 images at 3 per line gives 4 rows, so 3
        // clones.
        float contentLinesCount = (float)_list_images.Count / imagesInLine;

        if (contentLinesCount > (int)contentLinesCount)
            contentLinesCount = (int)(contentLinesCount + 1);

        // A fresh list that holds only this call's clones, so the next call can destroy exactly
        // those.
        list_contentLines = new List<GameObject>();
        for (int i = 0; i < (contentLinesCount - 1); i++)
        {
            GameObject go = Instantiate(srcAndFirstContentLine, new Vector2(srcAndFirstContentLine.transform.position.x,
                                                                         srcAndFirstContentLine.transform.position.y - 2f),
                                                                        Quaternion.identity);
            go.transform.parent = trContent;
            // Reparenting keeps world scale, which would alter the clone's local scale under a
            // scaled canvas. Resetting to one matches the template.
            go.transform.localScale = Vector3.one;
            list_contentLines.Add(go);
        }

        // Includes inactive slots, so slots switched off by an earlier build are reused and
        // refilled.
        GalleryImageParams[] mas_gip = trContent.GetComponentsInChildren<GalleryImageParams>(true);

        for (int i = 0; i < _list_images.Count; i++)
        {
            mas_gip[i].RecieveParams(_list_images[i]);
        }

        foreach (var item in mas_gip)
        {
            if (!item.isPlaceUsedInTable)
            {
                // Switched off rather than destroyed, so NullMe in a later build can clear and
                // reuse the template's slots.
                item.gameObject.SetActive(false);
            }
        }

        // The panel object ends hidden. ShowPanelImages switches it back on.
        PanelImageObj.SetActive(false);
    }

    //Not simple panel only
    public void RebuildUIPanel(List<GalleryImageParams> _list_images)
    {
        // Like InitUIPanel, but earlier clones are found by their "(Clone)" name instead of
        // through list_contentLines. They are destroyed only at frame end, so they stay in the
        // hierarchy during this call.
        foreach (Transform item in GetComponentsInChildren<Transform>(true))
        {
            if (item.name == "ContentLine")
            {
                srcAndFirstContentLine = item.gameObject;
                foreach (var item2 in srcAndFirstContentLine.GetComponentsInChildren<GalleryImageParams>(true))
                {
                    item2.NullMe();
                }
            }
            else if (item.name == "ContentLine(Clone)")
            {
                Destroy(item.gameObject);
            }
            else if (item.name == "Content")
            {
                trContent = item;
            }
            else if (item.name == "PanelImageObj")
            {
                PanelImageObj = item.gameObject;
            }
            else if (item.name == "ButtonClosePanel")
            {
                Button but = item.GetComponent<Button>();
                but.onClick.RemoveAllListeners();
                but.onClick.AddListener(delegate 
                    {
                        OnClosePanelNoChoice();
                        HidePanelContent();
                    });
            }
        }

        float contentLinesCount = (float)_list_images.Count / imagesInLine;

        if (contentLinesCount > (int)contentLinesCount)
            contentLinesCount = (int)(contentLinesCount + 1);

        list_contentLines = new List<GameObject>();
        for (int i = 0; i < (contentLinesCount - 1); i++)
        {
            GameObject go = Instantiate(srcAndFirstContentLine, new Vector2(srcAndFirstContentLine.transform.position.x,
                                                                         srcAndFirstContentLine.transform.position.y - 2f),
                                                                        Quaternion.identity);
            go.transform.parent = trContent;
            go.transform.localScale = Vector3.one;
            // A clone copies the template's active state, so it is switched on explicitly in case
            // the template is currently inactive.
            go.SetActive(true);
            list_contentLines.Add(go);
        }

        // Collects active slots only, including those in old clones still awaiting destruction.
        // The switch-off pass at the end walks this array.
        GalleryImageParams[] mas_gip = trContent.GetComponentsInChildren<GalleryImageParams>();

        // The fill list is built from the template and this call's new rows only, so images never
        // land in the old clones being destroyed. Template slots come first, then each new row in
        // order.
        List<GalleryImageParams> mas_gip_new = new List<GalleryImageParams>();
        mas_gip_new.AddRange(srcAndFirstContentLine.GetComponentsInChildren<GalleryImageParams>());

        foreach (var item in list_contentLines)
        {
            mas_gip_new.AddRange(item.GetComponentsInChildren<GalleryImageParams>());
        }

        Debug.Log("mas_gip " + mas_gip_new.Count);
        for (int i = 0; i < _list_images.Count; i++)
        {
            mas_gip_new[i].RecieveParams(_list_images[i]);
        }

        foreach (var item in mas_gip)
        {
            if (!item.isPlaceUsedInTable)
            {
                item.gameObject.SetActive(false);
            }
        }
    }


	void Start ()
	{
		
	}
    //Dont called now
    public void ClearAllContentLines()
    {
        // Needs an earlier UI build, since list_contentLines is created only there.
        for (int i = 0; i < list_contentLines.Count; i++)
        {
            Destroy(list_contentLines[i]);
        }
        list_contentLines.Clear();
    }
    /// <summary>
    /// World position at mouse press. It is compared on release to tell a tap from a drag.
    /// </summary>
    private Vector2 startClickPos;
    private bool isSelectDone;
	// Update is called once per frame
	void Update ()
    {
        // Taps are read only while the gallery is in its PanelImages state and this panel is fully
        // shown. Taps in the first 0.3 s after opening are therefore ignored.
        if (GalleryController.instance.currentSceneState == GalleryController.SceneState.PanelImages)
        {
            if (currentPanelState == PanelState.shown)
            {
                
                if (Input.GetMouseButtonDown(0))
                {
                    startClickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                }

                if (Input.GetMouseButtonUp(0))
                {
                    bool isDeletePressed = false;
                    Vector2 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // A release within 0.5 world units of the press counts as a tap. Longer moves
                    // do nothing here.
                    if (Vector2.Distance(startClickPos, clickPos) < 0.5f)
                    {

                        Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        // A 2D raycast with zero direction returns every collider under the point,
                        // so stacked colliders are all checked.
                        RaycastHit2D[] hits = Physics2D.RaycastAll(worldPos, Vector2.zero);

                        if (hits != null)
                        {
                            foreach (var item in hits)
                            {
							    if(item.collider)
								{
                                // Each hit that carries GalleryImageParams raises OnSelectImage
                                // and hides the panel.
                                if(item.collider.GetComponent<GalleryImageParams>())
                                {
                                    Debug.Log("item.collider.GetComponent<GalleryImageParams>()");
                                    SelectImageClick(item.collider.GetComponent<GalleryImageParams>());
                                }
                                // A hit on an object named ImageCloseButton only sets this flag.
                                // It keeps the tap from closing the panel below.
                                if (item.collider.name == "ImageCloseButton" && !isDeletePressed)
                                {
                                    Debug.Log("isDeletePressed = true");
                                    isDeletePressed = true;
                                }
							}
                            }
                        }

                        // isSelectDone is false here unless set elsewhere. So any tap that missed
                        // an ImageCloseButton sends the scene back to main and hides the panel,
                        // including right after a slot was picked above.
                        if (!isSelectDone && !isDeletePressed)
                        {
                            Debug.Log("isSelectDone");
                            GalleryController.instance.SetSceneState(GalleryController.SceneState.main);
                            HidePanelContent();
                        }
                        else
                        {
                            isSelectDone = false;
                        }

                    }
                }
            }
        }
	}
    private void SelectImageClick(GalleryImageParams _gip)
    {
        // Raises the selection first and hides afterwards, so handlers run while the panel state
        // is still shown.
        OnSelectImage(_gip);
        HidePanelContent();
    }
    private void HidePanelContent()
    {
        // Works for either build. Each optional part is null-checked, and the simple build also
        // hides through PanelAlign.
        currentPanelState = PanelState.hidden;
        if (scrollBase)
            scrollBase.ShowHideItems(false);

        if (PanelImageObj)
            PanelImageObj.SetActive(false);

        if (!isUI)
        {
            PanelAlign.HideAllPanels();
        }
        foreach (var item in list_ImgMaskDown)
        {
            item.SetActive(false);
        }
    }
    //Called from GalleryController
    public void ShowPanelImages()
    {
        // The visuals switch on at once, but the state becomes shown only after ShowPanel's 0.3 s
        // wait.
        StartCoroutine(ShowPanel());
        if (PanelImageObj)
            PanelImageObj.SetActive(true);

        if (!isUI)
        {
            // Passes this GameObject's name to PanelAlign, so that name must be the one PanelAlign
            // knows the panel by.
            PanelAlign.ShowPanel(name);
        }
        if (scrollBase)
            scrollBase.ShowHideItems(true);

        foreach (var item in list_ImgMaskDown)
        {
            item.SetActive(true);
        }
    }

    private IEnumerator ShowPanel()
    {
        // Delay before Update starts accepting taps on the opened panel.
        yield return new WaitForSeconds(0.3f);
        currentPanelState = PanelState.shown;
    }
}
