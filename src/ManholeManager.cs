/*
 * Controls which manholes show a usable travel action and carries out a trip. Start collects the
 * ManholeAction components under the current board, hides them, and hooks end of turn. At each end
 * of turn the this-turn usage flag moves into the previous-turn flag, so a manhole used in one
 * turn offers no travel the next. When a current manhole is set, every other manhole whose square
 * has no enemy is activated. PlayerUseManhole needs DestinationManhole assigned beforehand.
 */
using UnityEngine;

public class ManholeManager : MonoBehaviour {

	private static ManholeManager instance;

	public ManholeAction[] manholes;

	/// <summary>
	/// Copied from playerUseManholeThisTurn at each new turn; while true, travel actions stay off.
	/// </summary>
	bool playerUseManholePreviousTurn; 
	bool playerUseManholeThisTurn;

	ManholeAction currentManhole;
	ManholeAction destinationManhole;

	#region Accessors

	public static ManholeManager Instance {
		get { return instance;}
	}

	public ManholeAction CurrentManhole {
		get { return currentManhole; }
		set { currentManhole = value; }
	}

	public ManholeAction DestinationManhole {
		get { return destinationManhole; }
		set { destinationManhole = value; }
	}

	#endregion

	#region Unity Method

	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	void Start() {
		InitManholes();
		GameManager.Instance.OnEndOfTurn += EndOfTurn;
	}

	#endregion

	#region Sub methods

	void InitManholes() {
		manholes = GameManager.Instance.currentBoard.GetComponentsInChildren<ManholeAction>();
		SetManholesActionsState(false);
	}

	void EndOfTurn() {
		UpdateIconsVisibility(true);
	}

	public void UpdateIconsVisibility(bool _newTurn) {
		if( _newTurn ) {
			// Only a new turn shifts the flags; calls with false just refresh the visibility.
			playerUseManholePreviousTurn = playerUseManholeThisTurn;
			playerUseManholeThisTurn = false;
		}
		
		// Example: a manhole used on turn 1 sets the previous flag at the end of turn 1, so turn 2
		// shows nothing; turn 3 shows the actions again.
		if( currentManhole != null && playerUseManholePreviousTurn == false ) {
			SetManholesActionOn( currentManhole );
		} else {
			SetManholesActionOff();
		}
	}

	public void SetManholesActionOn( ManholeAction _currentManhole ) {
		SetManholesActionsState( true );
		currentManhole = _currentManhole;
		if (playerUseManholePreviousTurn == false) {
			foreach (ManholeAction _manhole in manholes) {
				// The manhole the player stands on and any manhole under an enemy are deactivated,
				// not offered.
				if (_manhole != _currentManhole && !_manhole.ParentSquare.IsEnemyOn) {
					_manhole.ActivateAction();
				} else {
					_manhole.DeactivateAction();
				}
			}
		}
	}

	public void HideManholesActions() {
		foreach (ManholeAction _manhole in manholes) {
			_manhole.DeactivateAction();
		}
	}

	public void SetManholesActionOff() {
		SetManholesActionsState(false);
		currentManhole = null;
		HideManholesActions();
	}
		
	public void PlayerUseManhole() {
		playerUseManholeThisTurn = true;
		AudioManager.Instance.PlaySound2D( "manhole_using2d" );
		destinationManhole.DoActionEnter();
		// Hides every manhole action straight after the trip, before the turn ends.
		SetManholesActionsState( false );
	}

	#endregion

	#region Sub methods

	public void SetManholesActionsState(bool _active) {
		foreach (ManholeAction _manhole in manholes) {
			_manhole.SetActionVisible( _active, false );
		}
	}
	#endregion
}
