/*
 * Builds a grid of frame choices from every prefab in the Resources "Frames" folder and raises
 * OnSelectFrame when one is tapped. Start picks the sprite-based InitPanel or the UI InitPanelUI
 * from isUI. Both clone a template ContentLine for each extra row, give one prefab to each
 * FrameItemParams slot in order, and destroy slots left unused. ShowPanelFrames reveals the
 * content and marks it shown after 0.3 s; only then does Update accept taps. Hiding the content
 * also hides every PanelAlign not flagged isNeverHide.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class PanelFrames : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the last PanelFrames to wake is the one other code reaches.
	/// </summary>
	public static PanelFrames instance;
	public PanelState currentPanelState;
	private GameObject srcAndFirstContentLine;
	private Transform trContent;
	private ScrollBase scrollBase;
	/// <summary>
	/// Raised with the tapped item's FrameItemParams, just before the content hides.
	/// </summary>
	public static event SelectFrame OnSelectFrame;
	public delegate void SelectFrame (FrameItemParams fip);

	public static event ClosePanelNoChoice OnClosePanelNoChoice;
	public delegate void ClosePanelNoChoice ();

	private List<GameObject> src_list_Frames;
	private PanelAlign myPanelAlign;

	public enum PanelState
	{
		hidden,
		goingToShow,
		shown,
	}

	public Material matDefault;
	public Material matMaskUp;

	public bool isUI;
	private GameObject PanelFramesObj;

	private void Awake ()
	{
		instance = this;
		scrollBase = GetComponent<ScrollBase> ();
		// The load order sets the slot order, and element 0 is the fallback for LoadSavedFrame and
		// LoadFirstFrame.
		src_list_Frames = new List<GameObject> (Resources.LoadAll <GameObject> ("Frames"));
		myPanelAlign = GetComponent<PanelAlign> ();
		Debug.Log (src_list_Frames.Count);
	}

	private void Start() {
		if (isUI) {
			InitPanelUI ();
		} else {
			InitPanel ();
		}
	}

	public int imagesInLine = 2;
	private List<GameObject> list_ImgMaskDown = new List<GameObject>();

	public void InitPanel ()
	{
		foreach (Transform tr in GetComponentsInChildren<Transform>()) {
			if (tr.name == "ContentLine") {
				srcAndFirstContentLine = tr.gameObject;
			} else if (tr.name == "Content") {
				trContent = tr;
			} else if (tr.name.Contains ("ImgMaskDown")) {
				list_ImgMaskDown.Add (tr.gameObject);
			}
		}			
		HidePanelContent ();

		// Row count rounded up: 5 frames at 2 per row give 2.5, so 3 rows; 4 frames give exactly
		// 2. The loop makes one clone fewer because the template is already the first row.
		float linesAmount = (float)src_list_Frames.Count / imagesInLine;
		if (linesAmount > (int)linesAmount) {
			linesAmount = (int)(linesAmount + 1);
		}
		for (int i = 0; i < linesAmount - 1; i++) {			
			GameObject newContentLine = Instantiate (srcAndFirstContentLine, new Vector2 (srcAndFirstContentLine.transform.position.x,
				srcAndFirstContentLine.transform.position.y - 2), Quaternion.identity);
			newContentLine.transform.parent = trContent;
		}
		// The i-th frame fills the i-th slot found. Slots reporting isPlaceUsedInTable false are
		// then destroyed, such as the sixth slot when 5 frames fill 3 rows of 2.
		FrameItemParams[] ar_fip = trContent.GetComponentsInChildren<FrameItemParams> ();
		for (int i = 0; i < src_list_Frames.Count; i++) {
			ar_fip [i].RecieveParams (src_list_Frames [i]);
		}
		foreach (FrameItemParams fip in ar_fip) {
			if (!fip.isPlaceUsedInTable) {
				Destroy (fip.gameObject);	
			}
		}
		// Sprites start with the mask material, and the scroll items stay hidden until
		// ShowPanelFrames.
		SetMaterial (trContent, matMaskUp);
		scrollBase.InitItems ();
		scrollBase.ShowHideItems (false);
	}

	public void InitPanelUI ()
	{
		// Searches inactive children too, unlike InitPanel, so PanelFramesObj and the close button
		// are found even while disabled.
		foreach (Transform tr in GetComponentsInChildren<Transform>(true)) {
			if (tr.name == "ContentLine") {
				srcAndFirstContentLine = tr.gameObject;
			} else if (tr.name == "Content") {
				trContent = tr;
			} else if (tr.name == "PanelFramesObj") {
				PanelFramesObj = tr.gameObject;
			} else if (tr.name == "ButtonClosePanel") {
				// Closing this way raises OnClosePanelNoChoice before the content hides.
				tr.GetComponent<Button> ().onClick.AddListener (delegate {
					OnClosePanelNoChoice ();
					HidePanelContent ();
				});
			}
		}			

		float linesAmount = (float)src_list_Frames.Count / imagesInLine;
		if (linesAmount > (int)linesAmount) {
			linesAmount = (int)(linesAmount + 1);
		}
		for (int i = 0; i < linesAmount - 1; i++) {			
			GameObject newContentLine = Instantiate (srcAndFirstContentLine, new Vector2 (srcAndFirstContentLine.transform.position.x,
				srcAndFirstContentLine.transform.position.y - 2), Quaternion.identity);
			newContentLine.transform.parent = trContent;
			// Setting transform.parent keeps world scale, which changes localScale under a scaled
			// parent. Resetting it to one keeps the cloned rows at the template's scale.
			newContentLine.transform.localScale = Vector3.one;
		}
		FrameItemParams[] ar_fip = trContent.GetComponentsInChildren<FrameItemParams> ();
		for (int i = 0; i < src_list_Frames.Count; i++) {
			ar_fip [i].RecieveParamsUI (src_list_Frames [i]);
		}
		foreach (FrameItemParams fip in ar_fip) {
			if (!fip.isPlaceUsedInTable) {
				Destroy (fip.gameObject);	
			}
		}
		PanelFramesObj.SetActive (false);
	}

	private Vector2 startClickPos;
	private bool isSelectDone;

	private void Update ()
	{
		if (GalleryController.instance.currentSceneState == GalleryController.SceneState.PanelFrames && currentPanelState == PanelState.shown) {
			if (Input.GetMouseButtonDown (0)) {
				startClickPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			}
			// A release within 0.5 world units of the press counts as a tap, so drags do not
			// select. A zero-direction raycast returns the colliders under the point, and each hit
			// with FrameItemParams triggers a selection.
			if (Input.GetMouseButtonUp (0) && Vector2.Distance (startClickPos, Camera.main.ScreenToWorldPoint (Input.mousePosition)) < 0.5f) {
				Vector3 touchDownWorld = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				RaycastHit2D[] hits = Physics2D.RaycastAll (touchDownWorld, Vector2.zero);
				if (hits != null) {
					foreach (RaycastHit2D hit in hits) {
						if (hit.collider && hit.collider.GetComponent<FrameItemParams> ()) {
							isSelectDone = true;
							SelectFrameClick (hit.collider.GetComponent<FrameItemParams> ());
						}
					}
				}
			}
		}
	}

	private void SelectFrameClick (FrameItemParams _fip)
	{
		OnSelectFrame (_fip);
		HidePanelContent ();

		// Random.Range with ints excludes the maximum, so one of the four keys is chosen, and the
		// talk starts after a 0.5 s delay.
		string[] ar_s = new string[] {
			"hp-24",
			"hp-25",
			"hp-26",
			"hp-27"
		};
		StartCoroutine (GalleryController.instance.TalkDelayed (ar_s [UnityEngine.Random.Range (0, ar_s.Length)], 0.5f));
	}

	/// <summary>
	/// The null checks let this path serve both setups: scrollBase belongs to the sprite version
	/// and PanelFramesObj to the UI one.
	/// </summary>
	private void HidePanelContent ()
	{
		currentPanelState = PanelState.hidden;
		PanelAlign.HideAllPanels ();
		foreach (GameObject go in list_ImgMaskDown) {
			go.SetActive (false);
		}

		if (scrollBase) {
			scrollBase.ShowHideItems (false);
		}
		if (PanelFramesObj) {
			PanelFramesObj.SetActive (false);
		}
	}

	/// <summary>
	/// The state turns shown only when the coroutine ends, so Update ignores clicks for the first
	/// 0.3 s.
	/// </summary>
	public void ShowPanelFrames ()
	{		
		StartCoroutine (ShowPanel ());
		if (PanelFramesObj) {
			PanelFramesObj.SetActive (true);
		}

		if (scrollBase) {
			scrollBase.ShowHideItems (true);
		}

		foreach (GameObject go in list_ImgMaskDown) {
			go.SetActive (true);
		}
	}

	/// <summary>
	/// Matches by prefab name and otherwise logs an error and returns the first frame. Indexing
	/// element 0 throws if the folder held no prefabs.
	/// </summary>
	public GameObject LoadSavedFrame (string _frameName)
	{
		foreach (GameObject go in src_list_Frames) {
			if (go.name == _frameName) {
				return go;
			}
		}
		Debug.LogError ("Сохранённая рамка есть, но не найдена в массиве: " + _frameName);
		return src_list_Frames [0];
	}

	public GameObject LoadFirstFrame ()
	{
		return src_list_Frames [0];
	}

	/// <summary>
	/// The default GetComponentsInChildren skips inactive children, so their sprites keep their
	/// material.
	/// </summary>
	private void SetMaterial (Transform trWhere, Material _mat)
	{
		foreach (SpriteRenderer sr in trWhere.GetComponentsInChildren<SpriteRenderer>()) {
			sr.material = _mat;
		}
	}

	private IEnumerator ShowPanel ()
	{
		yield return new WaitForSeconds (0.3f);
		currentPanelState = PanelState.shown;
	}
}
