/*
 * A switch square that toggles every linked security door. Awake removes null entries and logs an
 * error if no doors remain. Entering with the action active records this switch as current, asks
 * input for the door-switch action and hides the action. UseSwitch then closes open doors and
 * opens closed ones, each with a completion callback. GlobalDoorEndAction counts the finished
 * animations and, once the count equals the list size, shows the action again and ends the
 * player's action.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SecurityDoorSwitchSquare : SquareElement
{
	public static				SecurityDoorSwitchSquare		currentSecurityDoorSwitchSquare;

	public Transform						switchTransform;
	public Animation						switchAnim;
	private int								endedDoorAnimCount;

	[Header("Security Door")]
	[SerializeField]
	List<SecurityDoorSquareLink>			linkedSecurityDoorsList	= new List<SecurityDoorSquareLink>();

	protected override void Awake()
	{
		base.Awake();

		// The loop runs over a ToArray copy because removing from the list during a foreach over
		// the list itself would throw.
		foreach (SecurityDoorSquareLink sdsl in linkedSecurityDoorsList.ToArray())
		{
			if (sdsl == null)
				linkedSecurityDoorsList.Remove(sdsl);
		}

		if (linkedSecurityDoorsList.Count == 0)
		{
			Debug.LogError("No security door linked to " + parentSquare.name);
			return;
		}
	}

	public override void DoActionEnter()
	{
		if (IsActionActive)
		{
			SecurityDoorSwitchSquare.currentSecurityDoorSwitchSquare = this;
			InputManager.Instance.PressDoorSwitch();
			SetActionVisible(false);
		}
	}

	public void UseSwitch()
	{
		// Resetting the count before any door starts means it counts only this use. For example,
		// with three doors the third callback brings it to 3 and ends the action.
		endedDoorAnimCount = 0;
		if (linkedSecurityDoorsList.Count == 0)
		{
			Debug.Log ("No doors linked");
			Player.Instance.EndAction();
			return;
		}

		foreach (SecurityDoorSquareLink securityDoor in linkedSecurityDoorsList)
		{
			UseSwitchOnDoor(securityDoor);		
		}
	}

	public		override	bool		IsActionAvailable()
	{
		return GameManager.Instance.ActionAvailable(ActionsPool.Action.ActionType.UseDoorSwitch);
	}

	public void PlayIASwitchAnim()
	{
		switchAnim.Play("IAUse");
	}

	public void PlayPlayerSwitchAnim()
	{
		switchAnim.Play("PlayerUse");
	}

	private void UseSwitchOnDoor(SecurityDoorSquareLink _door)
	{
		if (_door.IsOpen)
			CloseDoor(_door);
		else
			OpenDoor(_door);
	}

	// Open Door
	//====================================================
	void OpenDoor(SecurityDoorSquareLink	_door)
	{
		_door.Open (EndOpen);
	}

	void EndOpen()
	{
		GlobalDoorEndAction();
	}
	//====================================================

	// Close Door
	//====================================================
	void CloseDoor(SecurityDoorSquareLink	_door)
	{
		_door.Close (EndClose);
	}

	void EndClose()
	{
		GlobalDoorEndAction();
	}
	//====================================================

	void GlobalDoorEndAction()
	{
		endedDoorAnimCount++;

		if (endedDoorAnimCount == linkedSecurityDoorsList.Count)
		{
			SetActionVisible(true);

			Player.Instance.EndAction();
		}
	}

	void OnDrawGizmosSelected()
	{
		Vector3 debugOffset = new Vector3(0, 0.4f, 0);

		Gizmos.color = Color.magenta;
		Gizmos.DrawSphere(transform.position + debugOffset, .05f);

		if (linkedSecurityDoorsList == null) return;

		foreach (SecurityDoorSquareLink link in linkedSecurityDoorsList)
		{
			if (link == null) continue;

			Gizmos.DrawLine(transform.position + debugOffset, link.transform.position + debugOffset);

			Gizmos.DrawWireSphere(link.transform.position + debugOffset, 0.05f);
		}
	}
}
