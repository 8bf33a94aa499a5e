/*
 * Passes the animator's EndClose and EndOpen events on to their delegates, and skips any delegate
 * that has no subscriber.
 */
using UnityEngine;

public class SecurityDoorAnimatorEvents : MonoBehaviour
{
	public delegate void VoidDelegate();

	public VoidDelegate		OnEndClose;
	public VoidDelegate		OnEndOpen;

	void OnStateMachineEnter()
	{
		Debug.Log("Test");
	}

	public void EndClose()
	{
		if (OnEndClose != null)
			OnEndClose();
	}

	public void EndOpen()
	{
		if (OnEndOpen != null)
			OnEndOpen();
	}
}
