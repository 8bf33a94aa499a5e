/*
 * A manhole square that lets the player travel to another manhole. Entering or leaving it turns
 * every manhole's action on or off through ManholeManager. Pressing a manhole's icon selects that
 * manhole as the destination and asks input to open it. UseManhole hides the choices and starts
 * the jump. TeleportToDestinationSubway then moves the player to the destination's square,
 * notifies the manager and ends the action.
 */
using UnityEngine;

public class ManholeAction : SquareElement
{
	public Animator		manholeAnim;

	private void Start()
	{
		HUDInGameManager.Instance.ActionButtonsHUD.SetActionIconListener(parentSquare, HandleActionPressed);
	}

	public	override	bool		IsActionAvailable()
	{
		return GameManager.Instance.ActionAvailable(ActionsPool.Action.ActionType.UseManhole);
	}

	public			override void		DoActionEnter()
	{
		ManholeManager.Instance.SetManholesActionOn(this);
	}

	public			override void		DoActionExit()
	{
		ManholeManager.Instance.SetManholesActionOff();
	}

	public			void		UseManhole()
	{
		ManholeManager.Instance.HideManholesActions();

		Player.Instance.JumpInManhole();
	}

	public			void		TeleportToDestinationSubway()
	{
		Player.Instance.TeleportTo(ManholeManager.Instance.DestinationManhole.parentSquare, true);
		ManholeManager.Instance.PlayerUseManhole();
		Player.Instance.EndAction();
	}

	public			void		ActivateAction()
	{
		SetActionVisible(true);
		IsActionInteractable = true;
	}

	public			void		DeactivateAction()
	{
		SetActionVisible(false);
		IsActionInteractable = false;
	}

	void				HandleActionPressed()
	{
		ManholeManager.Instance.DestinationManhole = this;
		InputManager.Instance.PressOpenManhole();
	}

	public			void		OpenManhole()
	{
		manholeAnim.SetTrigger("open");
	}

	public			void		CloseManhole()
	{
		manholeAnim.SetTrigger("close");
	}
}
