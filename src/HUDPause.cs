/*
 * Runs the pause menu. Show pauses the game, refreshes the read-count pastille and the objective
 * list, sets the menu and Black Book buttons and triggers "show". Hide triggers "hide", and
 * EndHide deactivates the menu and resumes the game. Objective rows are created once per
 * objective, cached in a dictionary and refreshed on every Show. The buttons resume, reload the
 * scene, return to the main scene with the chapter name, or open the Black Book. While enabled,
 * the menu listens for device orientation to reposition the objectives panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//----------
public class HUDPause : MonoBehaviour
{
	public HUD_PastilleReadCount pastille;

    [SerializeField] Animator animatedParent;

    [Header("Objectives")] 
	ObjectivesManager objManager;
	public Transform objectivesParent;
	public HUDPauseObjective objectivePrefab;
    Dictionary<ObjectivesManager.Objective, HUDPauseObjective> currentObjDict = new Dictionary<ObjectivesManager.Objective, HUDPauseObjective>();
    public TextMeshProUGUI txt_mapNumber;

    public Transform btnsParent;

    [SerializeField] Button btnMenu;
    [SerializeField] Button btnBlackBook;

    //----------
    private DeviceOrientationManager deviceOrientationManager;

    // Use this for initialization
    void Awake()
    {
        objManager = ObjectivesManager.GetInstance();

		// Subscribed in Awake, before Start deactivates the object, so the level name still
		// arrives while the menu is hidden.
		ChaptersManager.Instance.OnCurrentLevelFound += InitLevelName;
    }

    //----------
    void Start()
    {
		gameObject.SetActive(false);
    }
    
    void InitLevelName()
	{
        if(ChaptersManager.Instance.CurrentLevel != null)
        {
            txt_mapNumber.text = ChaptersManager.Instance.CurrentLevel.levelDisplayName;
        }
		// The handler removes itself, so the name is set only for the first level found.
		ChaptersManager.Instance.OnCurrentLevelFound -= InitLevelName;
	}
    //----------
    public void Show()
    {
        GameManager.Instance.PauseGame();

        gameObject.SetActive(true);
        pastille.UpdateCount();
        SetObjectives();

        // A reference comparison disables the menu and Black Book buttons only on the first level
        // of the first chapter.
        if(ChaptersManager.Instance.CurrentLevel == ChaptersManager.Instance.Chapters[0].levels[0])
        {
            btnMenu.interactable = false;
            btnBlackBook.interactable = false;
        }
        else
        {
            btnMenu.interactable = true;
            btnBlackBook.interactable = true;
        }

        animatedParent.SetTrigger("show");
    }

    //----------
    public void Hide()
    {
        animatedParent.SetTrigger("hide");
    }

    //----------
    void EndHide()
    {
        gameObject.SetActive(false);
        GameManager.Instance.ResumeGame();
    }

    //----------
    void SetObjectives()
    {
        int objCount = objManager.GetResolvedObjectivesCount();

        foreach(ObjectivesManager.Objective obj in objManager.usedObjectives)
        {
            // Rows are reused, so pausing again refreshes the existing views instead of adding
            // duplicates.
            if (!currentObjDict.ContainsKey(obj))
            {
                HUDPauseObjective newObjView = Instantiate(objectivePrefab);
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position.
                newObjView.transform.SetParent(objectivesParent.transform, false);

                currentObjDict.Add(obj, newObjView);
            }

            ObjectivesManager.GetInstance().CheckObjective(obj, false);
            currentObjDict[obj].Init(obj);
            // Init resets the row to its off look and SetSuccess then lights it if resolved, so
            // both calls are needed in this order.
            currentObjDict[obj].SetSuccess();
        }
    }

    //----------
    public void BtnResume()
    {
        HUDInGameManager.Instance.ResumeGame();
    }

    //----------
    public void BtnRetry()
    {
		VandalsAudioManager.Instance.StopAllForNewScene(1f, 1f);
        SceneLoader.Instance.ReloadCurrentSceneAsync();        
    }

    //----------
    public void BtnHome()
    {
		// Stays empty when there is no current chapter.
		string levelNameToSave = string.Empty;
		ChaptersManager.Chapter chapter = ChaptersManager.Instance.GetCurrentChapter ();
		if (chapter != null) 
			levelNameToSave = chapter.name;

		SceneLoader.Instance.LoadSceneAsync(ChaptersManager.Instance.GetMainSceneName(), -1f, levelNameToSave);
    }   

    //----------
    public void BtnBook()
    {
        HUDInGameManager.Instance.ShowBlackbook();

		AudioManager.Instance.PlaySound2D("ui_blackbook_menu_open");
    }

    //----------
    void OnEnable()
    {
        deviceOrientationManager = DeviceOrientationManager.GetInstance();
        // Registering on enable and unregistering on disable limits orientation callbacks to while
        // the menu is shown.
        deviceOrientationManager.Register(UpdateOrientation);
    }

    //----------
    void OnDisable()
    {
        deviceOrientationManager.Unregister(UpdateOrientation);
    }

    //----------
    public void UpdateOrientation(DeviceOrientation _orientation)
    {        
        // The objectives panel sits at y 65 in landscape and at y 200 in either portrait
        // orientation.
        Vector2 cardPos = new Vector2(0f, 65f);

        if (_orientation == DeviceOrientation.Portrait || _orientation == DeviceOrientation.PortraitUpsideDown)
        {
            cardPos = new Vector2(0f, 200f);
        }
        objectivesParent.GetComponent<RectTransform>().anchoredPosition = cardPos;
    }
}
