/*
 * Scene-level coordinator for the gameplay camera: it chooses which CameraStateZone, if any,
 * drives the InfiltrationCamera and forwards pinch gestures to its zoom. Start subscribes to
 * InputManager pinch events and to the GameManager end-of-turn event, so the zone is re-evaluated
 * after each player turn from the player's ground position. Zones are added through
 * AddCameraStateZone, and a null state means no zone is active. SetCurrentCamera keeps a single
 * active object tagged MainCamera.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraManager : MonoBehaviour {

    private static CameraManager instance;
    private InfiltrationCamera mainCamera;


    /// <summary>
    /// Finds the object named CameraManager on first access; when there is none it logs an error
    /// and returns null, so callers must handle a missing manager.
    /// </summary>
    public static CameraManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject _instance = GameObject.Find("CameraManager");

                if (_instance != null)
                {
                    instance = _instance.GetComponent<CameraManager>();
                }
            }
            if (instance == null)
            {
                Debug.LogError("There is no CameraManager on this scene !");
            }

            return instance;
        }
    }


    /// <summary>
    /// Found lazily with FindObjectOfType and cached after the first lookup.
    /// </summary>
    public InfiltrationCamera MainCamera
    {
        get {
            if (mainCamera == null)
            {
                mainCamera = GameObject.FindObjectOfType<InfiltrationCamera>();
            }
            return mainCamera;
        }
    }

    /// <summary>
    /// Reads the state from the camera and sets it through SetCurrentState, so the camera itself
    /// holds the current zone.
    /// </summary>
    public CameraStateZone CurrentState
    {
        get {
            return MainCamera._currentState;
        }
        set {
            MainCamera.SetCurrentState(value);
        } 
    }

    UnityEngine.GameObject currentActiveCamera;
    public List<CameraStateZone> _cameraStateList = new List<CameraStateZone>();

    // Use this for initialization
    void Awake () {
		// Keeps the first manager registered if more than one runs Awake.
		if (instance == null)
        {
            instance = this;
        }	
	}

    // Use this for initialization
    void Start () {
        InputManager.Instance.OnPinch += Pinch;
        InputManager.Instance.OnPinchEnd += EndPinch;

        GameManager.Instance.OnEndOfPlayerTurn += CheckCameraState;

        Initialize();
    }

    public void Initialize()
    {
        // The state is cleared before MainCamera.Init so the camera starts with no zone applied.
        CurrentState = null;
        MainCamera.Init();
        ActivateStrategicCamera();
    }

    public void CheckCameraState()
    {
        // Zones are tested on the horizontal plane, using the x and z of the player's position.
        Vector2 _playerPos = new Vector2(Player.Instance.transform.position.x, Player.Instance.transform.position.z);

        // The current zone wins while the player stays inside it, even where zones overlap.
        if (CurrentState != null && CurrentState.IsInsideZone(_playerPos))
        {
            return;
        }

        // Check for active close up zone
        foreach (CameraStateZone _cameraStateZone in _cameraStateList)
        {
            // The current zone was already found not to contain the player.
            if (_cameraStateZone == CurrentState)
                continue;

            // The first zone in list order that contains the player becomes current; if none does,
            // the state is cleared below.
            if (_cameraStateZone.IsInsideZone(_playerPos))
            {
                CurrentState = _cameraStateZone;
                return;
            }
        }

        CurrentState = null;
    }

    public void AddCameraStateZone(CameraStateZone cameraState)
    {
        if (_cameraStateList.Contains(cameraState))
        {
            Debug.LogError("[Camera manager] The state added is already in the list");
            return;
        }

        _cameraStateList.Add(cameraState);

        // A new zone is applied at once only when no zone is active and the player is already
        // inside it; otherwise it waits for the next CheckCameraState.
        if(CurrentState == null)
        {
            Vector2 _playerPos = new Vector2(Player.Instance.transform.position.x, Player.Instance.transform.position.z);

            if (cameraState.IsInsideZone(_playerPos))
            {
                CurrentState = cameraState;
                MainCamera.Init();
                return;
            }
        }

    }

    public void ActivateStrategicCamera()
    {
        SetCurrentCamera(MainCamera.Cam);
    }

    public void SetCurrentCamera(Camera _newCamera)
    {
        // Untagging and disabling the previous camera leaves one object tagged MainCamera, which
        // is the tag Camera.main looks up.
        if(currentActiveCamera != null)
        {
            currentActiveCamera.tag = "Untagged";
            currentActiveCamera.SetActive(false);
        }

        currentActiveCamera = _newCamera.gameObject;
        currentActiveCamera.SetActive(true);
        currentActiveCamera.tag = "MainCamera";
    }

    public void Pinch(float _pinchDelta)
    {
        MainCamera.Zoom(-_pinchDelta);
    }

    public void EndPinch()
    {
        MainCamera.ResetZoom();
    }
}
