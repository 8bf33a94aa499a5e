/*
 * When its active action is entered, asks input to skip the turn.
 */
using UnityEngine;

[System.Serializable]
public class SkipTurnSquare : SquareElement
{
	public override void DoActionEnter()
	{
		if (IsActionActive)
		{
			InputManager.Instance.PressSkipTurn();
		}
	}
}
