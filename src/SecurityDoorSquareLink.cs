/*
 * A security door on a square link, driven by an animator. Awake subscribes to the child animator
 * events and forces the starting state from startOpen. Open plays the animation, and only when its
 * end event fires does it mark the door open, make the link traversable and transparent, and
 * refresh square zones. Close fences the link immediately and marks the door closed once its
 * animation ends. In both cases the stored callback runs at the end.
 */
using UnityEngine;

[System.Serializable]
public class SecurityDoorSquareLink : MonoBehaviour
{
	public delegate void VoidDelegate();

	[SerializeField]
	private Animator				animDoorParent;

	private SecurityDoorAnimatorEvents		animEvents;

	bool							isOpen;
	public bool						transparentDoor;
	public bool						startOpen;

	VoidDelegate					callbackFunction;

	[SerializeField]
	SquareLink						linkedLink;

	public	bool					IsOpen	{ get { return isOpen; } }

	// Init called by the SecurityDoorSwitchSquare
	//=====================================================
	public void Init(SquareLink _linkedLink)
	{
		linkedLink = _linkedLink;

		isOpen = false;
	}
	//=====================================================

	void Awake()
	{
		// A SecurityDoorAnimatorEvents must exist on this object or a child, because the
		// subscriptions below dereference it.
		animEvents = GetComponentInChildren<SecurityDoorAnimatorEvents>();

		animEvents.OnEndOpen+=EndOpen;
		animEvents.OnEndClose+=EndClose;

		if (startOpen)
			ForceOpen();
		else
			ForceClose();
	}

	// Open
	//=====================================================
	public void Open(VoidDelegate	_callbackFunction)
	{
		// Only one callback is kept, so a second Open or Close before the animation ends replaces
		// the first.
		callbackFunction = _callbackFunction;

		animDoorParent.SetTrigger("openDoor");

		AudioManager.Instance.PlaySound3D("door_metal_open", transform.position, _owner: gameObject);
	}

	private void EndOpen()
	{
		isOpen = true;
		OpenLinkModifiers();
		if (callbackFunction != null)
			callbackFunction();
	}

	private void OpenLinkModifiers()
	{
		// Modify the link to traversable without fence
		linkedLink.SetTraversability(SquareLink.TraversabilityOptions.Everyone, true);
		linkedLink.IsTransparent = true;

		// Update spots
		BoardManager.GetInstance().boardsList[0].UpdateSquaresZones();
	}
	//=====================================================

	// Close
	//=====================================================
	public void Close(VoidDelegate _callbackFunction)
	{
		callbackFunction = _callbackFunction;

		animDoorParent.SetTrigger("closeDoor");

		AudioManager.Instance.PlaySound3D("door_metal_close", transform.position, _owner: gameObject);

		CloseLinkModifiers();
	}

	private void EndClose()
	{
		isOpen = false;
		if (callbackFunction != null)
			callbackFunction();
	}

	private void CloseLinkModifiers()
	{
		// Modify the link to fenced
		linkedLink.SetTraversability(SquareLink.TraversabilityOptions.Fenced, true);
		linkedLink.IsTransparent = transparentDoor;

		//Update spots
		BoardManager.GetInstance().boardsList[0].UpdateSquaresZones();
	}
	//=====================================================

	// Force Open/Close
	//=====================================================
	void ForceOpen()
	{
		animDoorParent.SetTrigger("forceOpen");

		OpenLinkModifiers();

		isOpen = true;
	}

	void ForceClose()
	{
		animDoorParent.SetTrigger("forceClose");

		CloseLinkModifiers();

		isOpen = false;
	}
	//=====================================================
}
