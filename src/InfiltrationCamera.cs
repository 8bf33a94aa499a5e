using UnityEngine;
using System;
using System.Linq;

/**
 * Controlls the 3rd person camera y axis
 * Follows the player with offset
 * Control the zoom manipulation
 */
public class InfiltrationCamera : MonoBehaviour
{
	#region Nested types
	/// <summary>
	/// One entry per mode in focaleParametersArray, applied by ChangeCameraMode.
	/// </summary>
	[Serializable]
	public class CameraModeParameters
	{
		[Header("Mode")]
		public CameraMode mode;

		public enum CameraMode
		{
			Normal,
			Lure,
			Arrested,
			Victory,
			Graf
		}

		[Header("Focale")]
		public float focale;
		public float focaleSmoothTime;


		[Header("Speed")]
		public float posSmoothtime = 0.4f;
		public float positionAccelFactor = 0.5f;

		[Header("Y rotation")]
		public float yRotationOffset;
		/// <summary>
		/// Multiplied by the zone's _cameraTargetRatio in GetTargetPosition.
		/// </summary>
		[Range(0,1)]
		public float cameraTargetRatio = 1f;
	}

	private enum ZoomMode 
	{
		None,
		ZoomIn,
		ZoomOut
	}
	#endregion

	private Camera cam;
	public Camera Cam { get { return cam; } }

	#region Base
	[Header("Base parameters")]
	//Camera transform
	public Transform camTransform;
	//Player Transform
	private Transform playerTarget;
	//Current state
	public CameraStateZone _currentState;
	//Has state or not
	private bool m_hasState;
	#endregion

	#region XZ
	[Header("XZ")]
	//XZ position of the camera at rest
	public Vector3 baseOffset;
	//Current absolute XZ position of the camera
	private Vector3 currentPos;
	//Current rotation of the camera
	private Vector3 currentRot;
	private Vector3 posVelocity;
	private Vector3 rotVelocity;
	private float positionMaxSpeed;
	private float rotationMaxSpeed;
	//Speed of the position follow of the camera 
	private float posSmoothtime = 10f;
	//Acceleration of the position follow of the camera
	private float positionAccelFactor = 2f;

	#endregion

	#region Distance
	[Header("Distance")]
	//Y axis position of the camera at rest
	public Vector3 baseRotation;
	//Current distance from the camera Y position to the camera target
	private float currentDistance;
	//distance from the camera Y position to the camera target at rest
	public float baseDistance = 12f;
	//Distance offset (from Zoom)
	//Y offset of the distance
	public float offsetDistance = 0f;
	public float minOffsetDist = -20f;
	public float maxOffsetDist = 20f;
	//Speed of the distance change
	public float distanceSmoothTime = 2f;
	private float distanceVelocity;
	#endregion

	#region Zoom
	//In, out, none
	private ZoomMode curZoom;
	//Speed of Zoom change (mouse wheel and buttons)
	[Header("Zoom")]
	public float zoomFactor = 0.1f;

	//Zoom factor when the player release the zoom manipulation
	public float zoomBackSmoothtime = 40f;

	//Camera field of view when not zooming
	private float curFieldOfView;

	[SerializeField]
	private float minZoomOffset = -10f;
	[SerializeField]
	private float maxZoomOffset = 10f;
	[SerializeField]
	private float zoomOffsetSmoothTime = 2f;
	[SerializeField]
	private float zoomOffsetBackSmoothTime = 0.5f;
	private float curZoomOffset;
	private float zoomOffsetVelocity;

	//Boolean if the player releases the zoom
	private bool resetZoom;
	//Delta speed when the player releases the zoom manipulation
	private float zoomBackVelocity;
	#endregion

	#region Focale
	[Header("Focale")]
	private float destFocale;
	//Speed of the focale change UI
	private float focaleSmoothTime;
	//Focale velocity
	private float focaleVelocity;
	//Camera mode (not zoom manipulated camera mode (crouch etc))
	private CameraModeParameters.CameraMode currentCameraMode;
	#endregion

	#region Cam Target Ratio
	private float currentCameraTargetRatioFactor = 1f;
	#endregion

	#region Y axis
	//Y delta movement of the camera
	[Header("Y rotation")]
	private float currentYRotationOffset = 0f;
	#endregion

	#region Camera mode
	[Header("Camera modes")]
	public CameraModeParameters[] focaleParametersArray;
	#endregion

	#region UnityMethods
	/// <summary>
	/// Assumes focaleParametersArray is set and Player.Instance exists before this runs.
	/// </summary>
	void Awake()
	{
		ChangeCameraMode(CameraModeParameters.CameraMode.Normal);
		cam = GetComponentInChildren<Camera>();
		playerTarget = Player.Instance.transform;
	}

	//! \brief Init the 3rd person camera
	public void Init()
	{
		// Snaps position, rotation and distance to their targets so the first frames don't glide
		// in. Needs cam, so call it after Awake.
		currentPos = GetTargetPosition();
		currentRot = GetTargetRotation();
		currentDistance = m_hasState ? _currentState._cameraDistance : baseDistance;
		curFieldOfView = cam.fieldOfView;
	}

