/*
 * Runs a painting session on a PaintSquare. ActivateGrafMode stores the square, switches the main
 * camera to graf mode and asks the HUD to show. The HUD's fade callbacks then drive OnShow, which
 * pauses the game and sets up drawing or the pseudo entry, and OnHide. The current PaintElement
 * and its 3D tool set are instantiated on the square and replaced as the player moves through the
 * prefab array, and OnGenerateElement reports each new element. OnHide's coroutine either commits
 * the painting or, on cancel, destroys the element and tools, then resumes the game and restores
 * the ambience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class GrafVisualManager : MonoBehaviour {
	/// <summary>
	/// Normal builds normalPrefab; PaintElement picks from paintElementPrefabsArray (see
	/// SetGrafType).
	/// </summary>
	public enum GrafType
	{
		Normal = 0,
		PaintElement = 1
	}

	//singleton
	private static GrafVisualManager instance;

	/// <summary>
	/// Set in Awake with no duplicate check, so it is null before any Awake and holds the most
	/// recently awakened instance.
	/// </summary>
	public static GrafVisualManager Instance
	{ 
		get { return instance; }
	}

	/// <summary>
	/// Assigned by ActivateGrafMode and kept after hiding; most methods dereference it, so a
	/// session must have been activated first.
	/// </summary>
	private PaintSquare paintedSquare;
	private HUDGraf grafHud;

    #region PaintElements
    [Header("Visual grafs")]
	public PaintElement[] paintElementPrefabsArray;
	private int paintArrayIndex;

	//askForPseudo
	public PaintElement askForPseudoPrefab;

    //normalGraf
    private GrafType currentType;
    public PaintElement normalPrefab;
    #endregion

    #region Items management
    [Header("3d items")]
	private ItemsAppear currentTools;
	public PaintElement CurrentElement
	{
		get { return currentElement; }
	}

	private PaintElement currentElement;

	public delegate void PaintElementDelegate(PaintElement _element);
	public PaintElementDelegate OnGenerateElement;
	public int PaintArrayIndex
	{
		get { return paintArrayIndex; }
	}

	public GrafType CurrentType
	{
		get { return currentType; }
	}

	#endregion

	public delegate void VoidDelegate();
	public VoidDelegate OnActivateGrafMode;

	/// <summary>
	/// True from ActivateGrafMode until OnHide; it gates InitDrawCamera, which also runs as an
	/// orientation-change callback.
	/// </summary>
	private bool isActive;

	#region Device orientation camera management
	private DeviceOrientationManager deviceOrientationManager;

	[Header("Finalisation")]
	public float grafApparitionDuration = 2f;

	[Header("Focales")]
	[SerializeField] private float landscapeFoV = 60;
	[SerializeField] private float portraitFoV = 100;

	/// <summary>
	/// Picks portraitFoV for both portrait orientations and landscapeFoV for every other value,
	/// face up or down included. It applies that value to both cameras and then shows the draw
	/// camera's render texture in the preview.
	/// </summary>
	private void InitDrawCamera(DeviceOrientation _orientation)
	{
		if (!isActive)
			return;

		float fieldOfView = landscapeFoV;
		if (_orientation == DeviceOrientation.Portrait || _orientation == DeviceOrientation.PortraitUpsideDown)
			fieldOfView = portraitFoV;

		paintedSquare.drawCamera.GetComponent<Camera>().fieldOfView = fieldOfView;
		paintedSquare.grafViewCamera.fieldOfView = fieldOfView;

		paintedSquare.drawCanvas.GetComponent<CanvasWorldSpaceScreenScaler>().WaitAndUpdateWorldSpaceScreenScale();

		paintedSquare.drawCamera.gameObject.SetActive(true);
		// Copied after the field of view is set, so the draw camera uses the view camera's new
		// projection and strokes line up with the view.
		paintedSquare.drawCamera.GetComponent<Camera>().projectionMatrix = paintedSquare.grafViewCamera.GetComponent<Camera>().projectionMatrix;
		paintedSquare.drawCamera.InitRenderTexture();
		paintedSquare.currentDraw.gameObject.SetActive(true);
		paintedSquare.currentDraw.texture = paintedSquare.drawCamera.outPutRenderTexture;

        // The element is rebuilt after the end of the frame, once the canvas scale update has been
        // requested.
        StartCoroutine(WaitAndReinitCurrentElement());
    }

	/// <summary>
	/// The pseudo element keeps typed text: the input is saved before regeneration, which may
	/// prefill the stored pseudo, and reapplied after. Any other element is rebuilt from the array
	/// at paintArrayIndex, so a normalPrefab element becomes an array element.
	/// </summary>
	IEnumerator WaitAndReinitCurrentElement()
    {
        yield return new WaitForEndOfFrame();

        if (currentElement != null)
        {
            if (currentElement.Category == PaintElement.GrafType.AskPseudo)
            {
                string pseudoTemp = grafHud.inputField.text;
                GeneratePaintElement(askForPseudoPrefab);
                grafHud.PseudoValueChange(pseudoTemp);
            }
            else
            {
                GeneratePaintElement(paintElementPrefabsArray[paintArrayIndex]);
            }
        }
    }

	private void OnDestroy()
	{
		// Releases the texture that InitDrawCamera last assigned to the draw preview.
		if(paintedSquare != null && paintedSquare.currentDraw != null && paintedSquare.currentDraw.texture != null)
			Destroy(paintedSquare.currentDraw.texture);
	}

	#endregion

	#region FLOW

	private void Awake()
	{
		instance = this;
	}

	private void Start () {
		grafHud = HUDInGameManager.Instance.GrafHUD;

		grafHud.OnFadeInToShow += OnShow;
		grafHud.OnFadeInToHide += OnHide;
	}

	/// <summary>
	/// Only starts the session; setup happens in OnShow once the HUD fades in, which is why
	/// paintedSquare must already be stored here.
	/// </summary>
	public void ActivateGrafMode(PaintSquare _paintedSquare)
	{
		if (OnActivateGrafMode != null)
			OnActivateGrafMode.Invoke();

		isActive = true;

		paintedSquare = _paintedSquare;

		//basic camera
		CameraManager.Instance.MainCamera.ChangeCameraMode(InfiltrationCamera.CameraModeParameters.CameraMode.Graf);

		//camera
		HUDInGameManager.Instance.ShowGrafHUD(_paintedSquare.askForPseudo);

		VandalsAudioManager.Instance.AmbPaint();
	}

	/// <summary>
	/// Pseudo squares get the pseudo element and skip InitDrawCamera, so the draw camera stays off
	/// for them.
	/// </summary>
	private void OnShow()
	{
		GameManager.Instance.PauseGame();

		CameraManager.Instance.SetCurrentCamera(paintedSquare.grafViewCamera);


		//element
		if (paintedSquare.askForPseudo)
		{
			GeneratePaintElement(askForPseudoPrefab);
		}
		else
		{
			HUDInGameManager.Instance.GrafHUD.drawManager.SetDrawActive(true);
			InitDrawCamera(DeviceOrientationManager.GetInstance().CurrentOrientation);
		}
	}

	private void OnEnable()
	{
		deviceOrientationManager = DeviceOrientationManager.GetInstance();
		deviceOrientationManager.Register(InitDrawCamera);
	}

	private void OnDisable()
	{
		deviceOrientationManager.Unregister(InitDrawCamera);
	}

	/// <summary>
	/// isActive is cleared first, so an orientation change during hiding cannot re-enable the draw
	/// camera.
	/// </summary>
	private void OnHide()
    {
		isActive = false;

		paintedSquare.drawCamera.gameObject.SetActive(false);
		StartCoroutine(HiddingProcess());	
	}

	/// <summary>
	/// On commit the timing is: end of frame, end of frame, then 0.5 s, then grafApparitionDuration
	/// before the game resumes. With the default of 2, the game resumes about 2.5 s after hiding,
	/// and EndAction follows 1.5 s later.
	/// </summary>
	private IEnumerator HiddingProcess()
	{
		// Read once, so both branches below follow the state at the moment of hiding.
		bool actionCanceled = HUDInGameManager.Instance.GrafHUD.IsActionCanceled;
		if (!actionCanceled)
		{
			paintedSquare.pictureCamera.gameObject.SetActive(true);
			paintedSquare.pictureCamera.TakeScreenShot();
			paintedSquare.IsActionActive = false;
			
			yield return new WaitForEndOfFrame();

			if (paintedSquare.askForPseudo)
			{
				// Reads the text that PseudoValueChange wrote into the element.
				OptionsManager.Instance.Pseudo = currentElement.GetComponent<TextMeshProUGUI>().text;
				OptionsManager.Instance.Save();
			}
		}
		else
		{
			paintedSquare.SetActionVisible(true, true);

			if (currentElement != null)
				Destroy(currentElement.gameObject);

			if (currentTools != null)
				Destroy(currentTools.gameObject);

			// Back to the first visit's type: the next SetGrafType(Normal) is skipped as unchanged,
			// so the next visit opens in draw mode with no element, as the first one does.
			currentType = GrafType.Normal;
		}

		paintedSquare.finalDraw.gameObject.SetActive(false);
		paintedSquare.currentDraw.gameObject.SetActive(false);
		paintedSquare.previousDraw.gameObject.SetActive(false);

		CameraManager.Instance.MainCamera.ResetFocale();
		CameraManager.Instance.ActivateStrategicCamera();

		yield return new WaitForEndOfFrame();

		// Drawn elements have their drawing cleared and drawing turned off; the pseudo element has
		// none.
		if (currentElement != null && currentElement.Category != PaintElement.GrafType.AskPseudo)
		{
			HUDInGameManager.Instance.GrafHUD.drawManager.CleanCurrentCharacterScreen();
			HUDInGameManager.Instance.GrafHUD.drawManager.SetDrawActive(false);
		}
			
		if (!actionCanceled)
		{
			// The element starts invisible and fades in over grafApparitionDuration after the
			// spray sound and the 0.5 s delay.
			if (currentElement != null)
				currentElement.SetAlpha(0);

			AudioManager.Instance.PlaySound2D("player_graff");
			Player.Instance.GetComponent<PlayerAnimationEvents>().PlaySprayFxEvent();
			yield return new WaitForSeconds(0.5f);

			if (currentElement != null)
				currentElement.StartApparition(grafApparitionDuration);
			
            paintedSquare.PaintIt();

			// The final drawing is shown for drawn elements, and also when there is no element.
			if (currentElement == null || currentElement.Category != PaintElement.GrafType.AskPseudo)
			{
				paintedSquare.finalDraw.gameObject.SetActive(true);
				paintedSquare.finalDraw.gameObject.GetComponent<ValueMovementFloat>().Move(ValueStartType.START_W_A, ValueMovementType.GO_TO_VALUEB);
			}
			yield return new WaitForSeconds(grafApparitionDuration);
		}

		GameManager.Instance.ResumeGame();

		if (!actionCanceled)
		{
			Player.Instance.EndPaintAction();

			yield return new WaitForSeconds(1.5f);
			Player.Instance.EndAction(true);
		}
		else
		{
			GameManager.Instance.PlayerActionCanceled();
		}

		paintedSquare.pictureCamera.gameObject.SetActive(false);

		if (Player.Instance.IsChased)
		{
            VandalsAudioManager.Instance.AmbChased();
		}
		else
		{
			VandalsAudioManager.Instance.AmbNeutral();
		}
	}

	#endregion

	//called from function button on input field end edot
	public void DisableStencilBeforeScreenshot()
	{
		// Only the pseudo element's images are turned off; other categories are left as they are.
		if (currentElement != null && currentElement.Category == PaintElement.GrafType.AskPseudo)
		{
			currentElement.SetImagesEnable(false);
		}
	}

	public void SetCurrentElementActive(bool _activation)
	{
		if (currentElement != null)
			currentElement.gameObject.SetActive(_activation);
	}

	/// <summary>
	/// The environment step runs first because it compares against the old element's category. The
	/// old element is then destroyed and the new one is parented to drawCanvas at its local layout.
	/// A stored pseudo that is empty or equals "Pseudo" is not prefilled.
	/// </summary>
	private void GeneratePaintElement(PaintElement _elementPrefab)
	{
		GeneratePaintElementEnvironment(_elementPrefab);

		if (currentElement != null)
			Destroy(currentElement.gameObject);

		currentElement = Instantiate<PaintElement>(_elementPrefab, paintedSquare.drawCanvas.transform, false);
		currentElement.Init();

		// Without a mask on the new element, the previous mask texture and scale stay in place.
		if (currentElement.usedMask != null)
		{
			paintedSquare.mask.ChangeMaskTexture(currentElement.usedMask);
			paintedSquare.mask.transform.localScale = currentElement.mainImageRectTransform.localScale;
		}

		if (currentElement.Category == PaintElement.GrafType.AskPseudo && !string.IsNullOrEmpty(OptionsManager.Instance.Pseudo) && OptionsManager.Instance.Pseudo != "Pseudo")
		{
			grafHud.inputField.text = OptionsManager.Instance.Pseudo;
			grafHud.PseudoValueChange(OptionsManager.Instance.Pseudo);
		}

		//on lance l'event
		if (OnGenerateElement != null)
			OnGenerateElement.Invoke(currentElement);
	}

	/// <summary>
	/// The tool prefab is loaded from Resources at "GrafTools/" plus the category's enum name.
	/// Masking is left on only for Poster and AskPseudo.
	/// </summary>
	private void GeneratePaintElementEnvironment(PaintElement _paintElement)
	{
		//already good category
		if (currentElement != null && _paintElement.Category == currentElement.Category)
			return;

		//destroy ol one
		if (currentTools != null)
			Destroy(currentTools.gameObject);

		paintedSquare.drawCollider.enabled = true;
		SetMask (true);

		//generate environment
		GenerateTools(Resources.Load("GrafTools/" + _paintElement.Category) as GameObject);

		//toys to desativate the mask
		if (_paintElement.Category != PaintElement.GrafType.Poster && _paintElement.Category != PaintElement.GrafType.AskPseudo)
		{
			SetMask (false);
		}
	}

	/// <summary>
	/// The prefab must carry ItemsAppear. It is placed at itemsPosition with that transform's pose
	/// and parented to it. Chapter materials are applied only when a current chapter exists.
	/// </summary>
	public void GenerateTools(GameObject _itemsGO)
	{
		GameObject items = Instantiate<GameObject>(_itemsGO);
		currentTools = items.GetComponent<ItemsAppear>();
		currentTools.transform.position = paintedSquare.itemsPosition.position;
		currentTools.transform.rotation = paintedSquare.itemsPosition.rotation;
		currentTools.transform.SetParent(paintedSquare.itemsPosition);

		ChaptersManager.Chapter chapter = ChaptersManager.Instance.GetCurrentChapter();
		if (chapter != null)
			currentTools.SetMaterials(chapter.graffToolsMaterial);
	}

	public void NextElement()
	{
		// Wraps to the start, e.g. with 4 prefabs, index 3 becomes 0.
		paintArrayIndex++;
		if (paintArrayIndex >= paintElementPrefabsArray.Length)
			paintArrayIndex = 0;
		
		GeneratePaintElement(paintElementPrefabsArray[paintArrayIndex]);
	}

	public void PreviousElement()
	{
		// Wraps to the end, e.g. with 4 prefabs, index 0 becomes 3.
		paintArrayIndex--;
		if (paintArrayIndex < 0)
			paintArrayIndex = paintElementPrefabsArray.Length - 1;

		GeneratePaintElement(paintElementPrefabsArray[paintArrayIndex]);
	}

	public void SetCategoryElementToId(int _index)
	{
		// Clamps into range, e.g. with 5 prefabs, 9 gives 4 and -2 gives 0.
		paintArrayIndex = Mathf.Max(0,Mathf.Min(Mathf.Max(0, paintElementPrefabsArray.Length - 1), _index));
		GeneratePaintElement(paintElementPrefabsArray[paintArrayIndex]);
	}

	public void SetMask(bool _value)
	{
		paintedSquare.mask.isMaskingEnabled = _value;
	}

	/// <summary>
	/// Returns null before any session has been activated.
	/// </summary>
	public Texture2D GetLastPaintScreenshot()
	{
        if (paintedSquare == null)
			return null;

		return paintedSquare.pictureCamera.screenShot;
	}

	public void PseudoValueChange(string _pseudo)
	{
		if (currentElement != null)
		{
			currentElement.GetComponent<TextMeshProUGUI>().text = _pseudo;
		}
	}

	/// <summary>
	/// Random.Range with ints excludes the max, so the index falls in 0..Length-1.
	/// </summary>
	private void GenerateRandomPaintElement()
	{
		paintArrayIndex = Random.Range(0, paintElementPrefabsArray.Length);
		GeneratePaintElement(paintElementPrefabsArray[paintArrayIndex]);
	}

	/// <summary>
	/// A repeated type returns early, with no regeneration and no new random pick. A forced index
	/// above -1 overrides the random pick and is used as given, e.g. (PaintElement, 2) gives index
	/// 2.
	/// </summary>
	public void SetGrafType(GrafType _type, int _forcedIndex = -1)
	{
		if (_type == currentType)
			return;

		currentType = _type;

		//is normal graf
		if (currentType == GrafType.Normal)
		{
			GeneratePaintElement(normalPrefab);
		}
		else
		{
            paintArrayIndex = Random.Range(0, paintElementPrefabsArray.Length);
            if (_forcedIndex > -1)
                paintArrayIndex = _forcedIndex;

			GeneratePaintElement(paintElementPrefabsArray[paintArrayIndex]);
		}
	}
}
