using UnityEngine;

public class CameraFacing : MonoBehaviour
{

	Camera referenceCamera;
	public bool reverseFace = false; 
	public enum Axis { up, down, left, right, forward, back };
	public Axis axis = Axis.up; 

	// return a direction based upon chosen axis

	public Vector3 GetAxis (Axis refAxis)
	{
		switch (refAxis) {
		case Axis.down:
			return Vector3.down;

		case Axis.forward:
			return Vector3.forward;

		case Axis.back:
			return Vector3.back;

		case Axis.left:
			return Vector3.left;

		case Axis.right:
			return Vector3.right;
		}

		// return Vector3.up by default
		return Vector3.up;
	}

	void Awake ()
	{
		// if no camera referenced, grab the main camera
		if (!referenceCamera)
			referenceCamera = Camera.main;
	}

	/// <summary>
	/// Runs every frame, so the object keeps facing the camera while either one moves.
	/// </summary>
	void Update ()
	{
		// create a vector representing where the camera is looking
		Vector3 targetPos = transform.position + referenceCamera.transform.rotation * (reverseFace ? Vector3.forward : Vector3.back);

		// create a vector representing the up direction of the camera 
		Vector3 cameraUp  = referenceCamera.transform.rotation * GetAxis (axis);

		// update the rotation
		transform.LookAt (targetPos, cameraUp);
	}
}
