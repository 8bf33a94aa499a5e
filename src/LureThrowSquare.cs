using UnityEngine;

/// <summary>
/// Point the lure is thrown from; entering first starts aiming and entering again cancels it.
/// </summary>
public class LureThrowSquare : LureDispenserSquare
{
	public			override void		DoActionEnter()
	{
		if (LureManager.Instance.LureCurrentState == LureManager.LureState.OBTAINABLE)
		{
			LureManager.Instance.LureCurrentState = LureManager.LureState.TARGETING;

			SetConsumationState(true);
		}
		else if (LureManager.Instance.LureCurrentState == LureManager.LureState.TARGETING)
		{
			LureManager.Instance.LureCurrentState = LureManager.LureState.OBTAINABLE;

			SetConsumationState(false);
		}
	}
	
	public			override void		DoActionExit()
	{
		// Leaving without throwing cancels the aim and makes the lure obtainable again.
		if (!m_isConsumed)
			LureManager.Instance.LureCurrentState = LureManager.LureState.OBTAINABLE;

		base.DoActionExit();
	}

	protected	override	void		HandleLureConsumed()
	{
		if (m_isConsumed)
		{
			// The cooldown starts only if the action was still active when the lure was consumed.
			if (IsActionActive && m_cooldownBeforeReused == 0 && !_neverRefiled)
					m_cooldownBeforeReused = _cooldownOnConsumed;

			CheckActionAvailability();
		}

		// If the user has order to take the consumed lure back
		// or if the square has no cooldown but the lure taking back action has been played
		if ((!IsActionActive && !m_isConsumed) || (_cooldownOnConsumed == 0 && !_neverRefiled))
			CheckActionAvailability();
	}
}