	void Update()
	{
		Vector3 targetPos =  GetTargetPosition();
		Vector3 targetRot =  GetTargetRotation();

		// Max speeds grow each frame, after SetCurrentState resets them to the current velocity.
		// E.g. positionAccelFactor 0.5 adds 0.5 units/s every second. Rotation grows ten times
		// faster.
		positionMaxSpeed += Time.deltaTime * positionAccelFactor;
		rotationMaxSpeed += Time.deltaTime * positionAccelFactor * 10f;

		//Damp of the XZ factor (follow the player)
		currentPos = Vector3.SmoothDamp(currentPos,
			targetPos,
			ref posVelocity, 
			posSmoothtime,
			positionMaxSpeed,
			Time.deltaTime);

		//Damp of the rotation factor (follow rotation of the player)
		currentRot = Vector3.SmoothDamp(currentRot,
			targetRot,
			ref rotVelocity,
			posSmoothtime,
			rotationMaxSpeed,
			Time.deltaTime);
		
		transform.position = currentPos;
		transform.localEulerAngles = currentRot;

		//Damp of the Y factor, at rest + offset distance (from Zoom)
		currentDistance = Mathf.SmoothDamp(currentDistance,
			(m_hasState ? _currentState._cameraDistance : baseDistance) + offsetDistance,
			ref distanceVelocity,
			distanceSmoothTime, 
			100f,
			Time.deltaTime);
		//Apply Camera Y position from previous calculation
		camTransform.localPosition = Vector3.forward * currentDistance * -1;
		camTransform.localEulerAngles = Vector3.zero;

		//Do the zoom for the next frame, in, out or back to normal position
		switch (curZoom) 
		{
		case ZoomMode.None:
			// Once the offset is exactly zero, damping is skipped.
			if (curZoomOffset != 0f) 
			{
				curZoomOffset = Mathf.SmoothDamp (curZoomOffset, 0f, ref zoomOffsetVelocity, zoomOffsetBackSmoothTime, 10f, Time.deltaTime);
			}
			break;
		case ZoomMode.ZoomIn:
			// A negative minZoomOffset narrows the field of view and a positive maxZoomOffset
			// widens it.
			curZoomOffset = Mathf.SmoothDamp(curZoomOffset, minZoomOffset, ref zoomOffsetVelocity, zoomOffsetSmoothTime, 10f, Time.deltaTime);
			break;
		case ZoomMode.ZoomOut:
			curZoomOffset = Mathf.SmoothDamp(curZoomOffset, maxZoomOffset, ref zoomOffsetVelocity, zoomOffsetSmoothTime, 10f, Time.deltaTime);
			break;
		}

		//Calculate the current focale according to parameter (landscape or portrait format)
		if (Screen.height > Screen.width)
		{
			// Portrait adds 18 degrees, e.g. destFocale 40 targets 58.
			curFieldOfView = Mathf.SmoothDamp(curFieldOfView, destFocale + 18, ref focaleVelocity, focaleSmoothTime, 50f, Time.deltaTime);
		}
		else
		{
			curFieldOfView = Mathf.SmoothDamp(curFieldOfView, destFocale, ref focaleVelocity, focaleSmoothTime, 50f, Time.deltaTime);
		}
		
		//Apply focale and zoom values to camera fieldofview
		cam.fieldOfView = curFieldOfView + curZoomOffset;

		//If the player releases the zoom, damp the Y factor
		if (resetZoom)
		{
			Debug.Log("Reset zoom");
			// The smooth time scales with frame time, e.g. 0.016 * 40 = 0.64 s. It keeps running
			// until Zoom is called again.
			offsetDistance = Mathf.SmoothDamp (offsetDistance, 0f, ref zoomBackVelocity, Time.deltaTime * zoomBackSmoothtime);
		}
	}
	#endregion

	//! \brief Return the current target of the camera with its current parameters
	//! \return current target
	public Vector3 GetTargetPosition()
	{
		// Moves from the player toward the zone target by both ratios, e.g. 0.5 * 1 gives the
		// midpoint. baseOffset is not added here.
		if (m_hasState && _currentState._useCameraTarget)
			return playerTarget.position + (_currentState._cameraTarget - playerTarget.position) * _currentState._cameraTargetRatio * currentCameraTargetRatioFactor;

		return playerTarget.position + baseOffset;
	}

	public Vector3 GetTargetRotation()
	{
		// The mode's Y offset and the zone's angle offset apply only with a state.
		if (m_hasState) {
			return baseRotation + _currentState._cameraAngleOffset + new Vector3 (0, currentYRotationOffset, 0);
		}
		return baseRotation;
	}

