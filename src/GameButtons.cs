/*
 * Routes taps and drags on the painting screen's toolbar to the Painter singleton and plays
 * one-time spoken tutorials the first time each tool or tool group is opened. Start finds the UI
 * objects by name and sets the defaults: red colour, small brush and the pencil group. Update
 * turns mouse-down and mouse-up into either a tap, handled by a name-based dispatch over every
 * collider under the pointer, or a drag release, which scales every button down and may hide all
 * panels. Which tutorials have run is kept in PlayerPrefs keys, and the isTutorial field blocks
 * all pointer handling while a guided coroutine runs. StopTutorial ends the tracked coroutine
 * early through the skip button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameButtons : MonoBehaviour {

	/// <summary>
	/// Singleton reference assigned in Awake, so other scripts can reach this component from their
	/// own Start. If several instances exist, the last one to wake wins.
	/// </summary>
	public static GameButtons instance;

	/// <summary>
	/// Colour picker panel looked up in Start. SetColor reads only its name, for logging.
	/// </summary>
	PanelAlign currentSelectedPaintColorPanel;
	/// <summary>
	/// Size panel looked up in Start. The size-button taps in Update call Select on its
	/// PainSizePanel component so the highlighted size matches the brush.
	/// </summary>
	PanelAlign currentSelectedSizePanel;

	GameObject particles;

	public Dictionary<string, float> dictSizes = new Dictionary<string, float>();

	public PlayerController peppaController;

	public Animator menuSkipButtons;
	public Button skipButton;

	/// <summary>
	/// World-space distance between the mouse-down and mouse-up points below which a release counts
	/// as a tap rather than a drag.
	/// </summary>
	public float touchDistance = 0.5f;

	/// <summary>
	/// Set by a scroll-item drag start, by OnColorPicker and by OnQuitDialog, and cleared together
	/// by EnablePaint. While any of them is true, a drag release does not hide the panels.
	/// </summary>
	bool isDragNow;
	bool isColorPanel;
	bool isQuitDialog;

	bool pencilLineTutorial;
	bool bucketEraserTutorial;
	bool sprayKatanaTutorial;
	bool stampStickerTutorial;
	bool colorPickTutorial;
	bool multipencilTutorial;
	bool lineTutorial;

	/// <summary>
	/// True while a guided tutorial coroutine runs. Update ignores both mouse-down and mouse-up
	/// until it is cleared, so tools cannot be switched mid-tutorial.
	/// </summary>
	bool isTutorial;

	/// <summary>
	/// Handle and PlayerPrefs key of the tutorial last started from Update. StopTutorial uses both
	/// to halt that coroutine and mark it as done. The short single-phrase hints are not stored
	/// here.
	/// </summary>
	Coroutine currentCoroutine;
	string currentTutorialName;

	/// <summary>
	/// Number of skips this session; from the second skip on, every tutorial key is marked done at
	/// once.
	/// </summary>
	int skipCount;

	/// <summary>
	/// Runs before any Start, so scripts that read GameButtons.instance in their Start find it
	/// already set.
	/// </summary>
	void Awake () {
		instance = this;
	}

	// Use this for initialization
	void Start () {

		// Every GameObject.Find in Start needs an active object with exactly that name in the
		// scene; otherwise Find returns null and the chained GetComponent call throws. The
		// Pencil_Line buttons are the only ones checked first.
		menuSkipButtons = GameObject.Find("SettingsOverflowHolder").GetComponent<Animator>();
		skipButton = GameObject.Find("SkipButton").GetComponent<Button>();
		skipButton.onClick.AddListener(StopTutorial);

		// Scroll lists are filled before the panels are looked up and before the red colour item
		// is found, since those objects may live inside the lists.
		ScrollBase[] scrollRects = FindObjectsOfType<ScrollBase>();
		foreach (ScrollBase item in scrollRects) {
			item.InitItems();
		}

		currentSelectedPaintColorPanel = PanelAlign.GetPanel ("ButtonColorPickerPanel");
		currentSelectedSizePanel = PanelAlign.GetPanel ("Button_SizePanel");
		// Red is the default colour. The two flags passed to Select are those of ColorItem's own
		// signature.
		GameObject.Find ("Button_Color_Red").GetComponent<ColorItem> ().Select (true, false);

		particles = Resources.Load<GameObject> ("Prefabs/Ring");

		// The small size button is shown pressed and the brush set to 10, the same value the
		// Button_SizeSmall tap applies, so the UI and the brush agree at launch.
		GameObject.Find("ButtonSmall").GetComponent<ButtonAnimation>().ScaleDown(false, false);
		Painter.instance.SetBrushSize(10f);

		GameObject.Find("Button_Pencil").GetComponent<ButtonAnimation>().ScaleDown(false, false);
		// These two group buttons are optional in the scene and are only scaled down when present.
		if(GameObject.Find("Button_Pencil_Line")) {
			GameObject.Find("Button_Pencil_Line").GetComponent<ButtonAnimation>().ScaleDown(false, false);
		}
		if(GameObject.Find("Button_Pencil_Line_Other")) {
			GameObject.Find("Button_Pencil_Line_Other").GetComponent<ButtonAnimation>().ScaleDown(false, false);
		}

		// Every speech call in this class goes through this PlayerController.
		peppaController = GameObject.Find("Peppa").GetComponent<PlayerController>();

	}

	/// <summary>
	/// Plays one phrase and waits for it to finish, then starts a two-phrase sequence without
	/// waiting for it to end.
	/// </summary>
	IEnumerator StartPhrases() {
		yield return StartCoroutine (TalkDelayed ("hp-15", 1.0f));
		StartCoroutine(TalkDelayed(new string[]{"hp-17", "hp-18"}, 1.0f));
	}

	/// <summary>
	/// Waits the delay, then yields one frame at a time for as long as peppaController.TalkDelayed
	/// returns true for the phrase. The coroutine therefore ends only when the controller reports
	/// false.
	/// </summary>
	public IEnumerator TalkDelayed(string phrase, float delay = 0.5f) {
		yield return new WaitForSeconds(delay);
		while (peppaController.TalkDelayed(phrase)) {
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Plays the phrases in array order, each with the single-phrase wait loop, and pauses 0.5 s
	/// after each one. For example, two phrases with a delay of 0.1 take 0.1 s, then the first
	/// phrase, 0.5 s, the second phrase and another 0.5 s.
	/// </summary>
	public IEnumerator TalkDelayed(string[] phrases, float delay = 0.5f) {
		yield return new WaitForSeconds(delay);
		for (int i = 0; i < phrases.Length; i++) {
			while (peppaController.TalkDelayed(phrases [i])) {
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void ShowColorPicker() {
		Debug.Log ("ShowColorPicker");
		// All panels are hidden before one is shown, so only the requested panel stays open.
		PanelAlign.HideAllPanels ();
		PanelAlign.ShowPanel ("ButtonColorPickerPanel");
	}

	public void ShowSizePicker() {
		PanelAlign.HideAllPanels ();
		PanelAlign.ShowPanel ("Button_SizePanel");
	}

	public void ShowStampsPanel() {
		// Stamp and sticker panels also make the colour buttons non-interactable and freeze the
		// colour scroll view. A later tap on empty space turns them back on.
		ColorPanelStatus (false);
		PanelAlign.HideAllPanels ();
		PanelAlign.ShowPanel ("Stamp_Panel_Items");		
	}

	public void ShowStickersWhitePanel() {
		ColorPanelStatus (false);
		PanelAlign.HideAllPanels ();
		PanelAlign.ShowPanel ("Sticker_Panel_Items_White");		
	}

	public void ShowStickersColorPanel() {
		ColorPanelStatus (false);
		PanelAlign.HideAllPanels ();
		PanelAlign.ShowPanel ("Sticker_Panel_Items_Colorful");		
	}

	/// <summary>
	/// Subscribes to ScrollItem's static drag events. OnDisable removes both handlers so the static
	/// events do not keep calling into a disabled or destroyed component.
	/// </summary>
	void OnEnable(){
		ScrollItem.OnDoDrag_End += ScrollItem_OnDoDrag_End;
		ScrollItem.OnDoDrag_Start += ScrollItem_OnDoDrag_Start;
	}

	void OnDisable(){
		ScrollItem.OnDoDrag_End -= ScrollItem_OnDoDrag_End;
		ScrollItem.OnDoDrag_Start -= ScrollItem_OnDoDrag_Start;
	}
	
	public void OnColorPicker(){
		isColorPanel = true;
	}

	public void OnQuitDialog(){
		isQuitDialog = true;
	}

	/// <summary>
	/// Painting is switched off while a scroll item is dragged, so the drag does not draw on the
	/// canvas underneath.
	/// </summary>
	void ScrollItem_OnDoDrag_Start(){
		isDragNow = true;
		Painter.instance.paint = false;
	}

	void ScrollItem_OnDoDrag_End(){
		// Painting resumes 0.1 s after the drag ends. Invoke looks the method up by its string
		// name, so renaming EnablePaint without updating this string leaves painting off.
		Invoke ("EnablePaint", 0.1f);
	}

	/// <summary>
	/// Sets the interactable flag of every ColorItem's Button and enables or disables the
	/// ScrollRect on the ColorPanel object. Each ColorItem needs a Button component, and the
	/// ColorPanel object must exist.
	/// </summary>
	public void ColorPanelStatus(bool status) {
		ColorItem[] colorItems = FindObjectsOfType<ColorItem>();
		foreach (ColorItem item in colorItems) {
			item.GetComponent<Button>().interactable = status;
		}
		GameObject.Find ("ColorPanel").GetComponent<ScrollRect> ().enabled = status;
	}

	/// <summary>
	/// Shared by drag end and taps on empty space. It clears all three suppression flags,
	/// re-enables painting and resets dragEnd to zero, the same reset every tool switch performs.
	/// </summary>
	void EnablePaint(){
		isDragNow = false;
		isColorPanel = false;
		isQuitDialog = false;
		Painter.instance.paint = true;
		Painter.instance.dragEnd = Vector2.zero;
	}

	/// <summary>
	/// World position of the last mouse-down, stored only when no tutorial is running. The z
	/// component is dropped when it is stored as a Vector2.
	/// </summary>
	Vector2 clickPos;

	/// <summary>
	/// Skip-button handler. It slides the skip menu out, stops the tracked tutorial coroutine and
	/// its speech, unblocks input and marks the current tutorial as done so it will not replay.
	/// </summary>
	public void StopTutorial() {
		menuSkipButtons.Play("SkipOut");
		StopCoroutine(currentCoroutine);
		peppaController.StopTalking ();
		isTutorial = false;
		if (currentTutorialName != string.Empty) {
			PlayerPrefs.SetInt (currentTutorialName, 1);
		}
		// The stopped coroutine never reaches its own HandOut step, so every hand pointer in the
		// scene is sent to its out animation here.
		Animator[] animators = FindObjectsOfType<Animator> ();
		foreach (Animator item in animators) {
			if (item.name == "Hand") {
				item.Play("HandOut");
			}
			if (item.name == "DoubleHand") {
				item.Play("DoubleHandOut");
			}
		}
		// The first skip marks only the current tutorial as done. At the second skip, skipCount
		// reaches 2 and every tutorial and hint key listed below is set to 1, so no guidance plays
		// again.
		skipCount += 1;
		if (skipCount >= 2) {
			PlayerPrefs.SetInt ("PencilLineTutorial", 1);
			PlayerPrefs.SetInt ("BucketEraserTutorial", 1);
			PlayerPrefs.SetInt ("SprayKatanaTutorial", 1);
			PlayerPrefs.SetInt ("StampStickerTutorial", 1);
			PlayerPrefs.SetInt ("ColorPickTutorial", 1);
			PlayerPrefs.SetInt ("MultipencilTutorial", 1);
			PlayerPrefs.SetInt ("LineTutorial", 1);
			PlayerPrefs.SetInt ("StickerTutorial", 1);
			PlayerPrefs.SetInt ("StampTutorial", 1);
			PlayerPrefs.SetInt ("BucketTutorial", 1);
			PlayerPrefs.SetInt ("EraserTutorial", 1);
			PlayerPrefs.SetInt ("SprayTutorial", 1);
			PlayerPrefs.SetInt ("BlotTutorial", 1);
			PlayerPrefs.SetInt ("PistolTutorial", 1);
			PlayerPrefs.SetInt ("GunTutorial", 1);
			PlayerPrefs.SetInt ("MachineGunTutorial", 1);
			PlayerPrefs.SetInt ("MagicStickTutorial", 1);
			PlayerPrefs.SetInt ("ToyTutorial", 1);
			PlayerPrefs.SetInt ("MedInstrumentTutorial", 1);
			PlayerPrefs.SetInt ("HalloweenItemTutorial", 1);
			PlayerPrefs.SetInt ("CandyTutorial", 1);
		}
	}

	/// <summary>
	/// Pattern shared by the guided tutorials: skip button in, input blocked, 0.5 s wait, sound
	/// effects stopped, then per step a hand pointer on the button's child Animator while a phrase
	/// plays, a 0.5 s pause and the hand out. The PlayerPrefs key is written only at the end, so a
	/// tutorial cut off by other means replays next time.
	/// </summary>
	IEnumerator PencilLineTutorial() {
		menuSkipButtons.Play("SkipIn");
		isTutorial = true;
		yield return new WaitForSeconds(0.5f);
		SoundEffectsController.StopAll ();
		GameObject.Find ("Button_Pencil").GetComponentInChildren<Animator> ().Play ("Hand");
		// The phrase call is polled every frame until it returns false. The false argument is
		// passed through to PlayerController unchanged.
		while (peppaController.TalkDelayed("hp-30", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("Button_Pencil").GetComponentInChildren<Animator> ().Play ("HandOut");
		GameObject.Find ("Button_Multipencil").GetComponentInChildren<Animator> ().Play ("Hand");
		while (peppaController.TalkDelayed("hp-31", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("Button_Multipencil").GetComponentInChildren<Animator> ().Play ("HandOut");
		GameObject.Find ("Button_Line").GetComponentInChildren<Animator> ().Play ("Hand");
		while (peppaController.TalkDelayed("hp-32", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("Button_Line").GetComponentInChildren<Animator> ().Play ("HandOut");
		// Completion is recorded before input is unblocked and the skip button is removed.
		PlayerPrefs.SetInt ("PencilLineTutorial", 1);
		isTutorial = false;
		menuSkipButtons.Play("SkipOut");
	}

	IEnumerator BucketEraserTutorial() {
		menuSkipButtons.Play("SkipIn");
		isTutorial = true;
		yield return new WaitForSeconds(0.5f);
		SoundEffectsController.StopAll ();
		GameObject.Find ("Button_Bucket").GetComponentInChildren<Animator> ().Play ("Hand");
		while (peppaController.TalkDelayed("hp-40", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("Button_Bucket").GetComponentInChildren<Animator> ().Play ("HandOut");
		GameObject.Find ("Button_Eraser").GetComponentInChildren<Animator> ().Play ("Hand");
		while (peppaController.TalkDelayed("hp-41", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("Button_Eraser").GetComponentInChildren<Animator> ().Play ("HandOut");
		PlayerPrefs.SetInt ("BucketEraserTutorial", 1);
		isTutorial = false;
		menuSkipButtons.Play("SkipOut");
	}

	IEnumerator SprayKatanaTutorial() {
		menuSkipButtons.Play("SkipIn");
		isTutorial = true;
		yield return new WaitForSeconds(0.5f);
		SoundEffectsController.StopAll ();
		GameObject.Find ("Button_Spray").GetComponentInChildren<Animator> ().Play ("Hand");
		while (peppaController.TalkDelayed("hp-44", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("Button_Spray").GetComponentInChildren<Animator> ().Play ("HandOut");
		GameObject.Find ("Button_Blot").GetComponentInChildren<Animator> ().Play ("Hand");
		while (peppaController.TalkDelayed("hp-45", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("Button_Blot").GetComponentInChildren<Animator> ().Play ("HandOut");
		PlayerPrefs.SetInt ("SprayKatanaTutorial", 1);
		isTutorial = false;
		menuSkipButtons.Play("SkipOut");
	}

	/// <summary>
	/// The sticker button is pointed out before the stamp button.
	/// </summary>
	IEnumerator StampStickerTutorial() {
		menuSkipButtons.Play("SkipIn");
		isTutorial = true;
		yield return new WaitForSeconds(0.5f);
		SoundEffectsController.StopAll ();
		GameObject.Find ("Button_Sticker").GetComponentInChildren<Animator> ().Play ("Hand");
		while (peppaController.TalkDelayed("hp-48", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("Button_Sticker").GetComponentInChildren<Animator> ().Play ("HandOut");
		GameObject.Find ("Button_Stamp").GetComponentInChildren<Animator> ().Play ("Hand");
		while (peppaController.TalkDelayed("hp-49", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("Button_Stamp").GetComponentInChildren<Animator> ().Play ("HandOut");
		PlayerPrefs.SetInt ("StampStickerTutorial", 1);
		isTutorial = false;
		menuSkipButtons.Play("SkipOut");
	}

	/// <summary>
	/// Unlike the others, this tutorial points at a panel and the size button rather than the
	/// group's own buttons. It repeats the second phrase key while the up-down hand plays over the
	/// colour panel.
	/// </summary>
	IEnumerator ColorPickTutorial() {
		menuSkipButtons.Play("SkipIn");
		isTutorial = true;
		yield return new WaitForSeconds(0.5f);
		SoundEffectsController.StopAll ();
		while (peppaController.TalkDelayed("hp-33", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		while (peppaController.TalkDelayed("hp-34", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("ColorPanel").GetComponentInChildren<Animator> ().Play ("HandUpDown");
		while (peppaController.TalkDelayed("hp-34", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("ColorPanel").GetComponentInChildren<Animator> ().Play ("HandOut");
		while (peppaController.TalkDelayed("hp-35", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("ButtonSize").GetComponentInChildren<Animator> ().Play ("Hand");
		while (peppaController.TalkDelayed("hp-36", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("ButtonSize").GetComponentInChildren<Animator> ().Play ("HandOut");
		while (peppaController.TalkDelayed("hp-37", false)) {
			yield return new WaitForEndOfFrame();
		}
		PlayerPrefs.SetInt ("ColorPickTutorial", 1);
		isTutorial = false;
		menuSkipButtons.Play("SkipOut");
	}

	/// <summary>
	/// Runs the same size-button step and the same two closing phrases as the end of
	/// ColorPickTutorial.
	/// </summary>
	IEnumerator MultipencilTutorial() {
		menuSkipButtons.Play("SkipIn");
		isTutorial = true;
		yield return new WaitForSeconds(0.5f);
		SoundEffectsController.StopAll ();
		GameObject.Find ("ButtonSize").GetComponentInChildren<Animator> ().Play ("Hand");
		while (peppaController.TalkDelayed("hp-36", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("ButtonSize").GetComponentInChildren<Animator> ().Play ("HandOut");
		while (peppaController.TalkDelayed("hp-37", false)) {
			yield return new WaitForEndOfFrame();
		}
		PlayerPrefs.SetInt ("MultipencilTutorial", 1);
		isTutorial = false;
		menuSkipButtons.Play("SkipOut");
	}

	/// <summary>
	/// Speech only, with no hand pointer.
	/// </summary>
	IEnumerator LineTutorial() {
		menuSkipButtons.Play("SkipIn");
		isTutorial = true;
		yield return new WaitForSeconds(0.5f);
		SoundEffectsController.StopAll ();
		while (peppaController.TalkDelayed("hp-38", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		while (peppaController.TalkDelayed("hp-39", false)) {
			yield return new WaitForEndOfFrame();
		}
		PlayerPrefs.SetInt ("LineTutorial", 1);
		isTutorial = false;
		menuSkipButtons.Play("SkipOut");
	}

	/// <summary>
	/// The double-hand pointer is driven through the Animator on the DoubleHand object itself, not
	/// on a child. StopTutorial also sends it to DoubleHandOut by that name.
	/// </summary>
	IEnumerator StickerTutorial() {
		menuSkipButtons.Play("SkipIn");
		isTutorial = true;
		yield return new WaitForSeconds(0.5f);
		SoundEffectsController.StopAll ();
		GameObject.Find ("Sticker_Panel_Items_Colorful").GetComponentInChildren<Animator> ().Play ("Hand");
		while (peppaController.TalkDelayed("hp-50", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("Sticker_Panel_Items_Colorful").GetComponentInChildren<Animator> ().Play ("HandOut");
		while (peppaController.TalkDelayed("hp-51", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		while (peppaController.TalkDelayed("hp-52", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("DoubleHand").GetComponent<Animator> ().Play ("DoubleHand");
		while (peppaController.TalkDelayed("hp-53", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("DoubleHand").GetComponent<Animator> ().Play ("DoubleHandOut");
		PlayerPrefs.SetInt ("StickerTutorial", 1);
		isTutorial = false;
		menuSkipButtons.Play("SkipOut");
	}

	/// <summary>
	/// Ends by pointing at ButtonStamps, a different object from the Button_Stamps group button
	/// that Update dispatches on.
	/// </summary>
	IEnumerator StampTutorial() {
		menuSkipButtons.Play("SkipIn");
		isTutorial = true;
		yield return new WaitForSeconds(0.5f);
		SoundEffectsController.StopAll ();
		while (peppaController.TalkDelayed("hp-54", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("Stamp_Panel_Items").GetComponentInChildren<Animator> ().Play ("Hand");
		while (peppaController.TalkDelayed("hp-55", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("Stamp_Panel_Items").GetComponentInChildren<Animator> ().Play ("HandOut");
		while (peppaController.TalkDelayed("hp-56", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("ButtonStamps").GetComponentInChildren<Animator> ().Play ("Hand");
		while (peppaController.TalkDelayed("hp-57", false)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Find ("ButtonStamps").GetComponentInChildren<Animator> ().Play ("HandOut");
		PlayerPrefs.SetInt ("StampTutorial", 1);
		isTutorial = false;
		menuSkipButtons.Play("SkipOut");
	}

	/// <summary>
	/// Plays two phrases 0.1 s after the call. It is not tracked in currentCoroutine, sets no
	/// PlayerPrefs key and does not block input.
	/// </summary>
	public void SaveTutorial() {
		StartCoroutine (TalkDelayed (new string[]{"hp-66", "hp-67"}, 0.1f));
	}

	/// <summary>
	/// All toolbar input runs through mouse button 0. Mouse-down gives pressed feedback, and
	/// mouse-up decides between a tap and a drag.
	/// </summary>
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			if (!isTutorial) {
				// The same screen-to-world conversion is stored for the tap-distance test on
				// release.
				clickPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				Vector3 worldPoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				// A zero-direction 2D raycast returns every collider overlapping the point, so
				// stacked colliders are all reported.
				RaycastHit2D[] hits = Physics2D.RaycastAll (worldPoint, Vector2.zero);
				if (hits != null) {
					if (hits.Length > 0) {
						// Pressing on any collider resets dragEnd and scales up the pressed
						// buttons. The matching ScaleDown happens on release.
						Painter.instance.dragEnd = Vector2.zero;
						foreach (var hit in hits) {
							if (hit.collider) {
								if (hit.collider.GetComponent<ButtonAnimation> ()) {
									hit.collider.GetComponent<ButtonAnimation> ().ScaleUp ();
								}
							}
						}
					} else {
						// Pressing on empty space re-enables the colour panel and schedules
						// EnablePaint, which clears the suppression flags.
						ColorPanelStatus (true);
						Invoke ("EnablePaint", 0.1f);
					}
				}
			}
		}
		if (Input.GetMouseButtonUp (0)) {
			if (!isTutorial) {
				// For example, down at (0,0) and up at (0.3,0.4) is 0.5 apart, which is not below
				// the default 0.5, so it takes the drag branch. Up at (0.3,0.3) is about 0.42
				// apart and counts as a tap.
				if (Vector2.Distance (clickPos, Camera.main.ScreenToWorldPoint (Input.mousePosition)) < touchDistance) {
					Vector3 worldPoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					RaycastHit2D[] hits = Physics2D.RaycastAll (worldPoint, Vector2.zero);
					if (hits != null) {
						Debug.Log ("Hits count: " + hits.Length);
						// A tap on empty space closes every panel. The loops below then have
						// nothing to iterate.
						if (hits.Length == 0) {
							PanelAlign.HideAllPanels ();
						}
						// In Fun paint mode, a tap that touches the skip, menu or clear button
						// returns before any tool dispatch, so tools under those buttons are not
						// triggered.
						if (Painter.instance.paintMode == PaintMode.Fun) {
							foreach (var hit in hits) {
								if (hit.collider) {
									if (hit.collider.name == "SkipButton" || hit.collider.name == "MenuButton" || hit.collider.name == "ClearButton") {
										Debug.Log ("Button abort");
										return;
									}
								}
							}
						}
						// Every collider under the tap is dispatched by its GameObject name or
						// component, so overlapping colliders can trigger several branches in one
						// tap.
						foreach (var hit in hits) {
							if (hit.collider) {
								// Group buttons open their sub-panel and stop painting, so
								// choosing from the panel does not draw. A group tutorial starts
								// only if its key is still 0.
								if (hit.collider.name == "Button_Pencil_Line") {
									PanelAlign.HideAllPanels ();
									PanelAlign.ShowPanel ("Pencil_Line_Panel");
									Painter.instance.dragEnd = Vector2.zero;
									Painter.instance.paint = false;
									if (PlayerPrefs.GetInt ("PencilLineTutorial", 0) == 0) {
										currentTutorialName = "PencilLineTutorial";
										currentCoroutine = StartCoroutine (PencilLineTutorial ());
									}
								} else if (hit.collider.name == "Button_Bucket_Eraser") {
									PanelAlign.HideAllPanels ();
									Painter.instance.paint = false;
									Painter.instance.dragEnd = Vector2.zero;
									PanelAlign.ShowPanel ("Bucket_Eraser_Panel");
									if (PlayerPrefs.GetInt ("BucketEraserTutorial", 0) == 0) {
										currentTutorialName = "BucketEraserTutorial";
										currentCoroutine = StartCoroutine (BucketEraserTutorial ());
									}
								} else if (hit.collider.name == "Button_Spray_Katana") {
									PanelAlign.HideAllPanels ();
									PanelAlign.ShowPanel ("Spray_Katana_Panel");
									Painter.instance.paint = false;
									if (PlayerPrefs.GetInt ("SprayKatanaTutorial", 0) == 0) {
										currentTutorialName = "SprayKatanaTutorial";
										currentCoroutine = StartCoroutine (SprayKatanaTutorial ());
									}
								} else if (hit.collider.name == "Button_Stamps") {
									PanelAlign.HideAllPanels ();
									PanelAlign.ShowPanel ("Stamp_Panel");
									Painter.instance.paint = false;
									if (PlayerPrefs.GetInt ("StampStickerTutorial", 0) == 0) {
										currentTutorialName = "StampStickerTutorial";
										currentCoroutine = StartCoroutine (StampStickerTutorial ());
									}
								} else if (hit.collider.name == "Button_Pencil_Line_Other") {
									PanelAlign.HideAllPanels ();
									PanelAlign.ShowPanel ("All_Tools_Panel");
									Painter.instance.dragEnd = Vector2.zero;
									Painter.instance.paint = false;
								} else if (hit.collider.name == "Button_Pencil") {
									// A tool inside a group is applied only when PanelAlign
									// reports the group's panel state as other than show. The tool
									// is then set, panels close, painting resumes and a first-use
									// tutorial may start.
									if (PanelAlign.GetPanel ("Pencil_Line_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolBrush ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										if (PlayerPrefs.GetInt ("ColorPickTutorial", 0) == 0) {
											currentTutorialName = "ColorPickTutorial";
											currentCoroutine = StartCoroutine (ColorPickTutorial ());
										}
									}
								} else if (hit.collider.name == "Button_Multipencil") {
									if (PanelAlign.GetPanel ("Pencil_Line_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolMultipencil ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										if (PlayerPrefs.GetInt ("MultipencilTutorial", 0) == 0) {
											currentTutorialName = "MultipencilTutorial";
											currentCoroutine = StartCoroutine (MultipencilTutorial ());
										}
									}
								} else if (hit.collider.name == "Button_Line") {
									if (PanelAlign.GetPanel ("Pencil_Line_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolLine ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										if (PlayerPrefs.GetInt ("LineTutorial", 0) == 0) {
											currentTutorialName = "LineTutorial";
											currentCoroutine = StartCoroutine (LineTutorial ());
										}
									}
								} else if (hit.collider.name == "Button_Bucket") {
									if (PanelAlign.GetPanel ("Bucket_Eraser_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolBucket ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										// Single-tool hints write their key at once and are not
										// stored in currentCoroutine or flagged as a tutorial, so
										// input stays live and the hint plays only once even if
										// cut short.
										if (PlayerPrefs.GetInt ("BucketTutorial", 0) == 0) {
											StartCoroutine (TalkDelayed ("hp-42", 0.5f));
											PlayerPrefs.SetInt ("BucketTutorial", 1);
										}
									}
								} else if (hit.collider.name == "Button_Eraser") {
									if (PanelAlign.GetPanel ("Bucket_Eraser_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolEraser ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										if (PlayerPrefs.GetInt ("EraserTutorial", 0) == 0) {
											StartCoroutine (TalkDelayed ("hp-43", 0.5f));
											PlayerPrefs.SetInt ("EraserTutorial", 1);
										}
									}
								} else if (hit.collider.name == "Button_Spray") {
									if (PanelAlign.GetPanel ("Spray_Katana_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolSpray ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										if (PlayerPrefs.GetInt ("SprayTutorial", 0) == 0) {
											StartCoroutine (TalkDelayed ("hp-46", 0.5f));
											PlayerPrefs.SetInt ("SprayTutorial", 1);
										}
									}
								} else if (hit.collider.name == "Button_Katana") {
									// This button only closes the panels and sets no tool.
									PanelAlign.HideAllPanels ();
								} else if (hit.collider.name == "Button_Blot") {
									if (PanelAlign.GetPanel ("Spray_Katana_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolBlot ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										if (PlayerPrefs.GetInt ("BlotTutorial", 0) == 0) {
											StartCoroutine (TalkDelayed ("hp-47", 0.5f));
											PlayerPrefs.SetInt ("BlotTutorial", 1);
										}
									}
								} else if (hit.collider.name == "Button_Pistol") {
									if (PanelAlign.GetPanel ("Spray_Katana_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolPistol ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										Debug.Log ("Button pistol");
										if (PlayerPrefs.GetInt ("PistolTutorial", 0) == 0) {
											StartCoroutine (TalkDelayed ("hp-58", 0.5f));
											PlayerPrefs.SetInt ("PistolTutorial", 1);
										}
									}
								} else if (hit.collider.name == "Button_Gun") {
									if (PanelAlign.GetPanel ("Spray_Katana_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolGun ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										if (PlayerPrefs.GetInt ("GunTutorial", 0) == 0) {
											StartCoroutine (TalkDelayed ("hp-59", 0.5f));
											PlayerPrefs.SetInt ("GunTutorial", 1);
										}
									}
								} else if (hit.collider.name == "Button_MachineGun") {
									if (PanelAlign.GetPanel ("Spray_Katana_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolMachineGun ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										if (PlayerPrefs.GetInt ("MachineGunTutorial", 0) == 0) {
											StartCoroutine (TalkDelayed ("hp-60", 0.5f));
											PlayerPrefs.SetInt ("MachineGunTutorial", 1);
										}
									}
								} else if (hit.collider.name == "Button_MagicStick") {
									if (PanelAlign.GetPanel ("Spray_Katana_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolMagicStick ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										if (PlayerPrefs.GetInt ("MagicStickTutorial", 0) == 0) {
											StartCoroutine (TalkDelayed ("hp-61", 0.5f));
											PlayerPrefs.SetInt ("MagicStickTutorial", 1);
										}
									}
								} else if (hit.collider.name == "Button_Toy") {
									if (PanelAlign.GetPanel ("Spray_Katana_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolToy ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										if (PlayerPrefs.GetInt ("ToyTutorial", 0) == 0) {
											StartCoroutine (TalkDelayed ("hp-62", 0.5f));
											PlayerPrefs.SetInt ("ToyTutorial", 1);
										}
									}
								} else if (hit.collider.name == "Button_MedInstrument") {
									if (PanelAlign.GetPanel ("Spray_Katana_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolMedInstrument ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										if (PlayerPrefs.GetInt ("MedInstrumentTutorial", 0) == 0) {
											StartCoroutine (TalkDelayed ("hp-63", 0.5f));
											PlayerPrefs.SetInt ("MedInstrumentTutorial", 1);
										}
									}
								} else if (hit.collider.name == "Button_HalloweenItem") {
									if (PanelAlign.GetPanel ("Spray_Katana_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolHalloweenItem ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										if (PlayerPrefs.GetInt ("HalloweenItemTutorial", 0) == 0) {
											StartCoroutine (TalkDelayed ("hp-64", 0.5f));
											PlayerPrefs.SetInt ("HalloweenItemTutorial", 1);
										}
									}
								} else if (hit.collider.name == "Button_Candy") {
									if (PanelAlign.GetPanel ("Spray_Katana_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolCandy ();
										PanelAlign.HideAllPanels ();
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										if (PlayerPrefs.GetInt ("CandyTutorial", 0) == 0) {
											StartCoroutine (TalkDelayed ("hp-65", 0.5f));
											PlayerPrefs.SetInt ("CandyTutorial", 1);
										}
									}
								} else if (hit.collider.name == "Button_Stamp") {
									// Picking stamps opens the stamp item panel directly instead
									// of calling HideAllPanels. The sticker panels and the stamp
									// group panel are hidden one by one, and the colour buttons
									// are disabled.
									if (PanelAlign.GetPanel ("Stamp_Panel").currentPanelState != PanelAlign.PanelState.show) {
										Painter.instance.SetToolStamp ();
										PanelAlign.ShowPanel ("Stamp_Panel_Items");
										ColorPanelStatus (false);
										Painter.instance.paint = true;
										Painter.instance.dragEnd = Vector2.zero;
										PanelAlign.HidePanel ("Sticker_Panel_Items_White");
										PanelAlign.HidePanel ("Sticker_Panel_Items_Colorful");
										PanelAlign.HidePanel ("Stamp_Panel");
										if (PlayerPrefs.GetInt ("StampTutorial", 0) == 0) {
											currentTutorialName = "StampTutorial";
											currentCoroutine = StartCoroutine (StampTutorial ());
										}
									}
								} else if (hit.collider.name == "Button_Sticker") {
									// The sticker button defaults to the colourful set, with true
									// passed to SetToolSticker. Button_StickerWhite passes false,
									// and Button_StickerColorful passes true again.
									if (PanelAlign.GetPanel ("Stamp_Panel").currentPanelState != PanelAlign.PanelState.show) {
										PanelAlign.HidePanel ("Stamp_Panel");
										PanelAlign.ShowPanel ("Sticker_Panel_Items_Colorful");
										PanelAlign.HidePanel ("Sticker_Panel_Items_White");
										PanelAlign.HidePanel ("StickerTypePanel");
										Painter.instance.SetToolSticker (true);
										ColorPanelStatus (false);
										if (PlayerPrefs.GetInt ("StickerTutorial", 0) == 0) {
											currentTutorialName = "StickerTutorial";
											currentCoroutine = StartCoroutine (StickerTutorial ());
										}
									}
								} else if (hit.collider.name == "Button_StickerWhite") {
									if (PanelAlign.GetPanel ("StickerTypePanel").currentPanelState != PanelAlign.PanelState.show) {
										PanelAlign.ShowPanel ("Sticker_Panel_Items_White");
										PanelAlign.HidePanel ("Sticker_Panel_Items_Colorful");
										PanelAlign.HidePanel ("StickerTypePanel");
										Painter.instance.SetToolSticker (false);
										ColorPanelStatus (false);
									}
								} else if (hit.collider.name == "Button_StickerColorful") {
									if (PanelAlign.GetPanel ("StickerTypePanel").currentPanelState != PanelAlign.PanelState.show) {
										PanelAlign.ShowPanel ("Sticker_Panel_Items_Colorful");
										PanelAlign.HidePanel ("Sticker_Panel_Items_White");
										PanelAlign.HidePanel ("StickerTypePanel");
										Painter.instance.SetToolSticker (true);
										ColorPanelStatus (false);
									}
								} else if (hit.collider.name == "Button_SizeSmall") {
									SetSize (10);
									Debug.Log ("SetSize");
									currentSelectedSizePanel.GetComponent<PainSizePanel> ().Select (10);
								} else if (hit.collider.name == "Button_SizeMedium") {
									SetSize (17);
									currentSelectedSizePanel.GetComponent<PainSizePanel> ().Select (17);
								} else if (hit.collider.name == "Button_SizeBig") {
									SetSize (25);
									currentSelectedSizePanel.GetComponent<PainSizePanel> ().Select (25);
								} else if (hit.collider.GetComponent<ColorItem> ()) {
									Debug.Log ("collider ColorItem");
								} else if (hit.collider.GetComponent<PaintStampPanelItem> ()) {
									if (PanelAlign.GetPanel ("StickerTypePanel").currentPanelState != PanelAlign.PanelState.show) {
										Debug.Log (hit.collider.GetComponent<PaintStampPanelItem> ().stampName);
										Painter.instance.SetToolStamp ();
										Painter.instance.SetStampImage (hit.collider.GetComponent<PaintStampPanelItem> ().stampName);
										PanelAlign.HideAllPanels ();
									}
								} else if (hit.collider.GetComponent<StickerItem> () && hit.collider.GetComponent<StickerItem> ().currentStickerState == StickerItem.StickerState.onPanel) {
									if (PanelAlign.GetPanel ("Sticker_Panel_Items_Colorful").currentPanelState != PanelAlign.PanelState.show || PanelAlign.GetPanel ("Sticker_Panel_Items_White").currentPanelState != PanelAlign.PanelState.show) {
										hit.collider.GetComponent<StickerItem> ().SelectSticker ();
										PanelAlign.HideAllPanels ();
									}
								}
								// Every hit button that was scaled up on press is scaled back down
								// after dispatch.
								if (hit.collider.GetComponent<ButtonAnimation> ()) {
									hit.collider.GetComponent<ButtonAnimation> ().ScaleDown (false, true);
								}
							} else {
								Debug.Log ("No Hits");
							}
						}
					} else {
						Debug.Log ("else");
					}
				} else {
					// Drag release: every button in the scene returns to normal scale, whatever
					// was pressed.
					ButtonAnimation[] buttons = FindObjectsOfType<ButtonAnimation>();
					foreach (var item in buttons) {
						item.ScaleDown(true, false);
					}
					// Panels close and the colour panel is re-enabled only if no scroll drag,
					// colour-picker or quit-dialog flag is set. EnablePaint clears those flags.
					if (!isDragNow && !isColorPanel && !isQuitDialog) {
						Debug.Log ("HIDE ALL PANELS!!!");
						PanelAlign.HideAllPanels();
						ColorPanelStatus(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets the brush size and resets dragEnd to zero, as each tool change does.
	/// </summary>
	void SetSize(float _size) {
		Painter.instance.SetBrushSize(_size);
		Painter.instance.dragEnd = Vector2.zero;
	}

	/// <summary>
	/// With the sticker tool active, the colour goes to StickerController instead of the brush. For
	/// every other tool, Painter's col takes the item's colour.
	/// </summary>
	public void SetColor(ColorItem _ci) {
		Debug.Log ("SetColor");
		switch (Painter.instance.tool) {
		case Tool.Sticker:
			StickerController.instance.SetColor (_ci);
			return;
		default:
			Painter.instance.col = _ci.col;
			Debug.Log ("SetColor: " + currentSelectedPaintColorPanel.name);
			return;
		}
	}
}
