/*
 * A pickup square that gives the player a lure and refills over turns. Entering while the lure is
 * obtainable and not consumed hands it over and marks the dispenser consumed 0.3 s later;
 * otherwise the player's action just ends. When a lure is consumed, a consumed dispenser starts a
 * cooldown of _cooldownOnConsumed turns. The cooldown counts down at each end of turn and refills
 * the dispenser at zero, unless _neverRefiled is set. SetConsumationState toggles the visual and
 * recomputes availability.
 */
using System.Collections;
using UnityEngine;

public 	class LureDispenserSquare : SquareElement
{
	[Header("Lure")]
	public Transform		_visualObject;
	public bool				_neverRefiled;
	
	public short _cooldownOnConsumed = 4;

	protected short m_cooldownBeforeReused;
	protected bool m_isConsumed;

	private void Start()
	{
		LureManager.Instance.OnGotLure += HandleGotLure;
		LureManager.Instance.OnLureConsumed += HandleLureConsumed;

		GameManager.Instance.OnEndOfTurn += HandleEndTurn;
	}

	public			override void		DoActionEnter()
	{
		if (LureManager.Instance.LureCurrentState == LureManager.LureState.OBTAINABLE && !m_isConsumed)
		{
			Player.Instance.GetLure();
			SetActionVisible(false);

			// Invoke finds the method by its name, so renaming TakeLure would silently break this
			// 0.3 s delayed call.
			Invoke("TakeLure", 0.3f);
		}
		else
		{
			Player.Instance.EndAction();
		}
	}

	private void TakeLure()
	{
		SetConsumationState(true);
	}

	public			override void		DoActionExit()
	{
		// If the player leaves without taking the lure, the dispenser is restored after 0.5 s.
		if (!m_isConsumed && !IsActionActive)
			StartCoroutine (WaitAndReactivateVisual());
	}

	// OnDrawGizmos ()
	// /!\ In LureDispenserSquare
	//============================================
	void OnDrawGizmos()
	{
		Gizmos.color		= new Color(0, 1, 1, 0.5f);
		Gizmos.DrawCube(transform.position, Vector3.one * 0.3f);
	}
	//============================================

	// WaitAndReactivateVisual
	// /!\ In LureDispenserSquare
	//============================================
	IEnumerator WaitAndReactivateVisual()
	{
		yield return new WaitForSeconds(0.5f);

		SetConsumationState(false);
	}
	//============================================

	protected			void		HandleGotLure()
	{
	}

	protected	virtual	void		HandleLureConsumed()
	{
		CheckActionAvailability();

		// Checking for zero keeps a running cooldown from restarting. With the default 4, the
		// fourth end of turn after consumption brings the counter to 0 and refills the dispenser.
		if (m_isConsumed && m_cooldownBeforeReused == 0 && !_neverRefiled)
			m_cooldownBeforeReused = _cooldownOnConsumed;
	}

	protected			void		HandleEndTurn()
	{
		if (m_cooldownBeforeReused > 0 && !_neverRefiled)
		{
			m_cooldownBeforeReused --;

			if (m_cooldownBeforeReused == 0)
				SetConsumationState(false);
		}
	}

	public				void		SetConsumationState(bool	used)
	{
		_visualObject.gameObject.SetActive(!used);

		m_isConsumed = used;

		CheckActionAvailability();
	}

	// The square action will be activated if the lure is not consumed,
	// the Player is not on this square and the LureState is OBTAINABLE
	public		void		CheckActionAvailability()
	{
		IsActionActive = !m_isConsumed && (!parentSquare.IsPlayerOn && LureManager.Instance.LureCurrentState == LureManager.LureState.OBTAINABLE);
		SetActionVisible(IsActionActive);
	}
}
