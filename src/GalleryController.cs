/*
 * Runs a gallery scene where a character walks along a row of picture stands. Each stand is a
 * SceneElement cloned from srcSceneElement at x = 20 × index and parked out of view at y -30.
 * Start loads the saved images through GalleryReader and hands them to PanelImages. It then builds
 * the stands from the unlocked count kept in PlayerPrefs, wires the UI buttons and starts the
 * spoken intro. Prev and Next shift currentActiveElement and currentPosX together, bring the
 * target stand into view, and send the camera and player toward it. Update handles taps on stands
 * and first-menu buttons, re-enables the arrows once the camera arrives, and counts down the idle
 * timer; currentSceneState decides which taps count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GalleryController : MonoBehaviour {

	/// <summary>
	/// Used twice: as the unlocked count written on first launch, and as the number of extra slots
	/// InitFrames loops past the saved count.
	/// </summary>
	private const int defaultOpenFrames = 3;

	/// <summary>
	/// Set in Awake; SaveFramesCount reads it so stands are refreshed only while a controller
	/// exists.
	/// </summary>
	public static GalleryController instance;

	public SceneState currentSceneState;
	public GameObject srcSceneElement;

	public List<GalleryImageParams> list_GalleryImageParams = new List<GalleryImageParams>();

	public List<SceneElement> list_SceneElement = new List<SceneElement>();

	/// <summary>
	/// On a change of direction the stand being returned to is still at y 0 where the walk came
	/// from, so Prev/Next leave it in place instead of teleporting it.
	/// </summary>
	LastDir currentLastDir = LastDir.none;

	public enum LastDir {next, prev, none }
	public enum SceneState {main, PanelFirstMenu, PanelImages, PanelFrames }

	Button ButtonPrev;
	Button ButtonNext;

	/// <summary>
	/// World x of the active stand, stepped by 20 to match the spawn spacing. It is not wrapped
	/// when currentActiveElement wraps, so stands keep being re-placed further along the same line.
	/// </summary>
	int currentPosX = 0;

	int currentActiveElement = 0;

	PlayerController player;

	bool isPlayerReachedPoint = false;

	AudioClip buttonSound;

	float idleTimer;

	bool idleState; //idle status

	bool tutorial;

	/// <summary>
	/// Holds the running hint coroutine so a move or a panel opening can stop it.
	/// </summary>
	Coroutine tutorialCoroutine;

	float tutorialTimer = 7f;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
		player = GameObject.Find("Peppa").GetComponent<PlayerController>(); //give the player a character

		CameraController.instance.SetCameraMovementType(CameraController.CameraMovementType.towards);

		// Order matters: images are loaded before the panel is initialised, and InitFrames fills
		// list_SceneElement before SetStartPositions reads index 0.
		list_GalleryImageParams = GalleryReader.instance.LoadAllFilesFromDir(); //load image list
		PanelImages.instance.InitPanel(list_GalleryImageParams); //initialize it
		InitFrames();

		// The PlayerPrefs flag inside OnAdsEnabled keeps this bonus to one frame even if the
		// OnAdsEnabled event also fires later.
		if (ManagerGoogle.Instance != null)  //if ads are disabled, one more frame is unlocked
		{
			OnAdsEnabled(ManagerGoogle.Instance.IsAdmobEnabled());
		}

		ButtonPrev = GameObject.Find("ButtonPrev").GetComponent<Button>();
		ButtonPrev.onClick.AddListener(() => OnButtonPrev());

		ButtonNext = GameObject.Find("ButtonNext").GetComponent<Button>();
		ButtonNext.onClick.AddListener(() => OnButtonNext());

		GameObject.Find("ButtonMenu").GetComponent<Button>().onClick.AddListener(() => GoToMainMenu());

		SetStartPositions();

		buttonSound = Resources.Load("Sounds/NonLanguage/Button - Click") as AudioClip;

		idleTimer = 10f; //wait before the characters appear
		tutorialCoroutine = StartCoroutine(StartPhrases());
	}
	// The logic for key phrases at the start of the scene
	IEnumerator StartPhrases()
	{
		yield return StartCoroutine(TalkDelayed("hp-15", 1f));

		// hp-16 is spoken only when the gallery folder yielded no images.
		if (list_GalleryImageParams.Count == 0)
		{
			yield return StartCoroutine(TalkDelayed("hp-16", 1f));
			yield return new WaitForSeconds(0.5f);
		}
		if (PlayerPrefs.GetInt("GalleryTutorial", 0) == 0)
		{
			yield return new WaitForSeconds(1f);
			// Not yielded, so StartPhrases ends here and these phrases run as a separate
			// coroutine, kept in tutorialCoroutine so a move stops them too.
			tutorialCoroutine = StartCoroutine(TalkDelayed(new string[] { "hp-17", "hp-18" }, 1f));
			// The flag is written right after the tutorial coroutine starts, so leaving the scene
			// early still counts the tutorial as shown.
			PlayerPrefs.SetInt("GalleryTutorial", 1); 
		}
	}
	//hints pointing at the frames and images buttons
	IEnumerator FramePictureTutorial()
	{
		yield return new WaitForSeconds(1f);
		GameObject.Find("ButtonFrames").GetComponentInChildren<Animator>().Play("Hand");
		while (player.TalkDelayed("hp-19", false)) yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(3f);
		GameObject.Find("ButtonFrames").GetComponentInChildren<Animator>().Play("HandOut");
		GameObject.Find("ButtonImages").GetComponentInChildren<Animator>().Play("Hand");
		while (player.TalkDelayed("hp-20", false)) yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(3f);
		GameObject.Find("ButtonImages").GetComponentInChildren<Animator>().Play("HandOut");
		// Written only after both hints finish; if a move stops this coroutine first, the hints
		// play again the next time the first menu opens.
		PlayerPrefs.SetInt("FramesImagesTutorial", 1);
	}

	/// <summary>
	/// Waits delay seconds, then polls player.TalkDelayed each frame until it returns false, so
	/// callers can yield on it to chain phrases.
	/// </summary>
	public IEnumerator TalkDelayed(string phrase, float delay = 0.5f)
	{
		yield return new WaitForSeconds(delay);
		while (player.TalkDelayed(phrase)) yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Adds a 0.5 s pause after every phrase, including the last. For example, two phrases with
	/// delay 1 take at least 2 s plus speaking time.
	/// </summary>
	public IEnumerator TalkDelayed(string[] phrases, float delay = 0.5f)
	{
		yield return new WaitForSeconds(delay);
		for (int i = 0; i < phrases.Length; i++)
		{
			while (player.TalkDelayed(phrases[i])) yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Kept paired with OnDisable so the static events stop calling this controller once it is
	/// disabled or its scene unloads.
	/// </summary>
	void OnEnable()
	{
		PanelImages.OnClosePanelNoChoice += PanelImages_OnClosePanelNoChoice;
		PanelFrames.OnClosePanelNoChoice += PanelFrames_OnClosePanelNoChoice;
		PanelImages.OnSelectImage += PanelImages_OnSelectImage;
		PanelFrames.OnSelectFrame += PanelFrames_OnSelectFrame;
		ManagerGoogle.OnAdsEnabled += OnAdsEnabled;
	}

	void OnDisable()
	{
		PanelImages.OnClosePanelNoChoice -= PanelImages_OnClosePanelNoChoice;
		PanelFrames.OnClosePanelNoChoice -= PanelFrames_OnClosePanelNoChoice;
		PanelImages.OnSelectImage -= PanelImages_OnSelectImage;
		PanelFrames.OnSelectFrame -= PanelFrames_OnSelectFrame;
		ManagerGoogle.OnAdsEnabled -= OnAdsEnabled;
	}

	void PanelFrames_OnClosePanelNoChoice()
	{
		SetSceneState(SceneState.main);
	}

	void PanelImages_OnClosePanelNoChoice()
	{
		SetSceneState(SceneState.main);
	}

	private void OnAdsEnabled(bool isAdsEnabled) //If Admob advertising is disabled, one more frame is unlocked once
	{
		if (!isAdsEnabled) //Admob is disabled
		{
			if (PlayerPrefs.GetInt("isFirstLauchAfterDeleteApp") == 0) //Initialization on first occurrence.  After the first reinstall the app, the condition is executed
			{
				PlayerPrefs.SetInt("isFirstLauchAfterDeleteApp", 1);
				SaveFramesCount();
			}
		}
		else //Admob enabled
		{

		}
	}

	/// <summary>
	/// Static so it can run with no gallery loaded. The count persists in PlayerPrefs, and
	/// InitFrames builds from it on the next load.
	/// </summary>
	public static void SaveFramesCount()
	{
		PlayerPrefs.SetInt("CountSceneElements", PlayerPrefs.GetInt("CountSceneElements") + 1);
		if (instance) instance.UpdateFrames();
	}

	void InitFrames()
	{
		// Creates openedCount + 3 stands, of which indices 0 to openedCount are unlocked. For
		// example, a stored 3 gives indices 0–5, with 0–3 unlocked and 4–5 locked.
		if (!PlayerPrefs.HasKey("CountSceneElements")) PlayerPrefs.SetInt("CountSceneElements", defaultOpenFrames);
		int openedCount = PlayerPrefs.GetInt("CountSceneElements"); //how much is already opened
		for (int i = 0; i < openedCount + defaultOpenFrames; i++)
		{
			if (i <= openedCount) DropUnlockedElement(i);
			else DropLockedElement(i);
		}
	}

	void UpdateFrames() //unlocks the lock and throws new ones if there were no locked items
	{
		// Unlocks the stand in view if it is locked; otherwise it unlocks the first locked stand
		// in list order.
		if (list_SceneElement[currentActiveElement].isElementLocked) list_SceneElement[currentActiveElement].BuyElementSuccess();
		else
		{
			foreach (SceneElement se in list_SceneElement)
			{
				if (se.isElementLocked)
				{
					se.BuyElementSuccess();
					break;
				}
			}
		}
		// A new locked stand is appended every time. Its index equals the current count, so its x
		// follows the last stand's.
		DropLockedElement(list_SceneElement.Count);
		foreach (SceneElement se in list_SceneElement)
		{
			// Every stand except the active one drops to y -30. Prev/Next then see y != 0 and
			// teleport it into place when it is reached.
			if (se != list_SceneElement[currentActiveElement]) se.transform.position = new Vector3(se.transform.position.x, -30f);
		}
	}

	void PanelFrames_OnSelectFrame(FrameItemParams fip)
	{
		// The selection goes to the stand in view, and returning to main lets Update accept stand
		// taps again.
		list_SceneElement[currentActiveElement].SetMainFrame(fip);
		SetSceneState(SceneState.main);
	}

	void PanelImages_OnSelectImage(GalleryImageParams gip)
	{
		list_SceneElement[currentActiveElement].SetMainImage(gip);
		SetSceneState(SceneState.main);
	}

	/// <summary>
	/// Differs from DropUnlockedElement only by SetMeLocked instead of loading a saved image. Both
	/// append in call order, so list index equals _num.
	/// </summary>
	void DropLockedElement(int _num)
	{
		GameObject temp = Instantiate(srcSceneElement);
		temp.transform.position = new Vector2(0 + 20 * _num, -30f);
		temp.name = "SceneElement_" + _num;
		SceneElement sem = temp.GetComponent<SceneElement>();
		sem.sceneElementNumber = _num;
		sem.SetMeLocked();
		sem.TryLoadSavedFrame();
		list_SceneElement.Add(sem);
		sem.SetText();
	}

	void DropUnlockedElement(int _num)
	{
		GameObject temp = Instantiate(srcSceneElement);
		temp.transform.position = new Vector2(0 + 20 * _num, -30f);
		temp.name = "SceneElement_" + _num;
		SceneElement sem = temp.GetComponent<SceneElement>();
		sem.sceneElementNumber = _num;
		sem.TryLoadSavedImage();
		sem.TryLoadSavedFrame();
		list_SceneElement.Add(sem);
		sem.SetText();
	}

	void SetStartPositions()
	{
		// Only the first stand is raised to y 0 at the starting x; the others stay hidden until
		// navigated to.
		list_SceneElement[0].transform.position = new Vector2(currentPosX, 0);
	}

	void OnButtonPrev()
	{
		currentActiveElement -= 1;
		// Wraps to the last stand. For example, with 6 stands index 0 becomes 5 while currentPosX
		// goes from 0 to -20.
		if (currentActiveElement < 0) currentActiveElement = list_SceneElement.Count - 1;

		currentPosX -= 20;
		if(currentLastDir == LastDir.prev || currentLastDir == LastDir.none || list_SceneElement[currentActiveElement].transform.position.y != 0) //If the element is retracted (the hat is located 30 less in y) and will move back
		{	
			list_SceneElement[currentActiveElement].transform.position = new Vector2(currentPosX, 0); //teleportation
		} 
			
		currentLastDir = LastDir.prev;
		OnButtonCommon();
		CameraController.instance.SetSpeedMove(6f);
		player.Walk(list_SceneElement[currentActiveElement].PlayerPos.position);
		// Only Prev starts TurnBack, which resets the player's rotation after the walk.
		StartCoroutine(TurnBack());
	}

	IEnumerator TurnBack()
	{
		// Polls WalkCheck each frame and sets the rotation to identity once walking stops.
		while (player.WalkCheck())
		{
			yield return new WaitForEndOfFrame();
		}
		player.transform.rotation = Quaternion.Euler(Vector3.zero);
	}


	void OnButtonNext()
	{
		currentActiveElement += 1;
		if (currentActiveElement > list_SceneElement.Count - 1) currentActiveElement = 0;

		currentPosX += 20;
		if (currentLastDir == LastDir.next || currentLastDir == LastDir.none || list_SceneElement[currentActiveElement].transform.position.y != 0)
		{
			list_SceneElement[currentActiveElement].transform.position = new Vector2(currentPosX, 0);
		} 

		currentLastDir = LastDir.next;
		OnButtonCommon();
		CameraController.instance.SetSpeedMove(4f);
		player.Walk(list_SceneElement[currentActiveElement].PlayerPos.position);
	}

	/// <summary>
	/// Shared by both arrows. It disables them until Update sees the camera arrive, restarts the 10
	/// s idle countdown, and sends busy characters away.
	/// </summary>
	void OnButtonCommon()
	{
		if(tutorialCoroutine != null)
		{
			StopCoroutine(tutorialCoroutine);
			SoundEffectsController.StopAll();
		}

		PanelAlign.HideAllPanels();
		SetSceneState(SceneState.main);

		CameraController.instance.SetTarget(list_SceneElement[currentActiveElement].transform);

		ButtonNext.interactable = false;
		ButtonPrev.interactable = false;
		idleTimer = 10f;
		idleState = false;
		foreach (PlayerController _pc in FindObjectsOfType<PlayerController>())
		{
			if (_pc.isBusy)
			{
				_pc.isBusy = false;
				StartCoroutine(HideCharacters(_pc));
			}
		}
	}

	IEnumerator HideCharacters(PlayerController character)
	{
		yield return new WaitForSeconds(5f);
		// Moves the character far off at (-100, -300) rather than disabling or destroying it.
		character.transform.position = new Vector3(-100f, -300f, 0f);
	}

	void GoToMainMenu()
	{
		SceneManager.LoadScene("menu");
	}

	void Update()
	{
		//for testing
		if (Input.GetKeyDown(KeyCode.Escape)) SceneManager.LoadScene("menu");
		if (Input.GetKeyDown(KeyCode.Z)) {
			PlayerPrefs.DeleteAll();
			Debug.Log("PlayerPrefs.DeleteAll");
		}

		// Taps over UI are skipped. Other taps use a zero-length 2D raycast at the world point,
		// and every collider under the point is visited.
		if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
		{
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D[] hit = Physics2D.RaycastAll(mousePos, Vector2.zero);
			if (hit != null)
			{
				foreach(RaycastHit2D _hit in hit) //check what is in the zone of the hit
				{
					if (_hit.collider)
					{
						if(_hit.collider.GetComponent<SceneElement>() && currentSceneState == SceneState.main)
						{
							SceneElement se = _hit.collider.GetComponent<SceneElement>();
							if (se.isElementLocked) //If elements are closed
							{
								// A locked stand starts a purchase, with the product chosen by
								// whether ads are enabled. Nothing happens if either manager is
								// missing.
								if (BillingManager.Instance != null && ManagerGoogle.Instance != null)
								{
									
									BillingManager.Products product = ManagerGoogle.Instance.IsAdmobEnabled() ? BillingManager.Products.unlock_frames_don_not_use_these_frames_are_dumb : BillingManager.Products.buy_frames_to_support_developer;
									BillingManager.Instance.Purchase(product);
									
								}
							}
							else
							{
								// ButtonNext.interactable doubles as "camera has arrived", so the
								// first menu cannot open mid-move.
								if (ButtonNext.interactable) {
									SetSceneState(SceneState.PanelFirstMenu);
									PanelAlign.ShowPanel("PanelFirstMenu");
									idleTimer = 10f;

									if (PlayerPrefs.GetInt("FramesImagesTutorial", 0) == 0)
									{
										if (tutorialCoroutine != null)
										{
											StopCoroutine(tutorialCoroutine);
											player.StopTalking();
										}
										tutorialCoroutine = StartCoroutine(FramePictureTutorial());
									}
								}
							}

							if (GameSettings.IsSoundsEnabled()) AudioSource.PlayClipAtPoint(buttonSound, transform.position, 0.5f);

						}
						else if (currentSceneState == SceneState.PanelFirstMenu)
						{
							// In the first-menu state its buttons are world colliders, matched by
							// GameObject name.
							if (_hit.collider.name == "ButtonImages")
							{
								SetSceneState(SceneState.PanelImages);
								if (tutorialCoroutine != null)
								{
									StopCoroutine(tutorialCoroutine);
									SoundEffectsController.StopAll();
								}
								PanelImages.instance.ShowPanelImages(); //Open the image panel
								PanelAlign.HidePanel("PanelFirstMenu");
								idleTimer = 10f;
							}

							else if (_hit.collider.name == "ButtonFrames")
							{
								PanelAlign.HidePanel("PanelFirstMenu");
								SetSceneState(SceneState.PanelFrames);
								if (tutorialCoroutine != null)
								{
									StopCoroutine(tutorialCoroutine);
									SoundEffectsController.StopAll();
								}
								PanelFrames.instance.ShowPanelFrames(); //Open the frames panel
								idleTimer = 10f;

								// These phrase coroutines are not stored in tutorialCoroutine, so
								// the stop calls in OnButtonCommon do not target them.
								if (PlayerPrefs.GetInt("FramesTutorial", 0) == 0)
								{
									StartCoroutine(TalkDelayed(new string[] { "hp-21", "hp-22", "hp-23" }, 1f));
									PlayerPrefs.SetInt("FramesTutorial", 1); 
								}
								else
								{
									StartCoroutine(TalkDelayed("hp-28"));
								}
							}
							else if (_hit.collider.name == "ButtonClosePanel")
							{
								Debug.Log("Message");
								PanelAlign.HidePanel("PanelFirstMenu");
								SetSceneState(SceneState.main);
								// Ends the hit loop so nothing else under the same tap is handled
								// once the menu closes.
								break;
							}

							if (GameSettings.IsSoundsEnabled()) AudioSource.PlayClipAtPoint(buttonSound, transform.position, 0.5f);
						}
					}
				}
			}
		}

		// Vector2.Distance ignores z, so only the camera's x and y must be within 0.5 of the
		// stand.
		if(Vector2.Distance(Camera.main.transform.position, list_SceneElement[currentActiveElement].transform.position) < 0.5f)
		{
			ButtonNext.interactable = true;
			ButtonPrev.interactable = true;
		}

		if (!idleState)
		{                                           // default value is - 10
			idleTimer -= Time.deltaTime;
			// Fires once per move. idleState blocks repeat spawns until OnButtonCommon clears it
			// and restarts the 10 s countdown.
			if (idleTimer < 0)
			{
				list_SceneElement[currentActiveElement].SpawnCharacters();
				idleState = true;
			}
		}
	}

	public void SetSceneState(SceneState _ss)
	{
		currentSceneState = _ss;
	}
}
