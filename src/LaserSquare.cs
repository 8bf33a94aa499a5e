/*
 * A laser tripwire square that raises an alarm when entered. StartAlarm registers with the current
 * board's alarms, sets itself as the parent square's enemy action and lights the alarm. An enemy
 * reaching the square starts turning it off, and its final action calls EndAlarm, which reverses
 * each of those steps. While active, DoAlarmAction sounds the alarm, alerts the lure manager at
 * this square, waits waitingTurnDelay and reports back to the board.
 */
using UnityEngine;
using System.Collections;

public class LaserSquare : SquareElement, IAlarm
{
	public Transform		alarmSwitchTrans;
	public Renderer			alarmLight;
	public Color			alarmOffColor;
	public Color			alarmOnColor;
	
	bool					alarmActivated 		= false;

	/// <summary>
	/// Represents the waiting time after the action has been played
	///  before ending the enemy turn
	/// </summary>
	public float			waitingTurnDelay	= 0.2f;
	
	void Start()
	{
		alarmLight.materials[1].color		= alarmOffColor;	
	}

	public override void DoActionEnter()
	{
		// This guard stops a second entry from adding the same alarm to the board twice.
		if (!alarmActivated)
			StartAlarm();
	}

	public void StartAlarm()
	{
		GameManager.Instance.currentBoard.AddAlarm (this);
		alarmActivated						= true;
		parentSquare.squareEnemiesAction 	= this;
		alarmLight.materials[1].color 		= alarmOnColor;
	}

	public void EndAlarm()
	{
		GameManager.Instance.currentBoard.RemoveAlarm(this);
		alarmActivated						= false;
		parentSquare.squareEnemiesAction 	= null;
		alarmLight.materials[1].color 		= alarmOffColor;		
	}

	public override void DoStartEnemyAction(Enemy _enemy)
	{
		_enemy.StartTurningLaserAlarmOff (this);
	}

	public override void DoFinalEnemyAction(Enemy _enemy)
	{
		EndAlarm ();
	}

	public void DoAlarmAction()
	{
		if (alarmActivated)
			StartCoroutine (AlarmAction ());
	}

	IEnumerator AlarmAction()
	{
		AudioManager.Instance.PlaySound3D("laser_alarm", transform.position, _owner: gameObject);
		LureManager.Instance.Alarm(parentSquare);

		yield return new WaitForSeconds(waitingTurnDelay);

		GameManager.Instance.currentBoard.AlarmActionEnd (this);
	}
}
