/*
 * Moves a board piece from square to square along a path found by AStar, turning it first through
 * the required RotateForwardDirection component and then animating one step at a time in Update.
 * MoveTo or MoveAlongPath store the path, drop its first square, and either start the first step
 * or begin a turn with state RotateThenWalk. When that turn finishes, the rotator's OnEndRotate
 * callback calls EndRotate, which starts the step. StartMoving picks a movement state from the
 * height difference and the contents of the squares, and Update drives that state.
 * ReachDestination commits the new square and pops the path, so path[0] is always the next square;
 * Init must run before any move.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof (RotateForwardDirection))]

public class MoveOnBoard : MonoBehaviour 
{
	/// <summary>
	/// When true, DebugLog and DebugLogPath write to the Unity console; otherwise they print
	/// nothing.
	/// </summary>
	public bool debugMode; 

	/// <summary>
	/// When true, UpdateWalk and UpdateClimUp leave the transform alone and never call
	/// ReachDestination, so both the movement and the end of each step have to come from elsewhere
	/// through the public ReachDestination.
	/// </summary>
	public bool rootMotion; 

	/// <summary>
	/// Durations are in seconds of Time.time. Elapsed time divided by the duration is fed to the
	/// curves, so they are sampled from 0 up to about 1; a curve that does not reach 1 at time 1
	/// leaves a jump when ReachDestination snaps the piece onto the target.
	/// </summary>
	public float walkDuration				= 0.5f;
	public float climbUpDuration			= 0.5f ;
	public AnimationCurve moveCurve ;
	public AnimationCurve climbUpHorizontalCurve ;
	public AnimationCurve climbUpVerticalCurve ;

	/// <summary>
	/// Smooth time passed to Vector3.SmoothDamp in UpdateApplyOffset; offsetMoveVelocity is the
	/// velocity SmoothDamp carries from frame to frame, so it must persist between calls.
	/// </summary>
	public float offsetMoveSmoothDuration 	= 0.8f ;
	private Vector3 offsetMoveVelocity ;

	/// <summary>
	/// Update ticks only Walk, CrossFence, ClimbUp, ClimbDown, ClimbStairs and DownStairs, and only
	/// Walk, CrossFence and ClimbUp end on their own, and only when rootMotion is off; every other
	/// state stays until ReachDestination, EndRotate or a new move changes currentState.
	/// </summary>
	public enum MoveState{
		Static,	
		Rotate,
		Walk,
		CrossFence,
		ClimbStairs,
		DownStairs,	
		ClimbUp,
		ClimbDown,
		RotateThenWalk,
		Hide,
		Unhide
	}

	/// <summary>
	/// Where and when the current step began; StartMoving sets both, and UpdateWalk and
	/// UpdateClimUp use them as the interpolation origin and clock.
	/// </summary>
	private Vector3 startPosition;
	private float moveStartTime;

	public delegate void VoidDelegate ();
	public delegate void PositionDelegate (Vector3 _pos) ;

	/// <summary>
	/// Callbacks are plain delegate fields, each checked for null before it is called; assigning
	/// one with = replaces earlier listeners, while += adds to them.
	/// </summary>
	public VoidDelegate OnStartMoving ;
	public VoidDelegate OnReachDestination ;
	public VoidDelegate OnDirectionChange;
	public PositionDelegate OnStartWalking ;
	public PositionDelegate OnCrossFence ;
	public PositionDelegate OnUpdateDestination ;
	public PositionDelegate OnClimbStairs ;
	public PositionDelegate OnDownStairs ;
	public PositionDelegate OnClimbUp ;
	public PositionDelegate OnClimbDown ;
	public PositionDelegate OnHide ;
	public PositionDelegate OnUnhide ;

	/// <summary>
	/// Distance covered in the last UpdateWalk frame, not a distance per second; it changes only
	/// while walking or crossing a fence without rootMotion and otherwise keeps its last value.
	/// </summary>
	private float currentSpeed ;

	private RotateForwardDirection rotationManager ;
	public RotateForwardDirection RotationManager
	{
		get { return rotationManager ; }	
	}

	private Transform trans ;
	public	Board 	currentBoard ;
	public	Square 	currentSquare;
	public	Square 	destSquare;
	/// <summary>
	/// Last square of the most recent path given to MoveAlongPath, recorded before the path is
	/// trimmed.
	/// </summary>
	public Square finalSquare ;

	/// <summary>
	/// Squares still to visit. After MoveAlongPath drops the starting square, path[0] is the square
	/// being turned or moved toward, and ReachDestination removes it once the piece arrives.
	/// </summary>
	private List<Square> path;
	public List<Square> Path {
		get { return path; }
	}

	private Vector3 toVectorInXZPlane;

	private MoveState currentState = MoveState.Static;
	public MoveState CurrentState 
	{
		get { return currentState ; }
	}

	/// <summary>
	/// While set and Static, Update eases the piece toward its square's destination position;
	/// UpdateApplyOffset clears it on arrival.
	/// </summary>
	private bool applyOffset = false ;

	public float CurrentSpeed
	{
		get { return currentSpeed ;}
	}

	/// <summary>
	/// EndRotate is subscribed here, before any move, because MoveAlongPath relies on that callback
	/// to start the first step after a turn.
	/// </summary>
	void Awake()
	{
		trans = transform ;
		rotationManager = GetComponent<RotateForwardDirection>() ;
		rotationManager.OnEndRotate += EndRotate ;
	}

	/// <summary>
	/// A null _startSquare keeps any currentSquare already assigned. With neither set, it logs an
	/// error and returns, leaving the position and destSquare untouched. On success the piece snaps
	/// to the square's transform, and destSquare equals currentSquare, so no step is pending.
	/// </summary>
	public void Init(Board _currentBoard , Square _startSquare)
	{
		currentBoard = _currentBoard ;
		if(_startSquare != null)
			currentSquare = _startSquare ;
		if(currentSquare == null)
		{
			Debug.LogError("Pas de square affecté à l'ennemie : " + name);
			return ;
		}
		transform.position = currentSquare.transform.position ;
		destSquare = currentSquare ;
	}

	/// <summary>
	/// Returns null when the board or the current square is missing, or when AStar.FindPath returns
	/// an empty list; otherwise it returns whatever MoveAlongPath returns.
	/// </summary>
	public Square MoveTo(Square _destSquare , AStar.PathUsed _pathUsed)
	{
		if(currentBoard == null)
		{
			Debug.LogError("Impossible de se déplacer, pas de board pour " + transform.name);
			return null ;
		}
		if(currentSquare == null)
		{
			Debug.LogError("Impossible de se déplacer, pas de currentSquare pour " + transform.name);
			return null ;
		}

		path = AStar.FindPath (currentSquare, _destSquare, _pathUsed);
		if(path.Count == 0)
			return null ;
		return MoveAlongPath(path) ;
	}

	/// <summary>
	/// The list is stored by reference, not copied, so the caller's list is trimmed as the piece
	/// advances.
	/// </summary>
	public Square MoveAlongPath(List<Square> _path)
	{
		if(currentBoard == null)
		{
			Debug.LogError("Impossible de se déplacer, pas de board pour " + transform.name);
			return null ;
		}
		if(currentSquare == null)
		{
			Debug.LogError("Impossible de se déplacer, pas de currentSquare pour " + transform.name);
			return null ;
		}

		// Read before RemoveAt, so even a one-square path records its square here.
		finalSquare = _path[_path.Count -1] ;

		path = _path ;

		DebugLog("MoveAlongPath");
		DebugLogPath() ;
		// The first square is taken to be the one the piece stands on. A one-square path removes
		// nothing, starts nothing and returns null.
		if(path.Count > 1)
		{			
			path.RemoveAt(0);

			// Compute orientation direction
			toVectorInXZPlane = path[0].transform.position - trans.position ;
			toVectorInXZPlane.y = 0;
			toVectorInXZPlane.Normalize();

			// IsFacingDirection tolerates less than one degree of error. Beyond that, the piece
			// turns using the move duration, and EndRotate starts the step once OnEndRotate fires.
			if(!rotationManager.IsFacingDirection(toVectorInXZPlane))
			{
				DebugLog("Rotate");
				rotationManager.RotateForwardVector(toVectorInXZPlane , true) ;	
				// EndRotate checks for this state to know that the turn must be followed by a
				// step.
				currentState = MoveState.RotateThenWalk ;
			}
			else
			{
				DebugLog("Do not rotate");
				StartMoving(path[0]);
			} 

			// Returns the last square left in the path, the final target, even when the first step
			// is only a turn.
			return path[path.Count-1] ;
		}

		return null;
	}

	/// <summary>
	/// Builds a path from the current square to each square joined to _destSquare by an active
	/// link, and returns the last square of the shortest non-empty one, or null if there is none.
	/// Only a strictly shorter path replaces the current pick: with path lengths 4, 3 and 3, the
	/// first 3-long path wins. Nothing is moved.
	/// </summary>
	public Square GetNearestAdjacentSquareToDestination(Square _destSquare , AStar.PathUsed _pathUsed)
	{
		List<List<Square>> pathList = new List<List<Square>>();

		foreach(SquareLink neighbors in _destSquare.neighbours)
		{
			if(!neighbors.isActiveAndEnabled)
				continue ;
			Square adjacentSquare = neighbors.GetDestinationSquare(_destSquare);

			pathList.Add(GetPathToDestination(adjacentSquare , _pathUsed));
		}

		if(pathList.Count == 0)
			return null ;

		List<Square> shortestPath = pathList[0] ;
		for(int i = 1;i < pathList.Count; i++)
		{
			if(pathList[i] != null && pathList[i].Count > 0)
			{
				if(shortestPath == null || shortestPath.Count == 0 ||  shortestPath.Count > pathList[i].Count)
				{
					shortestPath = pathList[i] ;
				}
			}
		}

		if(shortestPath != null && shortestPath.Count >= 1 )	
			return shortestPath[shortestPath.Count-1] ;
		return null ;
	}

	/// <summary>
	/// Returns null, not an empty list, when the board or the current square is missing;
	/// GetNearestAdjacentSquareToDestination allows for such null entries.
	/// </summary>
	public List<Square> GetPathToDestination(Square _destSquare , AStar.PathUsed _pathUsed)
	{
		if(currentBoard == null)
		{
			Debug.LogError("Impossible de se déplacer, pas de board pour " + transform.name);
			return null ;
		}
		if(currentSquare == null)
		{
			Debug.LogError("Impossible de se déplacer, pas de currentSquare pour " + transform.name);
			return null ;
		}
			
		return AStar.FindPath (currentSquare, _destSquare , _pathUsed);
	}	

	/// <summary>
	/// Rotate, RotateThenWalk, Hide and Unhide are not handled here; the rotator or outside calls
	/// move those states on. The offset easing runs only while Static.
	/// </summary>
	void Update () 
	{
		if(currentState == MoveState.Static)
		{
			if(applyOffset)
			{
				UpdateApplyOffset();
			}
		}
		else if(currentState == MoveState.Walk)	
		{
			UpdateWalk () ;
		}
		else if(currentState == MoveState.CrossFence)	
		{
			UpdateWalk () ;
		}
		else if(currentState == MoveState.ClimbUp)	
		{
			UpdateClimUp () ;	
		}
		else if(currentState == MoveState.ClimbDown)
		{
			UpdateClimbDown () ;
		}
		else if(currentState == MoveState.ClimbStairs)
		{
			UpdateClimbStairs() ;
		}
		else if(currentState == MoveState.DownStairs)
		{
			UpdateDownStairs() ;
		}
	}

	/// <summary>
	/// Classifies the step by the height difference between the two squares' transforms, testing
	/// the larger thresholds first: a deltaY of 1.0 climbs, 0.5 takes stairs, and 0.2 falls through
	/// to the fence, hiding and walking tests. Fence links are checked before hiding, and entering
	/// a hiding square before leaving one. OnStartMoving fires after the state-specific callback.
	/// </summary>
	void StartMoving(Square _destSquare)
	{
		DebugLog("StartMoving => " + _destSquare.name);

		startPosition = trans.position ;
		moveStartTime = Time.time ;

		destSquare = _destSquare ;

		float deltaY = destSquare.transform.position.y - currentSquare.transform.position.y ;
	
		if(deltaY >= 0.99f)
		{
			StartClimbUp();
		}
		else if(deltaY <= -0.99f)
		{
			StartClimbDown();
		}
		else if(deltaY >= 0.49f)
		{
			StartClimbStairs();
		}
		else if(deltaY <= -0.49f)
		{
			StartDownStairs();
		}
		else if(currentSquare.GetLinkToSquare(destSquare).LinkedFence != null)
		{
			CrossFence();
		}
		else if(destSquare.ContainsHiding())
		{
			StartHiding();
		}
		else if(currentSquare.ContainsHiding())
		{
			StartUnhiding();
		}
		else
		{
			StartWalking();
		}

		if(OnStartMoving != null)
			OnStartMoving();
	}

	/// <summary>
	/// Listeners receive destSquare.GetDestinationPosition(this), the same target UpdateWalk moves
	/// toward, rather than the raw square position that the climb, stairs and hide starters report.
	/// </summary>
	void StartWalking()
	{
		DebugLog("StartWalking");

		currentState = MoveState.Walk;

		if(OnStartWalking != null)
			OnStartWalking(destSquare.GetDestinationPosition(this)) ;
	}

	void CrossFence()
	{
		DebugLog("CrossFence");
		
		currentState = MoveState.CrossFence ;
		
		if(OnCrossFence != null)
			OnCrossFence(destSquare.GetDestinationPosition(this)) ;
	}

	/// <summary>
	/// The target is re-read every frame and passed to OnUpdateDestination.
	/// </summary>
	void UpdateWalk()
	{
		if(destSquare == null)
		{	
			Debug.LogError("No dest square!");
		}

		Vector3 destPos = destSquare.GetDestinationPosition(this) ;

		if(OnUpdateDestination != null)
			OnUpdateDestination(destPos) ;

		if(!rootMotion)
		{
			Vector3 previousPosition = trans.position ;

			// Example: with walkDuration 0.5 and 0.25 s elapsed this gives 0.5, so the piece sits
			// at startPosition plus the offset scaled by moveCurve at 0.5. From 0.5 s on, it snaps
			// to the target and the step ends.
			float percentElapsed = ( Time.time - moveStartTime) / walkDuration ;

			trans.position = startPosition + ( destPos - startPosition) * moveCurve.Evaluate(percentElapsed);

			currentSpeed = (previousPosition - trans.position).magnitude ;

			if(percentElapsed >= 1.0f)
			{
				ReachDestination(destPos);
			}
		}
	}

	/// <summary>
	/// Uses the same timing as UpdateWalk but over climbUpDuration. The horizontal curve scales the
	/// whole offset, then y is replaced using the vertical curve, so the two axes can follow
	/// different profiles.
	/// </summary>
	void UpdateClimUp()
	{
		Vector3 destPos = destSquare.GetDestinationPosition(this) ;

		if(OnUpdateDestination != null)
			OnUpdateDestination(destPos) ;

		if(!rootMotion)
		{
			float percentElapsed = ( Time.time - moveStartTime) / climbUpDuration ;

			Vector3 nextposition = startPosition + ( destPos - startPosition) * climbUpHorizontalCurve.Evaluate(percentElapsed);
			nextposition.y = startPosition.y + ( destPos.y - startPosition.y) * climbUpVerticalCurve.Evaluate(percentElapsed);

			trans.position = nextposition ;

			if(percentElapsed >= 1.0f)
			{
				ReachDestination(destPos);
			}
		}
	}

	/// <summary>
	/// Climbing down and both stairs states only report the target each frame; nothing in this
	/// class moves the piece or ends these steps, so ReachDestination has to be called from
	/// outside.
	/// </summary>
	void UpdateClimbDown()
	{
		Vector3 destPos = destSquare.GetDestinationPosition(this) ;

		if(OnUpdateDestination != null)
			OnUpdateDestination(destPos) ;
	}

	void UpdateClimbStairs()
	{
		Vector3 destPos = destSquare.GetDestinationPosition(this) ;

		if(OnUpdateDestination != null)
			OnUpdateDestination(destPos) ;
	}

	void UpdateDownStairs()
	{
		Vector3 destPos = destSquare.GetDestinationPosition(this) ;

		if(OnUpdateDestination != null)
			OnUpdateDestination(destPos) ;
	}

	/// <summary>
	/// Within 0.01 units the piece snaps onto the target and easing stops, because SmoothDamp on
	/// its own only approaches the target gradually.
	/// </summary>
	void UpdateApplyOffset()
	{
		Vector3 positionDestination = currentSquare.GetDestinationPosition(this) ;
		
		trans.position =  Vector3.SmoothDamp(trans.position , positionDestination, ref offsetMoveVelocity , offsetMoveSmoothDuration) ;

		if(Vector3.Distance(positionDestination , transform.position) <= 0.01f) 
		{
			trans.position = positionDestination ;
			StopApplyOffset() ;
		}
	}

	/// <summary>
	/// Reports destSquare's transform position, while UpdateClimUp moves toward
	/// GetDestinationPosition instead.
	/// </summary>
	public void StartClimbUp()
	{
		currentState = MoveState.ClimbUp ;

		Vector3 destPosition = destSquare.transform.position;

		Vector3 middleSquareOffset = destSquare.transform.position - currentSquare.transform.position ;
		Vector3 middle = new Vector3(currentSquare.transform.position.x + middleSquareOffset.x/2.0f, 
		                             destSquare.transform.position.y,
		                             currentSquare.transform.position.z + middleSquareOffset.z/2.0f) - trans.right *0.1f;

		if(OnClimbUp != null)
			OnClimbUp(destPosition) ;
	}

	public void StartClimbDown()
	{
		currentState = MoveState.ClimbDown ;

		Vector3 destPosition = destSquare.transform.position;

		Vector3 middleSquareOffset = destSquare.transform.position - currentSquare.transform.position ;
		Vector3 middle = new Vector3(currentSquare.transform.position.x + middleSquareOffset.x/2.0f, 
		                             currentSquare.transform.position.y,
		                             currentSquare.transform.position.z + middleSquareOffset.z/2.0f) + trans.right *0.1f;

		if(OnClimbDown != null)
			OnClimbDown(destPosition) ;
	}

	public void StartClimbStairs()
	{
		currentState = MoveState.ClimbStairs ;

		Vector3 destPosition = destSquare.transform.position;

		if(OnClimbStairs != null)
			OnClimbStairs(destPosition) ;
	}

	public void StartDownStairs()
	{
		currentState = MoveState.DownStairs ;

		Vector3 destPosition = destSquare.transform.position;
	
		if(OnDownStairs != null)
			OnDownStairs(destPosition) ;
	}

	public void StartHiding()
	{
		currentState = MoveState.Hide ;
		
		Vector3 destPosition = destSquare.transform.position;
		
		if(OnHide != null)
			OnHide(destPosition) ;
	}

	public void StartUnhiding()
	{
		DebugLog("StartUnhiding");

		currentState = MoveState.Unhide ;
		
		Vector3 destPosition = destSquare.transform.position;
		
		if(OnUnhide != null)
			OnUnhide(destPosition) ;
	}

	/// <summary>
	/// Snaps to the given position, commits destSquare as currentSquare and pops the finished step,
	/// so path[0] becomes the next square. Nothing here starts that next step; a listener on
	/// OnReachDestination has to.
	/// </summary>
	public void ReachDestination(Vector3 _finalDestination)
	{
		DebugLog("ReachDestination => " + _finalDestination);
		trans.position = _finalDestination ;
		currentSquare = destSquare ;  	
		if(path != null && path.Count > 0)
			path.RemoveAt(0);
		currentState = MoveState.Static ;

		if(OnReachDestination != null)
			OnReachDestination() ;
	}

	/// <summary>
	/// Measures from currentSquare's transform, not from the piece's own position, with the
	/// direction flattened to the XZ plane.
	/// </summary>
	public bool IsFacingSquare(Square _square)
	{
		Vector3 direction = _square.transform.position - currentSquare.transform.position ;
		direction.y = 0;
		direction.Normalize();
		return rotationManager.IsFacingDirection(direction) ;
	}

	/// <summary>
	/// Only turns toward path[0], using the move duration. LookAtDirection sets state Rotate rather
	/// than RotateThenWalk, so the EndRotate that follows leaves the piece Static instead of
	/// stepping; path must not be null.
	/// </summary>
	public bool LookAtNextSquare()
	{
		if(path.Count > 0)
		{
			DebugLog("LookAtNextSquare");
			DebugLogPath();
			LookAtSquare(path[0] , true);
			return true ;
		}
		return false ;
	}

	/// <summary>
	/// A null target or the current square still triggers EndRotate, so the state returns to Static
	/// and OnDirectionChange fires as if a turn had ended.
	/// </summary>
	public bool LookAtSquare(Square _watchedSquare , bool _move)
	{
		if(_watchedSquare == null || _watchedSquare == currentSquare)
		{
			Debug.LogError("LookAtSquare have a null target or is current square");
			EndRotate();
			return false;
		}

		DebugLog("LookAtSquare => " + _watchedSquare.name);
		Vector3 direction = _watchedSquare.transform.position - currentSquare.transform.position ;
		return LookAtDirection(direction , _move);
	}

	/// <summary>
	/// Top, Right, Bottom and Left map to world +Z, +X, -Z and -X; any other value does nothing.
	/// </summary>
	public void LookAtRotation(SightDetect.Rotation _rotation , bool _move)
	{
		switch(_rotation)
		{
		case SightDetect.Rotation.Top:
			LookAtDirection(new Vector3(0.0f , 0.0f , 1.0f) , _move);
			break;
			
		case SightDetect.Rotation.Right:
			LookAtDirection(new Vector3(1.0f , 0.0f , 0.0f) , _move);
			break;
			
		case SightDetect.Rotation.Bottom:
			LookAtDirection(new Vector3(0.0f , 0.0f , -1.0f) , _move);
			break;
			
		case SightDetect.Rotation.Left:
			LookAtDirection(new Vector3(-1.0f , 0.0f , 0.0f) , _move);
			break;
		}
	}

	public void LookAtPosition(Vector3 _position , bool _move)
	{
		LookAtDirection(_position - currentSquare.transform.position , _move) ;
	}

	/// <summary>
	/// The state is set to Rotate first because, when the piece already faces the exact direction,
	/// RotateForwardVector ends at once and EndRotate runs inside that call, switching to Static.
	/// Returns true only if a turn was started.
	/// </summary>
	public bool LookAtDirection(Vector3 _direction , bool _move)
	{
		currentState = MoveState.Rotate ; 

		_direction.y = 0 ;
		_direction.Normalize();
		return rotationManager.RotateForwardVector(_direction , _move) ;
	}

	/// <summary>
	/// Called through the rotator's OnEndRotate. After a RotateThenWalk turn it starts the pending
	/// step unless path[0] is already the current square; every other case ends Static. Either way,
	/// OnDirectionChange fires after the state changes.
	/// </summary>
	public void EndRotate()
	{
		if(currentState == MoveState.RotateThenWalk && currentSquare != path[0])
		{
			StartMoving(path[0]);
		}
		else
		{
			currentState = MoveState.Static;
		}

		if(OnDirectionChange != null)
		{
			OnDirectionChange();
		}
	}

	/// <summary>
	/// For the four move types, fills _action.destinationSquare with the adjacent square by
	/// coordinate (Top +Z, Bottom -Z, Right +X, Left -X); other types keep whatever destination the
	/// action already holds, and ref makes the assignment visible to the caller. Returns true only
	/// for an existing square that currentSquare reports as accessible; nothing is moved.
	/// </summary>
	public bool CheckMovementValidity(ref ActionsPool.Action _action)
	{
		switch(_action.action)
		{
		case ActionsPool.Action.ActionType.MoveTop :
			_action.destinationSquare = currentBoard.GetSquareWithCoord(currentSquare.X , currentSquare.Z +1);
			break;
			
		case ActionsPool.Action.ActionType.MoveBottom :
			_action.destinationSquare = currentBoard.GetSquareWithCoord(currentSquare.X , currentSquare.Z -1);
			break;
			
		case ActionsPool.Action.ActionType.MoveRight :
			_action.destinationSquare = currentBoard.GetSquareWithCoord(currentSquare.X +1, currentSquare.Z );
			break;
			
		case ActionsPool.Action.ActionType.MoveLeft :
			_action.destinationSquare = currentBoard.GetSquareWithCoord(currentSquare.X -1, currentSquare.Z );
			break;
		}

		if(_action.destinationSquare != null && currentSquare.IsSquareAccessibleForPlayer(_action.destinationSquare))
		{
			return true ;
		}
		
		return false;
	}

	public void StartApplyOffset()
	{
		applyOffset = true ;
	}

	public void StopApplyOffset()
	{
		applyOffset = false ;
	}

	private void DebugLog(string _logInfo)
	{
		if(debugMode)
		{
			Debug.Log(_logInfo);
		}
	}

	/// <summary>
	/// Iterates path directly, so path must be non-null even when debugMode is off.
	/// </summary>
	private void DebugLogPath()
	{
		DebugLog("DebugLogPath");
		foreach(Square square in path)
		{
			DebugLog(square.name);
		}
		DebugLog("End path");
	}
}
