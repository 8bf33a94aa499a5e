using UnityEngine;
using System.Linq;

/**
 * Manager to gather device orientation data and allow all other objects to register to events
 */
public class DeviceOrientationManager : MonoBehaviour
{
	#region Singleton
	private static DeviceOrientationManager instance;

	/// <summary>
	/// Reuses a scene object by name, otherwise instantiates the Resources prefab
	/// "DeviceOrientationManager", which must carry this component.
	/// </summary>
	public static DeviceOrientationManager GetInstance()
	{
		if (instance == null) 
		{
			GameObject deviceOrientationManager = GameObject.Find("DeviceOrientationManager");
			if (deviceOrientationManager == null)
			{
				deviceOrientationManager = Instantiate(Resources.Load("DeviceOrientationManager")) as GameObject;
				deviceOrientationManager.name = "DeviceOrientationManager";
			}

			instance = deviceOrientationManager.GetComponent<DeviceOrientationManager>();
		}
		return instance;
	}

	#endregion

	public delegate void OrientationDelegate(DeviceOrientation _orientation);

	private DeviceOrientation currentOrientation;

	public DeviceOrientation CurrentOrientation { get { return currentOrientation; } }

	[SerializeField]
	private DeviceOrientation[] ignoredOrientation;

	[SerializeField]
	private DeviceOrientation defaultOrientation = DeviceOrientation.Portrait;

	private bool isLocked = false;


	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}


	[ContextMenu("ForceDeviceOrientation")]
	void ForceDeviceOrientation()
	{
		DeviceOrientationChange(defaultOrientation);
	}

	// list of objects subscribing to event
	private OrientationDelegate OnOrientationChange;


	//! \brief Register a callback to notify when the device orientation change
	public void Register(OrientationDelegate _delegate)
	{
		// New listeners are called at once with the current orientation, so they don't wait for
		// the next change.
		OnOrientationChange += _delegate;

		if(_delegate != null)
			_delegate(currentOrientation);
	}


	//! \brief Unregister a callback
	public void Unregister(OrientationDelegate _delegate)
	{
		OnOrientationChange -= _delegate;
	}


	//! \brief Check device orientation on every frame
	void Update()
	{
		// While locked, device readings are ignored until AllowAutoRotate.
		if (!isLocked) 
		{
			// currentOrientation starts as Unknown; if the first reading is ignored, the screen
			// orientation is used instead. The cast relies on the two enums sharing values for
			// portrait and landscape.
			if (ignoredOrientation.Contains (Input.deviceOrientation) && currentOrientation == DeviceOrientation.Unknown) {
				DeviceOrientationChange ((DeviceOrientation)Screen.orientation);

			} else if (Input.deviceOrientation != currentOrientation && !ignoredOrientation.Contains (Input.deviceOrientation)) {
				DeviceOrientationChange (Input.deviceOrientation);
			}
		}
	}

	public void LockCurrentOrientation()
	{
		isLocked = true;
		// Pins the screen to the last accepted orientation, using the same enum cast.
		Screen.orientation = (ScreenOrientation)currentOrientation;
	}

	public void AllowAutoRotate()
	{
		isLocked = false;
		Screen.orientation = ScreenOrientation.AutoRotation;
	}

	//! \brief Device orientation changes, save it and notify all callbacks
	private void DeviceOrientationChange(DeviceOrientation _orientation)
	{
		currentOrientation = _orientation;

		Debug.Log("DeviceOrientationChange to " + currentOrientation);

		if (OnOrientationChange != null)
			OnOrientationChange(_orientation);
	}
}
