/*
 * Docks a sprite panel to one screen edge and slides it on or off screen. Awake picks the hide and
 * show offsets from the camera's aspect ratio and records each child SpriteRenderer's sorting
 * order and layer. Start places the panel at its edge and creates a sibling target transform.
 * ShowPanel and HidePanel only switch state and offset; LateUpdate then recomputes the target from
 * the current screen size, moves the panel toward it, and settles into shownNow or hiddenNow
 * within 0.05 units. Static helpers find panels by GameObject name through FindObjectsOfType,
 * which returns only active objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelAlign : MonoBehaviour
{

	public PanelType currentPanelType;
	public PanelState currentPanelState;
	/// <summary>
	/// Screen fractions used as slide offsets. Awake overwrites both in every branch with the
	/// aspect-specific pair below, so values set here in the Inspector are replaced.
	/// </summary>
	public float deltaStepHide = 0.1f;
	public float deltaStepShow = 0.1f;
	[Header ("16:9")]
	public float deltaStepHide16x9 = 0.1f;
	public float deltaStepShow16x9 = 0.1f;
	[Header ("3:2")]
	public float deltaStepHide3x2 = 0.1f;
	public float deltaStepShow3x2 = 0.1f;
	[Header ("4:3")]
	public float deltaStepHide4x3 = 0.1f;
	public float deltaStepShow4x3 = 0.1f;
	/// <summary>
	/// The offset UpdateMove reads. ShowPanel, HidePanel and LateUpdate switch it between the show
	/// and hide values.
	/// </summary>
	public float deltaStep = 0.1f;

	/// <summary>
	/// When set, showing adds 100 to every recorded sprite's default sorting order, and hiding
	/// restores the defaults.
	/// </summary>
	public bool needChangeLayers;
	private List<PanelElementParams> list_CurrentPanelElementParams = new List<PanelElementParams> ();

	public class PanelElementParams
	{
		public GameObject go;
		public Vector2 defaultLocalPos;
	}

	[System.Serializable]
	public class OrdersLayerParams
	{
		public int defaultOrderInLayer;
		public SpriteRenderer currentSprite;
		public string defaultSortingLayerName;
	}

	/// <summary>
	/// hide and show mean a slide is in progress. hiddenNow and shownNow are the resting states
	/// LateUpdate switches to on arrival.
	/// </summary>
	public enum PanelState
	{
		hide,
		show,
		shownNow,
		hiddenNow,
	}

	public enum PanelType
	{
		left,
		right,
		top,
		bottom,
	}

	public List<OrdersLayerParams> list_orderParams = new List<OrdersLayerParams> ();

	private float deltaScreenPercent;
	private Vector2 correctPlace;
	private Transform targetPos;
	/// <summary>
	/// Set in Start and used by LateUpdate as the divisor of the scale ratio, so scale starts at 1.
	/// </summary>
	private float defaultCameraOrtoSize;
	private bool isMoveByCamAllowed;

	public bool do_not_change_sorting_layer;

	[Header ("Никогда не прятать методом HideAllPanels")]
	public bool isNeverHide;


	private void Awake(){
		// Example: 1920x1080 gives an aspect of 1.78 and the 16:9 pair, 960x640 gives 1.5 and the
		// 3:2 pair, and 1024x768 gives 1.33 and the 4:3 pair.
		if (Camera.main.aspect >= 1.7f) {
			Debug.Log ("16:9");
			deltaStepHide = deltaStepHide16x9;
			deltaStepShow = deltaStepShow16x9;
		} else if (Camera.main.aspect >= 1.5f) {
			Debug.Log ("3:2");
			deltaStepHide = deltaStepHide3x2;
			deltaStepShow = deltaStepShow3x2;
		} else {
			Debug.Log ("4:3");
			deltaStepHide = deltaStepHide4x3;
			deltaStepShow = deltaStepShow4x3;
		}

		deltaStep = deltaStepHide;
		// The rename runs before the capture loop below, so the recorded default layer name is
		// already "UI" unless do_not_change_sorting_layer is set.
		if (!do_not_change_sorting_layer) {
			foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true)) {
				sr.sortingLayerName = "UI";
			}
		}

		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true)) {
			OrdersLayerParams orderParams = new OrdersLayerParams ();
			orderParams.currentSprite = sr;
			orderParams.defaultOrderInLayer = sr.sortingOrder;
			orderParams.defaultSortingLayerName = sr.sortingLayerName;
			list_orderParams.Add (orderParams);
		}
	}

	private void Start ()
	{
		// Puts the panel at its edge's world point and then pushes it outward. Here deltaStep is
		// added as world units, not as a screen fraction as in UpdateMove.
		switch (currentPanelType) {
		case PanelType.left:
			transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height * 0.5f, 10));
			transform.position = new Vector3 (transform.position.x - deltaStep, transform.position.y, transform.position.z);
			correctPlace = Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height * 0.5f, 10));
			correctPlace = new Vector3 (correctPlace.x + deltaStep, transform.position.y, transform.position.z);
			break;
		case PanelType.right:
			transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height * 0.5f, 10));
			transform.position = new Vector3 (transform.position.x + deltaStep, transform.position.y, transform.position.z);
			correctPlace = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height * 0.5f, 10));
			correctPlace = new Vector3 (correctPlace.x - deltaStep, transform.position.y, transform.position.z);
			break;
		case PanelType.top:
			transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width * 0.5f, Screen.height, 10));
			transform.position = new Vector3 (transform.position.x, transform.position.y + deltaStep, transform.position.z);
			correctPlace = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width * 0.5f, Screen.height * deltaStep, 10));
			break;
		case PanelType.bottom:
			transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width * 0.5f, 0, 10));
			transform.position = new Vector3 (transform.position.x, transform.position.y - deltaStep, transform.position.z);
			correctPlace = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width * 0.5f, Screen.height * deltaStep, 10));
			break;
		}

		// The target is a sibling under the same parent, named after the panel. LateUpdate
		// repositions it each frame and the panel moves toward it.
		GameObject targetPosGO = new GameObject ();
		targetPosGO.transform.position = transform.position;
		targetPosGO.name = name + "_targetPos";
		targetPosGO.transform.parent = transform.parent;
		targetPos = targetPosGO.transform;
		defaultCameraOrtoSize = Camera.main.orthographicSize;

		// A panel that starts hidden jumps straight off screen without sliding. Top uses -1 and
		// the other edges -3; for example, bottom with deltaStep 0.1 on a screen 1000 px high
		// lands at y = -300 px.
		if (currentPanelState == PanelState.hide) {
			UpdateMove (transform, currentPanelType == PanelType.top ? -1 : -3);
		}
	}

	public void ShowPanel ()
	{
		// Only sets state; LateUpdate does the movement. The layer offset is added to each
		// default, so a sprite at order 5 goes to 105.
		deltaStep = deltaStepShow;
		currentPanelState = PanelState.show;
		if (needChangeLayers) {
			SetManual__OrderInLayer (100);
		}
	}

	public void HidePanel ()
	{
		deltaStep = deltaStepHide;
		isMoveByCamAllowed = false;
		currentPanelState = PanelState.hide;
		if (needChangeLayers) {
			ReturnDefault__OrderInLayer ();
		}
	}

	/// <summary>
	/// Panels flagged isNeverHide are skipped here, but ShowAllPanels and HidePanel(string) ignore
	/// that flag.
	/// </summary>
	public static void HideAllPanels ()
	{
		foreach (PanelAlign pal in FindObjectsOfType<PanelAlign>()) {
			if (!pal.isNeverHide) {
				pal.HidePanel ();
			}
		}
	}

	public static void ShowAllPanels ()
	{
		foreach (PanelAlign pal in FindObjectsOfType<PanelAlign>()) {
			pal.ShowPanel ();
		}
	}

	/// <summary>
	/// Acts on the first panel whose GameObject name matches. If several share a name, which one
	/// comes first follows FindObjectsOfType's order. With no match it logs an error and returns
	/// null.
	/// </summary>
	public static PanelAlign ShowPanel (string _name)
	{
		foreach (PanelAlign pal in FindObjectsOfType<PanelAlign>()) {
			if (pal.name == _name) {
				Debug.Log ("Show");
				pal.ShowPanel ();
				return pal;
			}
		}
		Debug.LogError ("Панель с таким именем не найдена: " + _name);
		return null;
	}

	/// <summary>
	/// Same name lookup as ShowPanel(string), but it changes nothing and logs nothing on a miss.
	/// </summary>
	public static PanelAlign GetPanel(string _name){
		foreach (PanelAlign pal in FindObjectsOfType<PanelAlign>()) {
			if (pal.name == _name) {
				return pal;
			}
		}
		return null;
	}

	public static void HidePanel (string _name)
	{
		foreach (PanelAlign pal in FindObjectsOfType<PanelAlign>()) {
			if (pal.name == _name) {
				pal.HidePanel ();
				break;
			}
		}
	}

	private void OnBecameVisible(){
		Debug.Log ("1111");
	}

	/// <summary>
	/// Runs only for parented panels. The scale follows the zoom, keeping the panel's apparent
	/// size: ortho size 10 against a default of 5 gives scale 2.
	/// </summary>
	private void LateUpdate ()
	{
		if (transform.parent != null) {
			float outSizeX = Camera.main.orthographicSize / defaultCameraOrtoSize;
			transform.localScale = new Vector3 (outSizeX, outSizeX, outSizeX);

			switch (currentPanelState) {
			// The off-screen target is recomputed every frame. Each MoveTowards step covers at
			// most Time.deltaTime*300 units, about 5 at 60 fps. Assigning a Vector2 sets position
			// z to 0.
			case PanelState.hide:
				deltaStep = deltaStepHide;
				UpdateMove (targetPos, currentPanelType == PanelType.top ? -1 : -3);
				transform.position = Vector2.MoveTowards (transform.position, targetPos.position, Time.deltaTime * 300);
				transform.position = Vector2.MoveTowards (transform.position, targetPos.position, Time.deltaTime * 300);			
				if (Vector2.Distance (transform.position, targetPos.position) < 0.05f) {
					currentPanelState = PanelState.hiddenNow;
				}
				break;
			case PanelState.show:
				deltaStep = deltaStepShow;
				UpdateMove (targetPos, 1);
				// The distance is checked before the move, so shownNow begins the frame after the
				// panel arrives.
				if (Vector2.Distance (transform.position, targetPos.position) < 0.05f) {
					currentPanelState = PanelState.shownNow;
				}
				transform.position = Vector2.MoveTowards (transform.position, targetPos.position, Time.deltaTime * 300);			
				break;
			// Keeps following the target, so a shown panel stays docked if the screen or the
			// camera changes.
			case PanelState.shownNow:
				UpdateMove (targetPos, 1);
				transform.position = Vector2.MoveTowards (transform.position, targetPos.position, Time.deltaTime * 300);
				break;
			// Places the panel itself off screen each frame with no slide; targetPos is not
			// updated here.
			case PanelState.hiddenNow:
				UpdateMove (transform, currentPanelType == PanelType.top ? -1 : -3);
				break;
			}
		}
	}

	/// <summary>
	/// _dir scales deltaStep as a fraction of screen size measured from the edge. For a left panel
	/// with deltaStep 0.1 on a 1000 px wide screen, _dir 1 gives x = 100 (on-screen) and -3 gives x
	/// = -300 (off-screen). Bottom measures up from the bottom edge the same way; right and top
	/// mirror this from the far edge. The z of 10 is the distance from the camera.
	/// </summary>
	private void UpdateMove (Transform _objToMove, int _dir)
	{
		switch (currentPanelType) {
		case PanelType.left:
			_objToMove.position = Camera.main.ScreenToWorldPoint (new Vector3 (0 + Screen.width * deltaStep * _dir, Screen.height * 0.5f, 10));
			break;
		case PanelType.right:
			_objToMove.position = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width - Screen.width * deltaStep * _dir, Screen.height * 0.5f, 10));
			break;
		case PanelType.top:
			_objToMove.position = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width * 0.5f, Screen.height - Screen.height * deltaStep * _dir, 10));
			break;
		case PanelType.bottom:
			_objToMove.position = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width * 0.5f, 0 + Screen.height * deltaStep * _dir, 10));
			break;
		}
	}

	public static void TurnColliders(string _name, bool _on){
		foreach (PanelAlign pal in FindObjectsOfType<PanelAlign>()) {
			if (pal.name == _name) {
				break;
			}
		}
	}

	/// <summary>
	/// Leaves sorting orders untouched when this object or its parent has a LayerWorker. Otherwise
	/// it restores each recorded sortingOrder; layer names are not restored.
	/// </summary>
	public void ReturnDefault__OrderInLayer ()
	{
		Debug.LogError ("ReturnDefault__OrderInLayer");
		if (GetComponent<LayerWorker> ()) {
			return;
		}
		if (transform.parent && transform.parent.GetComponent<LayerWorker> ()) {
			return;
		}
		foreach (OrdersLayerParams slp in list_orderParams) {
			slp.currentSprite.sortingOrder = slp.defaultOrderInLayer;
		}
	}

	/// <summary>
	/// The offset is added to the recorded default, not to the current order, so repeated calls do
	/// not stack.
	/// </summary>
	public void SetManual__OrderInLayer (int _orderInLayer)
	{
		foreach (OrdersLayerParams slp in list_orderParams) {
			slp.currentSprite.sortingOrder = _orderInLayer + slp.defaultOrderInLayer;
		}
	}
}