	//! \brief Change current state of the camera, according to a new zone (street 1, street 2...)
	public void SetCurrentState(CameraStateZone state)
	{
		// Returning early keeps the max speeds from resetting when the same zone is set again. A
		// null state clears m_hasState.
		if (state == _currentState)
			return;

		positionMaxSpeed = posVelocity.magnitude;
		rotationMaxSpeed = rotVelocity.magnitude;
		_currentState = state;

		m_hasState = _currentState != null;
	}

	#region Zoom manipulation
	//! \brief Start Zoom manipulation with param
	public void Zoom(float _delta)
	{
		// New zoom input cancels release damping. E.g. delta 50 * 0.1 adds 5, clamped to
		// [minOffsetDist, maxOffsetDist].
		resetZoom = false;
		CancelInvoke ("ResetZoomImmediatly");
		offsetDistance += _delta * zoomFactor;
		offsetDistance = Mathf.Clamp(offsetDistance, minOffsetDist, maxOffsetDist);
	}

	//! \brief Player release the Zoom
	public void ResetZoom()
	{
		// Called by method name after 0.3 s, so renaming ResetZoomImmediatly stops it. A Zoom call
		// in that window cancels it.
		Invoke ("ResetZoomImmediatly", 0.3f);
	}

	public void ResetZoomImmediatly()
	{
		resetZoom = true;
	}
	#endregion
	#region Focale manipulation
	public void ChangeFocale(float _newFocale, float smoothTime)
	{
		destFocale = _newFocale;
		focaleSmoothTime = smoothTime;
	}

	public void ChangeCameraMode(CameraModeParameters.CameraMode _mode)
	{
		//Get camera parameters from mode
		CameraModeParameters camParam = GetFocaleParametersFromMode(_mode);
		if (camParam != null)
		{
			// This amounts to "not Lure while zoomed out": the zoomed-out focal target is kept.
			if (_mode != CameraModeParameters.CameraMode.Lure || (_mode == CameraModeParameters.CameraMode.Lure && curZoom != ZoomMode.ZoomOut))
			{
				ChangeFocale(camParam.focale, camParam.focaleSmoothTime);
			}
			currentCameraTargetRatioFactor = camParam.cameraTargetRatio;
			posSmoothtime = camParam.posSmoothtime;
			positionAccelFactor = camParam.positionAccelFactor;
			currentYRotationOffset = camParam.yRotationOffset;
		}
		currentCameraMode = _mode;
	}

	public CameraModeParameters GetFocaleParametersFromMode(CameraModeParameters.CameraMode _mode)
	{
		// The first matching entry wins. If none matches, it logs an error and returns null.
		var filteredFocales = focaleParametersArray.Where(f => f.mode == _mode).ToList();
		if (filteredFocales.Count > 0)
			return filteredFocales.First();
		else
			Debug.LogError("No focale parameters with mode " + _mode);

		return null;
	}

	//! \brief Camera mode back to normal
	public void ResetFocale()
	{
		ChangeCameraMode(CameraModeParameters.CameraMode.Normal);
		currentCameraMode = CameraModeParameters.CameraMode.Normal;
	}
	#endregion

	#region Zoom utils
	//! \brief Zoom in of the camera
	public void StartZoomIn()
	{
		ChangeZoomLevel(false);
	}

	//! \brief Zoom out of the camera
	public void StartZoomOut()
	{
		ChangeZoomLevel(true);
	}

	//! \brief Change Zoom level (currently only zoom in or zoom out, but can be incremented)
	private void ChangeZoomLevel(bool _out)
	{	
		// From None, either direction starts that zoom and disables its button. The opposite
		// direction returns to None and re-enables it. Repeating a direction does nothing.
		switch (curZoom) 
		{
		case ZoomMode.None:
			if (_out) {
				curZoom = ZoomMode.ZoomOut;
				VandalsAudioManager.Instance.AudioZoomOut();
				HUDInGameManager.Instance.ActionButtonsHUD.SetBtnZoomOutInteractable(false);

				//Reset focale for lure mode
				if (currentCameraMode == CameraModeParameters.CameraMode.Lure) {
					CameraModeParameters camParams = GetFocaleParametersFromMode(CameraModeParameters.CameraMode.Normal);
					ChangeFocale(camParams.focale, camParams.focaleSmoothTime);
				}
			} else {
				curZoom = ZoomMode.ZoomIn;
				VandalsAudioManager.Instance.AudioZoomIn();
				HUDInGameManager.Instance.ActionButtonsHUD.SetBtnZoomInInteractable(false);
			}
			break;
		case ZoomMode.ZoomIn:
			if (_out) {
				curZoom = ZoomMode.None;
				HUDInGameManager.Instance.ActionButtonsHUD.SetBtnZoomInInteractable(true);
				VandalsAudioManager.Instance.AudioZoomNone ();
			}
			break;
		case ZoomMode.ZoomOut:
			if (!_out) {
				HUDInGameManager.Instance.ActionButtonsHUD.SetBtnZoomOutInteractable(true);
				curZoom = ZoomMode.None;
				VandalsAudioManager.Instance.AudioZoomNone ();
			}
			break;
		}
	}
	#endregion
}
