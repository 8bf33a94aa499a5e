/*
 * Drives one turn-based board enemy (guard, dog, camera or security guard) through three modes:
 * base routine, chasing and going back. The board starts each turn with DoAction; the enemy then
 * steps or rotates through MoveOnBoard, and that component's events (OnDirectionChange,
 * OnReachDestination) carry the turn on until EndAction reports back to the board. SightDetect
 * decides when the player is in view, and chasingType picks the reaction: arrest, chase or
 * alerting others. Lures and camera alerts come in through ImpactedByLure and the Camera* methods
 * and set a chase target square. That square is marked as focused by this enemy and unmarked again
 * when the target changes or the chase ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Top-level behaviour state; SetIAMode switches it and also updates overhead feedback, sight
    /// arrow and animation state.
    /// </summary>
    public enum IAMode
    {
        Base,
        Chasing,
        GoingBack
    }

    /// <summary>
    /// Reaction picked in ActivatePlayerInSightActions when the player is in sight.
    /// </summary>
    public enum ChasingType
    {
        Arrest,
        Chase,
        ChaseWhenFar,
        ChaseThenArrest,
        AlertOthers
    }

    /// <summary>
    /// Selects the board callback EndAction uses: one for cameras, one for dogs, one for everything
    /// else. Camera and SecurityGuard also change setup and sight handling.
    /// </summary>
    public enum EnemyType
    {
        BaseGuard,
        Dog,
        Camera,
        SecurityGuard
    }

    /// <summary>
    /// Chooses the chapter mesh in LoadMesh and which abandon sound StartGoingBackMode plays.
    /// </summary>
    public enum EnemyVisual
    {
        Distracted,
        Static,
        Patrol,
        Sentinel,
        Dog,
        SecurityGuard
    }

    /// <summary>
    /// Base-mode routine dispatched by BaseAction. Static and Rotate also fix the home square in
    /// Initialize.
    /// </summary>
    public enum MoveType
    {
        Static,
        Move,
        Patrol,
        Rotate
    }

    /// <summary>
    /// When Bark fires. StartChasing: only when entering chase mode. SeePlayer: on every
    /// StartChaseMode call. SeePlayerOrLure: also when lured.
    /// </summary>
    public enum Noisiness
    {
        None,
        StartChasing,
        SeePlayer,
        SeePlayerOrLure
    }

    /// <summary>
    /// Static, so shared by every enemy; StartAlertMode sets it.
    /// </summary>
    public static bool cameraSawPlayer = false;

    //---------------------------

    private MoveOnBoard mov = null;
    /// <summary>
    /// Movement and sight components cached in Awake; most of the logic below goes through them.
    /// </summary>
    public MoveOnBoard Mov { get { return mov; } }
    private SightDetect sight = null;
    public SightDetect Sight { get { return sight; } }
    public bool SeePlayer { get { return seePlayer; } }

    /// <summary>
    /// Gates DebugLog output for this enemy only.
    /// </summary>
    public bool debugActivated = false;

    private EnemyAnimator anim = null;

    //---------------------------
    [Header("Visual")]

    public EnemyVisual enemyVisual;
    public SkinnedMeshRenderer skinnedMeshRenderer;

    //---------------------------
    [Header("Mode")]

    public EnemyType enemyType = EnemyType.BaseGuard;
    public IAMode mode = IAMode.Base;
    public MoveType moveType = MoveType.Static;

    /// <summary>
    /// True once the enemy has committed its move for the turn, for example after reaching a square
    /// or before a final rotation. OnDirectionChange uses it to decide whether the finished
    /// rotation closes the turn.
    /// </summary>
    private bool actionDone = false;

    [Header("Patrol")]
    public List<Square> patrolSquares = new List<Square>();
    /// <summary>
    /// Index in patrolSquares of the square currently being walked to; it advances when that square
    /// is reached.
    /// </summary>
    public int patrolSquareIndex = 0;
    /// <summary>
    /// Direction of travel along patrolSquares for back-and-forth patrols; it is recomputed each
    /// time a patrol square is reached.
    /// </summary>
    private bool patrolPositiveDirection = true;
    /// <summary>
    /// True wraps from the last patrol square to the first; false makes the patrol turn back at
    /// each end.
    /// </summary>
    public bool patrolLoop = false;

    //---------------------------
    [Header("Static")]

    public Square staticPosition = null;
    /// <summary>
    /// Facing restored when a static guard returns home; Initialize overwrites it with the starting
    /// facing for Static and Rotate enemies.
    /// </summary>
    public SightDetect.Rotation staticRotation = SightDetect.Rotation.Top;

    //---------------------------
    [Header("Sleeping")]

    public bool sleeping = false;

    //---------------------------
    [Header("Far vision")]

    private bool isLookingFar = false;

    //---------------------------
    [Header("Rotate")]

    public SightDetect.Rotation[] rotationSequence = null;
    /// <summary>
    /// Number of turns spent at each facing before turning; rotationTurnsCounter counts up to it.
    /// </summary>
    public int rotationWaitingTurns = 1;
    private int rotationSequenceIndex = 0;
    private int rotationTurnsCounter = 0;

    /// <summary>
    /// When set, the last waiting turn before a rotation switches the enemy to far vision.
    /// </summary>
    public bool farVisionOnlyBeforeTurning = false;

    //---------------------------
    [Header("Chasing")]

    public ChasingType chasingType = ChasingType.Arrest;

    /// <summary>
    /// Makes seePlayerTurnCount increase at most once per turn; EndAction clears it.
    /// </summary>
    private bool seePlayerThisTurn = false;
    /// <summary>
    /// Result of the latest CheckPlayerInSight, or forced true by ForcePlayerVision and
    /// StartChaseMode.
    /// </summary>
    private bool seePlayer = false;
    /// <summary>
    /// Raised on the not-seen to seen transition so the surprised animation plays once per
    /// sighting.
    /// </summary>
    private bool justSeePlayer = false;
    /// <summary>
    /// Consecutive turns with the player in sight; EndAction resets it to 0 after a turn without a
    /// sighting.
    /// </summary>
    private int seePlayerTurnCount = 0;

    private bool chasingException = false; //When chase target disapear
    public Square chaseLastSeenPlayerPos = null; //To follow the conventional path
    private Square inaccessibleLastSeenPlayerPos = null; //Only if last seen position is inaccessible
    /// <summary>
    /// Square the enemy turns to face once it reaches chaseLastSeenPlayerPos, usually where the
    /// player went after leaving sight.
    /// </summary>
    private Square chaseLastDirectionSquare = null;

    /// <summary>
    /// When set, the first chasing turn after a lure is spent turning toward the target instead of
    /// moving.
    /// </summary>
    public bool waitAfterLure = false;

    /// <summary>
    /// Number of idle chasing turns before the first move, used only when waitBeforeChase is set;
    /// the current counter is reset in StartGoingBackMode.
    /// </summary>
    public int waitingTimeBeforeChase = 1;
    private int currentWaitingTimeBeforeChase = 0;
    /// <summary>
    /// Number of idle turns spent on the chase target square before giving up and going back.
    /// </summary>
    public int chaseWaitingTime = 2;
    private int currentChaseWaitingTime = 0;
    /// <summary>
    /// Set when a chase starts from a sighting with a pause requested; cleared once the enemy is
    /// already chasing.
    /// </summary>
    private bool waitBeforeChase = false;

    /// <summary>
    /// Set by ForceArrestPlayer; it stops OnDirectionChange from running further sight reactions
    /// and hides the alert feedback in StartChaseMode.
    /// </summary>
    private bool arrestPlayer = false;

    public Noisiness noisiness = Noisiness.None;
    /// <summary>
    /// Limits Bark to once per DoAction; DoAction clears it.
    /// </summary>
    private bool makeNoiseThisTurn = false;

    /// <summary>
    /// When set, ArrestPlayer also requires the player to be within one square on both axes.
    /// </summary>
    public bool arrestOnlyOnContact = false;
    /// <summary>
    /// When set, the enemy switches to going-back mode after finishing a chase target or a switch
    /// action.
    /// </summary>
    public bool backNormalOnReachTarget = false;

    //---------------------------
    [Header("Lure")]

    private bool aggroByLure = false;
    /// <summary>
    /// Lure state. aggroByLure marks a chase caused by a lure. firstLureTurn makes ArrestPlayer
    /// refuse and drives waitAfterLure. getLureThisTurn is cleared by EndAction.
    /// </summary>
    private bool firstLureTurn = false;
    private bool getLureThisTurn = false;
    /// <summary>
    /// Set when a lure arrives during a lure chase or while going back; StartGoingBackMode clears
    /// it.
    /// </summary>
    private bool consecutiveLures = false;
    /// <summary>
    /// Makes the first going-back turn only rotate toward goingBackInitialSquare.
    /// </summary>
    private bool goingBackFirstTurn = false;
    private Square goingBackInitialSquare = null;
    /// <summary>
    /// Square occupied before the last MoveTo step; StartGoingBackMode uses it as a candidate first
    /// step home.
    /// </summary>
    private Square previousSquare = null;
    /// <summary>
    /// Type of the lure being followed; repeated alarm or dog lures after an alarm do not restart
    /// the first-lure turn.
    /// </summary>
    LureManager.LureType currentLureType = LureManager.LureType.None;

    private OverHeadFeedback overheadFeedback;


    //---------------------------
    [Header("Camera")]

    public bool isDisrupted = false;
    /// <summary>
    /// Camera flag: when false, cameras pass a limited-sight flag to SightDetect.
    /// </summary>
    public bool seeingBelow = false;
    public Renderer cameraTete; // la tête à mettre en couleur !
    /// <summary>
    /// One-shot flag, consumed by the next OnDirectionChange, that skips the sight reaction after a
    /// rotation.
    /// </summary>
    bool dontReactAfterRotation = false;
    /// <summary>
    /// One-shot callback run by the next OnDirectionChange in place of the normal reaction, then
    /// cleared.
    /// </summary>
    VoidDelegate afterRotationSpecialAction;
    /// <summary>
    /// Switch element the enemy is operating; its anim events call DoFinalEnemyAction on it.
    /// </summary>
    SquareElement currentSquareElement = null;
    /// <summary>
    /// Set by DoAction and cleared by ResetTurn.
    /// </summary>
    private bool playThisTurn = false;

    /// <summary>
    /// Switch that last disrupted this camera, stored by Disrupt.
    /// </summary>
    CameraSwitchSquare disruptionOrigin;


    #region BaseMonobehaviourFunctions

    /// <summary>
    /// Caches sibling components; Start subscribes to their events, so these must be found first.
    /// </summary>
    void Awake()
    {
        mov = GetComponent<MoveOnBoard>();
        sight = GetComponent<SightDetect>();
        overheadFeedback = GetComponent<OverHeadFeedback>();
        anim = GetComponent<EnemyAnimator>();
    }

    /// <summary>
    /// Animator callback: when a walk or stairs animation reaches its target, the move is finished
    /// in MoveOnBoard at the slot position reserved on the destination square.
    /// </summary>
    public void OnPassiveAnimReach(string _stateName, bool _actionDone)
    {
        if (_stateName == "Walk" || _stateName == "ClimbStairs" || _stateName == "DownStairs")
        {
            mov.ReachDestination(mov.destSquare.GetDestinationPosition(mov));
        }
    }

    // Use this for initialization
    void Start()
    {
        // These movement events continue each turn: rotation start plays the turn sound, rotation
        // end runs the sight reaction, and reaching a square runs the mode's arrival logic.
        mov.RotationManager.OnStartRotate += OnDirectionChanging;
        mov.OnStartMoving += OnStartWalking;
        mov.OnDirectionChange += OnDirectionChange;
        mov.OnReachDestination += OnReachDestination;

        // The animator is optional; without it, animation forwarding and the passive-reach
        // callback are not wired.
        if (anim != null)
        {
            anim.OnPassiveAnimReach += OnPassiveAnimReach;
            mov.OnStartWalking += anim.StartWalking;
            mov.OnUpdateDestination += anim.UpdateRootTarget;
            mov.OnClimbStairs += anim.ClimbStairs;
            mov.OnDownStairs += anim.DownStairs;
        }

        // Applies the Base mode side effects (feedback, sleeping FX, arrow, animation) at startup.
        SetIAMode(IAMode.Base);
    }

    #endregion

    #region Appearing

    /// <summary>
    /// Places the enemy on the board. Cameras are not entered into the square's occupants and keep
    /// their transform position. Static and Rotate enemies record the square and facing they start
    /// with as home.
    /// </summary>
    public void Initialize(Board _currentBoard, Square _currentSquare)
    {
        mov.Init(_currentBoard, _currentSquare);

        if (enemyType == EnemyType.SecurityGuard)
        {
            _currentBoard.AddSecurityGuard(this);
        }
        if (mov.currentSquare != null)
        {
            if (enemyType != EnemyType.Camera)
            {
                mov.currentSquare.EnemyComeIn(this);
                transform.position = mov.currentSquare.SetDestinationPosition(mov);
            }
        }
        else
        {
            Debug.LogError("No start square for enemy " + name);
        }
        // The drawn sight is refreshed before the logical sight squares used by
        // CheckPlayerInSight.
        UpdateSightSquaresVisual();
        UpdateSightSquares();

        if (moveType == MoveType.Static || moveType == MoveType.Rotate)
        {
            staticPosition = mov.currentSquare;
            staticRotation = sight.GetCurrentRotation();

        }

        // Seeds previousSquare so going-back logic has a square to use before the first move.
        previousSquare = mov.currentSquare;
    }

    /// <summary>
    /// Swaps the skinned mesh for the one the current chapter defines for enemyVisual; it logs and
    /// leaves the mesh unchanged if the chapter or mesh is missing.
    /// </summary>
    public void LoadMesh()
    {
        ChaptersManager.Chapter currentChapter = ChaptersManager.Instance.GetCurrentChapter();
        if (currentChapter == null)
        {
            Debug.LogError("No current chapter to set mesh");
            return;
        }

        Mesh mesh = null;
        switch (enemyVisual)
        {
            case EnemyVisual.Distracted:
                mesh = currentChapter.DistractedMesh;
                break;
            case EnemyVisual.Static:
                mesh = currentChapter.StaticMesh;
                break;
            case EnemyVisual.Patrol:
                mesh = currentChapter.PatrolMesh;
                break;
            case EnemyVisual.Sentinel:
                mesh = currentChapter.SentinelMesh;
                break;
            case EnemyVisual.Dog:
                mesh = currentChapter.DogMesh;
                break;
            case EnemyVisual.SecurityGuard:
                mesh = currentChapter.SecurityGuardMesh;
                break;
            default:
                break;
        }

        if (mesh == null)
        {
            Debug.LogError("No mesh in current chapter " + currentChapter.name + " for " + enemyVisual);
            return;
        }

        skinnedMeshRenderer.sharedMesh = mesh;
    }

    /// <summary>
    /// path[0] is the current square, so path[1] is the next step. The result is null when the
    /// target is unreachable or already reached.
    /// </summary>
    private Square GetNextSquareToDestination(Square _dest)
    {
        List<Square> path = GetPathToDestinationUsingOrientation(_dest);
        if (path == null || path.Count <= 1)
        {
            return null;
        }
        else
        {
            return path[1];
        }
    }

    #endregion

    #region Movement

    /// <summary>
    /// Takes one step toward _dest on the orientation-aware path. If that step is the square of a
    /// visible player, it arrests instead of moving. Otherwise it hands occupancy and slot
    /// positions over and starts the walk, returning the square stepped into, or null if it did not
    /// move.
    /// </summary>
    public Square MoveTo(Square _dest, int _maxSquare = -1)
    {
        ClearSight();

        List<Square> path = GetPathToDestinationUsingOrientation(_dest);
        Square destSquare = null;

        // No path (a null destination) or no next step ends the action in place.
        if (path == null || path.Count <= 1)
        {
            EndAction();
            DebugLog(name + " MoveTo => " + (_dest != null ? _dest.name : "null") + " => No path found");
            return null;
        }
        else
        {
            destSquare = path[1];

            DebugLog(name + " Want to go to => " + _dest.name + ". Move to " + destSquare.name);

            // A hidden player on the next square is not arrested here; the enemy walks on.
            if (destSquare == Player.Instance.Mov.currentSquare && !Player.Instance.IsHidden)
            {
                ForceArrestPlayer();
                return null;
            }
            else
            {
                // Occupancy and slot reservation move from the old square to the new one before
                // the walk starts, so both squares are up to date during the animation.
                mov.currentSquare.EnemyComeOut(this);
                destSquare.EnemyComeIn(this);
                mov.currentSquare.RemoveDestinationPosition(Mov);
                destSquare.SetDestinationPosition(Mov);
                // Remembered so StartGoingBackMode can consider stepping back the way the enemy
                // came.
                previousSquare = mov.currentSquare;
                mov.MoveAlongPath(path);
                return destSquare;
            }
        }
    }

    public delegate void VoidDelegate();

    /// <summary>
    /// Stores the callback before rotating; OnDirectionChange runs it once the rotation ends, in
    /// place of the sight reaction.
    /// </summary>
    public void LookAtSquareAndDoSpeciaAction(Square _square, VoidDelegate _action)
    {
        afterRotationSpecialAction = _action;
        LookAtSquare(_square);
    }

    /// <summary>
    /// The next finished rotation only updates sight squares; it does not react or end the turn.
    /// </summary>
    public void LookAtSquareAndDontReact(Square _square)
    {
        DebugLog("LookAtSquareAndDontReact");
        dontReactAfterRotation = true;
        LookAtSquare(_square);
    }

    /// <summary>
    /// Returns MoveOnBoard's result. ChaseAction raises OnDirectionChanging itself when this
    /// returns false.
    /// </summary>
    public bool LookAtSquare(Square _square)
    {
        ClearSight();
        return mov.LookAtSquare(_square, true);
    }

    /// <summary>
    /// Recomputes an orientation-aware path to the last square of MoveOnBoard's current path and
    /// faces its second square. It returns false when MoveOnBoard has no path.
    /// </summary>
    public bool LookAtNextSquare()
    {
        ClearSight();

        if (mov.Path != null && mov.Path.Count > 0)
        {
            List<Square> path = GetPathToDestinationUsingOrientation(mov.Path.Last());

            DebugLog("LookAtNextSquare => " + path[1].name);
            mov.LookAtSquare(path[1], true);
            return true;
        }

        return false;
    }

    public void LookAtRotation(SightDetect.Rotation _rotation)
    {
        ClearSight();
        mov.LookAtRotation(_rotation, true);
    }

    public void LookAtDirectionAndDontReact(Vector3 _direction)
    {
        DebugLog("LookAtDirectionAndDontReact");
        dontReactAfterRotation = true;
        LookAtDirection(_direction);
    }

    public void LookAtDirection(Vector3 _direction)
    {
        ClearSight();
        mov.LookAtDirection(_direction, true);
    }

    /// <summary>
    /// Refreshes the drawn sight when a walk starts; that sight is based on mov.destSquare, so it
    /// shows where the enemy is heading.
    /// </summary>
    public void OnStartWalking()
    {
        DebugLog("OnStartWalking");
        UpdateSightSquaresVisual();
    }

    /// <summary>
    /// Rotation start: plays the direction-change sound on this object and refreshes the drawn
    /// sight.
    /// </summary>
    public void OnDirectionChanging()
    {
        DebugLog("OnDirectionChanging");
        AudioManager.Instance.PlaySound3D("guard_change_direction", transform.position, false, -1, gameObject);
        UpdateSightSquaresVisual();
    }

    /// <summary>
    /// Rotation end. The logical sight is updated first, then one branch runs in priority order:
    /// the one-shot no-react flag, the one-shot special action, a sight check while the turn's move
    /// is still pending (skipped while chasing), or a mode-specific reaction that closes the turn
    /// if actionDone is set. Arrests suppress the last two.
    /// </summary>
    public void OnDirectionChange()
    {
        DebugLog("OnDirectionChange : " + dontReactAfterRotation + " / " + afterRotationSpecialAction);

        UpdateSightSquares();

        //Dans le cas d'un look at square speciitque - generalement après un alarm switch
        if (dontReactAfterRotation)
        {
            //Just update sight squares
            dontReactAfterRotation = !dontReactAfterRotation;
        }

        else if (afterRotationSpecialAction != null)
        {
            afterRotationSpecialAction();
            afterRotationSpecialAction = null;
        }

        else if (!actionDone && !arrestPlayer)
        {
            DebugLog("!Actiondone => update sight action");
            if (mode != IAMode.Chasing)
            {
                UpdateSightAction(false, true);
            }
        }
        else if (!arrestPlayer)
        {
            DebugLog("mode : " + mode);
            switch (mode)
            {
                case IAMode.Base:
                    UpdateSightAction(false, true);
                    break;

                case IAMode.Chasing:
                    // On the chase target square, a failed sight check gives up the chase only
                    // once the waiting turns are used up.
                    if (mov.currentSquare == chaseLastSeenPlayerPos)
                    {
                        if (UpdateSightAction(false, true))
                        {
                            //Nothing more to do
                        }
                        else if (currentChaseWaitingTime >= chaseWaitingTime)
                        {
                            StartGoingBackMode();
                        }
                    }
                    else if (!seePlayer)
                    {
                        if (UpdateSightAction(false, true))
                        {
                            //Nothing more to do
                        }
                    }
                    break;

                case IAMode.GoingBack:
                    UpdateSightAction(false, true);
                    break;
            }

            DebugLog("End action ?");
            // The turn ends here only when the move for this turn is already committed; otherwise
            // the rotation was one step of a longer action.
            if (actionDone)
            {
                EndAction();
            }
        }
    }



    /// <summary>
    /// Arrival at a square marks the turn's move as done, then hands over to the mode's arrival
    /// handler.
    /// </summary>
    public void OnReachDestination()
    {
        UpdateSightSquares();
        actionDone = true;

        switch (mode)
        {
            case IAMode.Base:
                BaseReachDestination();
                break;

            case IAMode.Chasing:
                ChaseReachDestination();
                break;

            case IAMode.GoingBack:
                GoingBackReachDestination();
                break;

            default:
                break;
        }
    }

    #endregion

    #region Pathfinding

    /// <summary>
    /// Prefers a path that starts with the square the enemy faces, so it does not turn around
    /// needlessly when an equally short route lies ahead.
    /// </summary>
    List<Square> GetPathToDestinationUsingOrientation(Square _dest)
    {
        if (_dest == null)
        {
            return null;
        }

        var frontalSquare = GetFrontalSquare();
        return GetPathToDestinationGoingThroughAdjacentSquare(_dest, frontalSquare);
    }

    /// <summary>
    /// Uses the normal A* path unless the adjacent square is one step away and the path from it to
    /// _dest is no longer than the normal path minus one. Example: normal [cur,a,b,dest] has count
    /// 4; from the front square f, [f,x,dest] has count 3, which is not more than 3, so the result
    /// is [cur,f,x,dest]. Equal length goes to the forward route, while a count of 4 from f is
    /// rejected.
    /// </summary>
    List<Square> GetPathToDestinationGoingThroughAdjacentSquare(Square _dest, Square _adjacentSquare)
    {
        List<Square> normalPath = mov.GetPathToDestination(_dest, AStar.PathUsed.Enemies);

        if (_adjacentSquare == null)
        {
            return normalPath;
        }

        List<Square> pathToFrontalSquare = mov.GetPathToDestination(_adjacentSquare, AStar.PathUsed.Enemies);
        if (pathToFrontalSquare == null || pathToFrontalSquare.Count <= 0 || pathToFrontalSquare.Count > 2)
        {
            return normalPath;
        }

        List<Square> modifiedPath = AStar.FindPath(_adjacentSquare, _dest, AStar.PathUsed.Enemies);
        if (modifiedPath == null || modifiedPath.Count <= 0 || modifiedPath.Count > normalPath.Count - 1)
        {
            return normalPath;
        }

        // The current square is put back at index 0 so callers can keep reading path[1] as the
        // next step.
        modifiedPath.Insert(0, mov.currentSquare);

        return modifiedPath;
    }

    /// <summary>
    /// Offsets the current grid coordinates by the facing vector; for example, facing (1,0,0) from
    /// (3,5) gives the square at (4,5). A null result makes the path helper fall back to the normal
    /// path.
    /// </summary>
    Square GetFrontalSquare()
    {
        Vector3 orientation = sight.GetDirectionFromRotation(sight.GetCurrentRotation());
        return mov.currentBoard.GetSquareWithCoord(mov.currentSquare.X + (int)orientation.x, mov.currentSquare.Z + (int)orientation.z);
    }

    #endregion

    #region Sight

    /// <summary>
    /// Chooses the vision style for the drawn sight cone. In Base mode disruption wins over
    /// sleeping, which wins over far vision; chasing and going back both use Chase vision.
    /// </summary>
    void UpdateSightSquaresVisual()
    {
        DebugLog("UpdateSightSquaresVisual => " + mode);

        SightDetect.VisionType vision = SightDetect.VisionType.Normal;

        if (mode == IAMode.Base)
        {
            if (isDisrupted)
            {
                vision = SightDetect.VisionType.Disrupted;
            }
            else if (sleeping)
            {
                vision = SightDetect.VisionType.Sleeping;
            }
            else if (isLookingFar)
            {
                vision = SightDetect.VisionType.Far;
            }
            else
            {
                vision = SightDetect.VisionType.Normal;
            }
        }
        else if (mode == IAMode.Chasing || mode == IAMode.GoingBack)
        {
            vision = SightDetect.VisionType.Chase;
        }

        sight.UpdateSightVisual(vision, mov.currentBoard, mov.destSquare, mode == IAMode.Chasing, enemyType == EnemyType.Camera && !seeingBelow, isDisrupted);
    }

    /// <summary>
    /// Logical sight from the current square, as used by CheckPlayerInSight. It picks the mode the
    /// same way as the visual version except there is no Disrupted vision type; disruption is
    /// passed as a separate flag.
    /// </summary>
    void UpdateSightSquares()
    {
        DebugLog("UpdateSightSquares => " + mode);

        SightDetect.VisionType vision = SightDetect.VisionType.Normal;

        if (mode == IAMode.Base)
        {
            if (sleeping)
            {
                vision = SightDetect.VisionType.Sleeping;
            }
            else if (isLookingFar)
            {
                vision = SightDetect.VisionType.Far;
            }
            else
            {
                vision = SightDetect.VisionType.Normal;
            }
        }
        else if (mode == IAMode.Chasing || mode == IAMode.GoingBack)
        {
            vision = SightDetect.VisionType.Chase;
        }


        sight.UpdateSight(vision, mov.currentBoard, mov.currentSquare, enemyType == EnemyType.Camera && !seeingBelow, isDisrupted);
    }

    /// <summary>
    /// Refreshes both sights and reacts, with arrest disabled: Arrest-type enemies do not arrest
    /// here, but chase types can still start chasing.
    /// </summary>
    public void ForceUpdateSightSquares()
    {
        DebugLog("ForceUpdateSightSquares");
        UpdateSightSquaresVisual();
        UpdateSightSquares();
        UpdateSightAction(false, false);
    }

    public void ClearSight()
    {
    }

    #endregion

    #region Actions

    /// <summary>
    /// Turn entry point called by the board. It resets per-turn flags, lets a disrupted camera pass
    /// its turn, and reacts first to a player already in sight. When that reaction reports that the
    /// turn must not end normally, such as an arrest or an alert, the mode action is skipped.
    /// </summary>
    public void DoAction()
    {
        playThisTurn = true;

        DebugLog("DoAction => " + name);
        actionDone = false;
        makeNoiseThisTurn = false;

        if (enemyType == EnemyType.Camera && isDisrupted)
        {
            EndAction();
            return;
        }
        if (CheckPlayerInSight())
        {
            DebugLog("Player in sight");
            bool canEnd = ActivatePlayerInSightActions(true);
            if (!canEnd)
            {
                return;
            }
        }

        switch (mode)
        {
            case IAMode.Base:
                BaseAction();
                break;

            case IAMode.Chasing:
                ChaseAction();
                break;

            case IAMode.GoingBack:
                GoingBackAction();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Closes the turn: clears one-turn flags and resets the sighting streak if the player was not
    /// seen this turn. It then notifies the board through the callback for this enemy's category.
    /// </summary>
    void EndAction()
    {
        DebugLog("EndAction");
        firstLureTurn = false;
        dontReactAfterRotation = false;
        getLureThisTurn = false;

        if(!seePlayerThisTurn)
        {
            seePlayerTurnCount = 0;
        }
        seePlayerThisTurn = false;

        if (enemyType == EnemyType.Camera)
        {
            mov.currentBoard.CameraActionEnd(this);
        }
        else if (enemyType == EnemyType.Dog)
        {
            mov.currentBoard.DogActionEnd(this);
        }
        else
        {
            mov.currentBoard.EnemyActionEnd(this);
        }
    }

    /// <summary>
    /// Base-mode dispatch on moveType.
    /// </summary>
    private void BaseAction()
    {
        switch (moveType)
        {
            case MoveType.Static:
                StaticAction();
                break;

            case MoveType.Rotate:
                RotateAction();
                break;

            case MoveType.Move:
                MoveAction();
                break;

            case MoveType.Patrol:
                PatrolAction();
                break;
        }
    }

    /// <summary>
    /// Walks back to the home square first; once there, it checks sight with a pause before chasing
    /// and ends the turn.
    /// </summary>
    void StaticAction()
    {
        if (mov.currentSquare != staticPosition)
        {
            MoveTo(staticPosition, 1);
        }
        else
        {
            UpdateSightAction(true);
            EndAction();
        }
    }

    /// <summary>
    /// Returns whether the player is in sight and reacts to it. Sighting turns are counted once per
    /// turn, so the sixth consecutive turn completes the achievement. Quiet enemies play the
    /// surprised animation once per new sighting, unless an arrest is under way.
    /// </summary>
    bool UpdateSightAction(bool _waitBeforeChase, bool _canArrest = true)
    {
        if (CheckPlayerInSight())
        {
            ActivatePlayerInSightActions(_waitBeforeChase, _canArrest);
            if(!seePlayerThisTurn)
            {
                seePlayerThisTurn = true;
                seePlayerTurnCount++;

                if(seePlayerTurnCount == 6)
                {
                    AchievementsManager.GetInstance().CompleteAchievement17();
                }
            }
            if (justSeePlayer && !arrestPlayer)
            {
                justSeePlayer = false;
                if (anim != null && noisiness == Noisiness.None)
                {
                    anim.Surprised();
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false when the turn must not be closed normally: an arrest started, or an alert,
    /// which calls EndAction itself.
    /// </summary>
    public bool ActivatePlayerInSightActions(bool _waitBeforeChase, bool _canArrest = true)
    {
        DebugLog("ActivatePlayerInSightActions : " + _waitBeforeChase + " / " + mov.currentSquare);
        bool _canEnd = true;

        switch (chasingType)
        {
            case ChasingType.Arrest:
                if(_canArrest)
                {
                    if (ArrestPlayer())
                    {
                        _canEnd = false;
                    }
                }
                break;

            case ChasingType.Chase:
                StartChaseMode(_waitBeforeChase, null);
                break;

            case ChasingType.ChaseWhenFar:
                // Manhattan distance on the grid: player at (5,5) and enemy at (5,7) gives 2, so
                // the enemy chases. At distance 1 it arrests only if the link between the squares
                // is passable by enemies, for example not fenced; otherwise it chases.
                if (Mathf.Abs(Player.Instance.Mov.currentSquare.X - mov.currentSquare.X) + Mathf.Abs(Player.Instance.Mov.currentSquare.Z - mov.currentSquare.Z) > 1)
                {
                    StartChaseMode(_waitBeforeChase, null);
                }
                else
                {
                    SquareLink linkToPlayer = mov.currentSquare.GetLinkToSquare(Player.Instance.Mov.currentSquare);
                    if (linkToPlayer != null &&
                        (linkToPlayer.Traversability == SquareLink.TraversabilityOptions.Everyone ||
                        linkToPlayer.Traversability == SquareLink.TraversabilityOptions.Enemies))
                    {
                        if (_canArrest)
                        {
                            if (ArrestPlayer())
                            {
                                _canEnd = false;
                            }
                        }
                    }
                    else
                    {
                        StartChaseMode(_waitBeforeChase, null);
                    }
                }
                break;

            case ChasingType.ChaseThenArrest:
                // The first sighting only starts the chase. Once chasing and past any wait turns,
                // the enemy arrests if ArrestPlayer accepts; otherwise it keeps chasing.
                if (mode == IAMode.Chasing)
                {
                    if (waitBeforeChase && currentWaitingTimeBeforeChase < waitingTimeBeforeChase)
                    {
                        DebugLog("_waitBeforeChase : " + currentWaitingTimeBeforeChase);
                    }
                    else if (_canArrest && ArrestPlayer())
                    {
                        _canEnd = false;
                    }
                    else
                    {
                        StartChaseMode(_waitBeforeChase, null);
                    }
                }
                else
                {
                    StartChaseMode(_waitBeforeChase, null);
                }
                break;

            case ChasingType.AlertOthers:
                StartAlertMode();
                EndAction();
                return false;
            default:
                break;
        }

        return _canEnd;
    }

    /// <summary>
    /// Base mode hides the overhead feedback and shows sleeping FX for sleeping guards. Static and
    /// Rotate guards in Base mode hide the sight arrow and wait; other non-chasing cases show the
    /// arrow and walk.
    /// </summary>
    void SetIAMode(IAMode _mode)
    {
        mode = _mode;

        DebugLog("SetIAMode => " + _mode);

        if (_mode == IAMode.Base)
        {
            overheadFeedback.HideFeedback(enemyType);
        }

        if (mode == IAMode.Base && sleeping)
        {
            overheadFeedback.ShowFxSleeping();
        }
        else
        {
            overheadFeedback.HideFxSleeping();
        }

        if (_mode == IAMode.Chasing)
        {
            SetAnimState(EnemyAnimator.AnimStateMode.Chasing);
        }
        else
        {
            if (_mode == IAMode.Base && (moveType == MoveType.Static || moveType == MoveType.Rotate))
            {
                sight.ArrowActivated = false;
                SetAnimState(EnemyAnimator.AnimStateMode.Waiting);
            }
            else
            {
                sight.ArrowActivated = true;
                SetAnimState(EnemyAnimator.AnimStateMode.Walking);
            }
        }
    }

    /// <summary>
    /// Walks home first. At home, each turn increases the counter until it reaches
    /// rotationWaitingTurns, and the following turn rotates to the next entry, wrapping at the end.
    /// Example with 2 waiting turns: counter goes to 1, then 2 (turn feedback shown), then the
    /// third turn rotates. actionDone lets OnDirectionChange close that turn.
    /// </summary>
    void RotateAction()
    {
        if (mov.currentSquare != staticPosition)
        {
            MoveTo(staticPosition, 1);
        }
        else
        {
            isLookingFar = false;
            overheadFeedback.HideFeedback(enemyType);

            if (rotationTurnsCounter < rotationWaitingTurns)
            {
                rotationTurnsCounter++;
                CheckOverheadRotationFeedback();
                EndAction();
            }
            else
            {
                actionDone = true;
                rotationTurnsCounter = 0;
                rotationSequenceIndex++;
                if (rotationSequenceIndex >= rotationSequence.Length)
                {
                    rotationSequenceIndex = 0;
                }

                LookAtRotation(rotationSequence[rotationSequenceIndex]);
            }
        }
    }

    /// <summary>
    /// Peeks at the next facing in the sequence without advancing, wrapping to index 0 after the
    /// last entry.
    /// </summary>
    SightDetect.Rotation GetNextRotationSequenceRotation()
    {
        int index = rotationSequenceIndex + 1;
        if (index >= rotationSequence.Length)
        {
            index = 0;
        }

        return rotationSequence[index];
    }

    /// <summary>
    /// Only on the last waiting turn, this shows whether the next rotation goes right or left, and
    /// it enables far vision if farVisionOnlyBeforeTurning is set.
    /// </summary>
    void CheckOverheadRotationFeedback()
    {
        if (rotationTurnsCounter == rotationWaitingTurns)
        {
            if (farVisionOnlyBeforeTurning)
            {
                isLookingFar = true;
            }

            if (sight.IsGoingToTurnRight(GetNextRotationSequenceRotation()))
            {
                overheadFeedback.ShowTurnRightFeedback();
            }
            else
            {
                overheadFeedback.ShowTurnLeftFeedback();
            }
        }
    }

    /// <summary>
    /// Stops this enemy's sounds and clears sight; it takes no step and does not call EndAction.
    /// </summary>
    void MoveAction()
    {
        AudioManager.Instance.StopOwnedSounds(gameObject);

        ClearSight();
    }

    /// <summary>
    /// When the current patrol target is reached, this picks the next index and records the
    /// direction. Example: a three-square non-loop patrol at index 2 moving forward gets index 1,
    /// which is lower, so the direction becomes negative. A square with an enemy action is
    /// performed instead of moving, unless the player is seen.
    /// </summary>
    private void PatrolAction()
    {
        AudioManager.Instance.StopOwnedSounds(gameObject);

        DebugLog("PatrolAction");
        if (patrolSquares.Count == 0 || patrolSquares[patrolSquareIndex] == null)
        {
            Debug.LogError(name + " patrol squares are not set correctly.");
            return;
        }

        if (patrolSquareIndex < patrolSquares.Count && mov.currentSquare == patrolSquares[patrolSquareIndex])
        {
            int index = GetNextPatrolSquareIndex();

            if(index > patrolSquareIndex || patrolLoop)
            {
                patrolPositiveDirection = true;
            }
            else
            {
                patrolPositiveDirection = false;
            }

            patrolSquareIndex = index;
        }

        if (!seePlayer && mov.currentSquare.squareEnemiesAction != null)
        {
            mov.currentSquare.squareEnemiesAction.DoStartEnemyAction(this);
            EndAction();
        }
        else
        {
            MoveTo(patrolSquares[patrolSquareIndex], 1);
        }
    }

    /// <summary>
    /// True only for patrolling enemies standing on one of their patrol squares.
    /// </summary>
    bool IsPatrolSquare(Square _square)
    {
        if (moveType == MoveType.Patrol && patrolSquares.Contains(_square))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Computes the next index without changing state. With 4 squares and no loop: index 3 going
    /// forward gives 2, and index 0 going backward gives 1. With loop: 3 forward gives 0, and 0
    /// backward gives 3.
    /// </summary>
    public int GetNextPatrolSquareIndex()
    {
        int index = patrolSquareIndex;

        if (patrolPositiveDirection)
        {
            index++;
            if (index >= patrolSquares.Count)
            {
                if (patrolLoop)
                {
                    index = 0;
                }
                else
                {
                    index = patrolSquares.Count - 2;
                }
            }
        }
        else
        {
            index--;
            if (index < 0)
            {
                if (patrolLoop)
                {
                    index = patrolSquares.Count - 1;
                }
                else
                {
                    index = 1;
                }
            }
        }


        DebugLog("GetNextPatrolSquareIndex => " + index);
        return index;
    }

    /// <summary>
    /// After a step: reacts to sight and ends the turn, or else faces the next path square. With no
    /// path left, it faces the next patrol square, the home facing for static guards, or the
    /// current rotation entry.
    /// </summary>
    public void BaseReachDestination()
    {
        DebugLog("BaseReachDestination");
        if (UpdateSightAction(false))
        {
            EndAction();
        }
        else
        {
            if (LookAtNextSquare())
            {
                // The turn ends from OnDirectionChange once the enemy faces its next path square,
                // because actionDone is already set.
            }
            else
            {
                if (moveType == MoveType.Patrol)
                {
                    int nextSquareIndex = GetNextPatrolSquareIndex();
                    LookAtSquare(patrolSquares[nextSquareIndex]);
                }
                else if (moveType == MoveType.Static)
                {
                    // Maps the stored grid facing to a world direction for LookAtDirection.
                    Vector3 orientation = Vector3.forward;
                    switch (staticRotation)
                    {
                        case SightDetect.Rotation.Top:
                            orientation = Vector3.forward;
                            break;
                        case SightDetect.Rotation.Right:
                            orientation = Vector3.right;
                            break;
                        case SightDetect.Rotation.Bottom:
                            orientation = Vector3.back;
                            break;
                        case SightDetect.Rotation.Left:
                            orientation = Vector3.left;
                            break;
                        default:
                            break;
                    }
                    LookAtDirection(orientation);
                }
                else if (moveType == MoveType.Rotate)
                {
                    LookAtRotation(rotationSequence[rotationSequenceIndex]);
                    CheckOverheadRotationFeedback();
                }
            }
        }
    }

    #endregion

    #region Chasing

    /// <summary>
    /// Updates seePlayer from SightDetect and returns it. When the player has just left sight, the
    /// enemy either records the player's square as the direction to face on arrival or, under a
    /// chase exception, retargets the chase to it. AlertOthers enemies also cancel their alert.
    /// </summary>
    public bool CheckPlayerInSight()
    {
        bool lastResult = sight.IsPlayerInSight();

        if (lastResult)
        {
            ForcePlayerVision();
            return seePlayer;
        }
        else if (seePlayer)
        {
            if (!chasingException)
            {
                chaseLastDirectionSquare = Player.Instance.Mov.currentSquare;
            }
            else
            {
                SetChaseDestinationSquare(Player.Instance.Mov.currentSquare, true);
            }
            switch (chasingType)
            {
                case ChasingType.AlertOthers:
                    StopAlertMode();
                    break;
                default:
                    break;
            }
        }
        seePlayer = false;
        return seePlayer;
    }

    /// <summary>
    /// Marks the player as seen. justSeePlayer is raised only on a new sighting, and the player is
    /// told this enemy is watching.
    /// </summary>
    public void ForcePlayerVision()
    {
        if (!seePlayer)
        {
            justSeePlayer = true;
        }
        seePlayer = true;

        Player.Instance.EnemyWatchPlayer(this);
    }

    /// <summary>
    /// Enters or refreshes chase mode toward the player's square or a forced square, resetting the
    /// chase waiting time. If the enemy already stands on the target or the target is unreachable,
    /// it ends the turn and sets the no-react flag before turning toward the unreachable square. It
    /// faces the target unless _hiddenAction is set, and registers as a chasing enemy.
    /// </summary>
    public void StartChaseMode(bool _waitBeforeChase, Square _forceDestSquare = null, bool _hiddenAction = false)
    {
        DebugLog("StartChaseMode => " + _waitBeforeChase + " => " + mode);
        aggroByLure = false;

        if (mode == IAMode.Chasing)
        {
            waitBeforeChase = false;
        }
        else
        {
            SetIAMode(IAMode.Chasing);
            waitBeforeChase = _waitBeforeChase;
            if(noisiness == Noisiness.StartChasing)
            {
                Bark();
            }
        }

        // Unlike the StartChasing case, these settings bark on every call, including while already
        // chasing, limited to once per turn by Bark.
        if(noisiness == Noisiness.SeePlayer || noisiness == Noisiness.SeePlayerOrLure)
        {
            Bark();
        }


        seePlayer = true;
        currentChaseWaitingTime = 0;

        if (_forceDestSquare == null)
        {
            SetChaseDestinationSquare(Player.Instance.Mov.currentSquare);
        }
        else
        {
            SetChaseDestinationSquare(_forceDestSquare);
        }

        Square destSquare = chaseLastSeenPlayerPos;

        if (chaseLastSeenPlayerPos == mov.currentSquare || inaccessibleLastSeenPlayerPos != null)
        {
            DebugLog("No more path to dest");
            dontReactAfterRotation = true;
            destSquare = inaccessibleLastSeenPlayerPos;
            EndAction();
        }

        if (!mov.IsFacingSquare(destSquare) && !_hiddenAction)
        {
            LookAtSquare(destSquare);
        }

        if (!arrestPlayer)
        {
            overheadFeedback.ShowAlertFeedback(enemyType);
        }

        GameManager.Instance.ChasingEnemy(this);
    }


    /// <summary>
    /// At most one bark per turn; it plays the bark animation and reports a bark at the current
    /// square to LureManager.
    /// </summary>
    void Bark()
    {
        if (makeNoiseThisTurn)
        {
            return;
        }
        makeNoiseThisTurn = true;
        anim.Bark();
        LureManager.Instance.DogBark(mov.currentSquare);
    }

    /// <summary>
    /// Chase turn, in order: idle through any wait-before-chase turns. On the first lure turn with
    /// waitAfterLure, only turn toward the target, in a straight line if visible or toward the next
    /// step otherwise. If the player is in sight, retarget and step. Otherwise walk to the last
    /// seen square, and there wait chaseWaitingTime turns before going back.
    /// </summary>
    public void ChaseAction()
    {

        sight.ArrowActivated = true;

        DebugLog("ChaseAction. Wait : " + waitBeforeChase + " => " + currentWaitingTimeBeforeChase + " / " + waitingTimeBeforeChase);
        DebugLog("firstLureTurn => " + firstLureTurn);
        DebugLog("waitAfterLure => " + waitAfterLure);

        if (waitBeforeChase && currentWaitingTimeBeforeChase < waitingTimeBeforeChase)
        {
            currentWaitingTimeBeforeChase++;
            EndAction();
            return;
        }

        if (firstLureTurn && waitAfterLure)
        {
            DebugLog("First lure action");
            Square sq = null;
            if (inaccessibleLastSeenPlayerPos != null && mov.currentBoard.AreSquaresAlignedAndVisibles(mov.currentSquare, inaccessibleLastSeenPlayerPos))
            {
                sq = inaccessibleLastSeenPlayerPos;
            }
            else if (!inaccessibleLastSeenPlayerPos && mov.currentBoard.AreSquaresAlignedAndVisibles(mov.currentSquare, chaseLastSeenPlayerPos))
            {
                sq = chaseLastSeenPlayerPos;
            }
            else
            {
                sq = GetNextSquareToDestination(chaseLastSeenPlayerPos);
            }
            actionDone = true;
            if (!LookAtSquare(sq))
            {
                OnDirectionChanging();
            }

        }
        else
        {
            if (CheckPlayerInSight())
            {
                // The player is two squares away on one axis. If the first watched link is fenced
                // or passable only by the player, the enemy steps into the square it faces instead
                // of following the path to the player.
                if (Mathf.Abs(Player.Instance.Mov.currentSquare.X - mov.currentSquare.X) == 2 || Mathf.Abs(Player.Instance.Mov.currentSquare.Z - mov.currentSquare.Z) == 2)
                {
                    if(sight.VisualWatchedSquareLinksList[0].Traversability == SquareLink.TraversabilityOptions.Fenced ||
                        sight.VisualWatchedSquareLinksList[0].Traversability == SquareLink.TraversabilityOptions.Player)
                    {
                        DebugLog("Move to frontal square");
                        SetChaseDestinationSquare(Player.Instance.Mov.currentSquare);
                        MoveTo(GetFrontalSquare());
                    }
                    else
                    {
                        SetChaseDestinationSquare(Player.Instance.Mov.currentSquare);
                        MoveTo(chaseLastSeenPlayerPos);
                    }
                }
                else
                {
                    SetChaseDestinationSquare(Player.Instance.Mov.currentSquare);
                    MoveTo(chaseLastSeenPlayerPos);
                }
            }
            else if (mov.currentSquare != chaseLastSeenPlayerPos)       //We get to last seen position
            {
                // Si l'instru voit le joueur à travers un vitre et qu'un mec qui vient de se faire lurer du flaque avec son nez sur la vitre peut la défoncer. C'est cet hack bizarre qui évite ce genre de problème
                if (chaseLastSeenPlayerPos == Player.Instance.Mov.currentSquare && getLureThisTurn)
                {
                    // Applies only when the sight path is a single step and the player's square is
                    // at most 0.51 higher; for example, enemy at y 0 and player at y 0.5 gives an
                    // arrest, while player at y 1 does not.
                    List<Square> pathToPlayer = AStar.FindPath(mov.currentSquare, chaseLastSeenPlayerPos, AStar.PathUsed.Sight);
                    if (pathToPlayer.Count == 2)
                    {
                        if (mov.currentSquare.transform.position.y + 0.51f >= Player.Instance.Mov.currentSquare.transform.position.y)
                        {
                            LookAtSquare(chaseLastSeenPlayerPos);
                            ArrestPlayer();
                            return;
                        }
                    }
                }
                SetChaseDestinationSquare(chaseLastSeenPlayerPos);
                MoveTo(chaseLastSeenPlayerPos);
            }

            else              //We're where playeur should be
            {
                // Example with chaseWaitingTime 2: two idle turns on the target square, then on
                // the third the enemy switches to going back and immediately plays that mode's
                // turn.
                if (currentChaseWaitingTime < chaseWaitingTime)
                {
                    currentChaseWaitingTime++;
                    EndAction();
                }
                else
                {
                    StartGoingBackMode();
                    DoAction();

                }
            }
        }

    }


    /// <summary>
    /// Sets the chase target. _chaseDest must not be null, because its name is read for the debug
    /// string first. If no path exists, the enemy remembers the unreachable square, heads for the
    /// nearest reachable adjacent square (or stays put), faces the target on arrival and sets the
    /// chase exception. The new target is marked focused, and a previous target is unmarked if it
    /// changed.
    /// </summary>
    public void SetChaseDestinationSquare(Square _chaseDest, bool _chaseException = false, bool _vanish = false)
    {
        DebugLog("SetChaseDestinationSquare => " + _chaseDest.name + " / " + _chaseException + " / " + _vanish);

        List<Square> path = GetPathToDestinationUsingOrientation(_chaseDest);
        chasingException = _chaseException;

        Square previousChaseSquare = chaseLastSeenPlayerPos;

        if (_vanish)
        {
            seePlayer = false;
        }

        if (inaccessibleLastSeenPlayerPos != _chaseDest)
        {
            ResetInaccessibleLastSeenPosition();
        }

        chaseLastSeenPlayerPos = _chaseDest;

        if (path == null || path.Count == 0)                                      //Pas de path vers lui (ou pas trouvé mais il est là)
        {
            inaccessibleLastSeenPlayerPos = _chaseDest;
            chaseLastSeenPlayerPos = mov.GetNearestAdjacentSquareToDestination(_chaseDest, AStar.PathUsed.Enemies);
            if (chaseLastSeenPlayerPos == null)
            {
                chaseLastSeenPlayerPos = mov.currentSquare;
            }
            chaseLastDirectionSquare = _chaseDest;
            chasingException = true;
            inaccessibleLastSeenPlayerPos.FocusedByEnemy(this);
        }
        else
        {
            _chaseDest.FocusedByEnemy(this);

        }
        if (previousChaseSquare != null && previousChaseSquare != chaseLastSeenPlayerPos)
        {
            previousChaseSquare.NoMoreFocusedByEnemy(this);
        }
    }

    /// <summary>
    /// Clears the unreachable target and removes this enemy's focus mark from it.
    /// </summary>
    void ResetInaccessibleLastSeenPosition()
    {
        if (inaccessibleLastSeenPlayerPos != null)
        {
            inaccessibleLastSeenPlayerPos.NoMoreFocusedByEnemy(this);
            inaccessibleLastSeenPlayerPos = null;
        }
    }

    /// <summary>
    /// Arrival during a chase. A visible player ends the turn. On the target square, the enemy
    /// faces the remembered direction, otherwise runs the square's enemy action (not for dogs),
    /// otherwise ends the turn, going back first if backNormalOnReachTarget is set. Elsewhere it
    /// faces the next step, or ends the turn if there is none.
    /// </summary>
    public void ChaseReachDestination()
    {
        DebugLog("ChaseReachDestination");
        if (UpdateSightAction(false))
        {
            DebugLog("See player");
            EndAction();
        }
        else
        {
            if (mov.currentSquare == chaseLastSeenPlayerPos)
            {
                DebugLog("Destination");
                if (chaseLastDirectionSquare != null)
                {
                    DebugLog("Réorientation");
                    LookAtSquare(chaseLastDirectionSquare);
                }
                else if (mov.currentSquare.squareEnemiesAction != null && enemyType != EnemyType.Dog)
                {
                    DebugLog("Désamorçage");
                    mov.currentSquare.squareEnemiesAction.DoStartEnemyAction(this);
                }
                else
                {
                    DebugLog("Go back");

                    if(backNormalOnReachTarget)
                    {
                        StartGoingBackMode();
                    }

                    EndAction();
                }
            }
            else
            {
                DebugLog("Destination -> look at next square");
                
                if (!LookAtNextSquare())
                {
                    EndAction();
                }
            }
        }
    }

    #endregion

    #region Going back

    /// <summary>
    /// Home square by move type: the fixed square for Static and Rotate, the current patrol target
    /// for Patrol, and null for Move.
    /// </summary>
    public Square GetInitialSquare()
    {
        switch (moveType)
        {
            case MoveType.Static:
                return staticPosition;

            case MoveType.Move:

                break;
            case MoveType.Patrol:
                return patrolSquares[patrolSquareIndex];

            case MoveType.Rotate:
                return staticPosition;
            default:
                break;
        }

        return null;
    }

    /// <summary>
    /// Ends a chase: plays an abandon sound by type and visual, releases the player watch and
    /// chasing registration, and chooses the first step home. The direct orientation-aware path
    /// wins only if strictly shorter than the path forced through previousSquare. Example: counts 4
    /// and 5 give the direct path's second square; equal counts give the previous-square route.
    /// Requires non-null previousSquare and chaseLastSeenPlayerPos, which are dereferenced.
    /// </summary>
    public void StartGoingBackMode()
    {
        currentLureType = LureManager.LureType.None;

        if(enemyType == EnemyType.BaseGuard)
        {
            if (enemyVisual == EnemyVisual.Distracted || enemyVisual == EnemyVisual.SecurityGuard || enemyVisual == EnemyVisual.Static)
            {
                AudioManager.Instance.PlaySound3D("guard_male_abandon", transform.position);
            }
            else if (enemyVisual == EnemyVisual.Sentinel || enemyVisual == EnemyVisual.Patrol)
            {
                AudioManager.Instance.PlaySound3D("guard_female_abandon", transform.position);
            }
        }

        else if (enemyType == EnemyType.Dog)
        {
            AudioManager.Instance.PlaySound3D("dog_abandon", transform.position);
        }

        Player.Instance.EnemyStopWatchingPlayer(this);

        ResetInaccessibleLastSeenPosition();

        GameManager.Instance.NoMoreChasingEnemy(this);

        Square initialSquare = GetInitialSquare();

        DebugLog("StartGoingBackMode : \n aggroByLure : " + aggroByLure + "\n consecutiveLures : " + consecutiveLures);

        SetIAMode(IAMode.GoingBack);
        goingBackFirstTurn = true;

        DebugLog("Previous square : " + previousSquare.name);

        List<Square> pathWhenGoingToStartSquare = GetPathToDestinationGoingThroughAdjacentSquare(initialSquare, previousSquare);
        List<Square> normalPath = GetPathToDestinationUsingOrientation(initialSquare);

        goingBackInitialSquare = mov.currentSquare;
        if (normalPath != null && normalPath.Count > 1 && normalPath.Count < pathWhenGoingToStartSquare.Count)
        {
            goingBackInitialSquare = normalPath[1];
        }
        else if (pathWhenGoingToStartSquare.Count > 1)
        {
            goingBackInitialSquare = pathWhenGoingToStartSquare[1];
        }

        DebugLog("Going back initial square : " + goingBackInitialSquare.name);

        aggroByLure = false;
        consecutiveLures = false;

        currentWaitingTimeBeforeChase = 0;
        chaseLastSeenPlayerPos.NoMoreFocusedByEnemy(this);

        UpdateSightSquaresVisual();
        sight.ArrowActivated = false;
        overheadFeedback.ShowSearchFeedback(enemyType);
    }

    /// <summary>
    /// The first going-back turn only turns toward the first step, or finishes at once if already
    /// home or on a patrol square. Later turns resume Base mode on any patrol square (continuing
    /// from its index) or at home, then act in the same turn. Otherwise they step toward home, or
    /// wait if no path exists.
    /// </summary>
    public void GoingBackAction()
    {
        sight.ArrowActivated = true;

        if (goingBackFirstTurn)
        {
            DebugLog("First turn => " + goingBackInitialSquare.name);
            goingBackFirstTurn = false;

            actionDone = true;
            overheadFeedback.ShowGoBackFeedback();

            if (mov.currentSquare == GetInitialSquare() || IsPatrolSquare(mov.currentSquare))
            {
                GoingBackReachDestination();
            }
            else
            {
                LookAtSquare(goingBackInitialSquare);
            }
        }
        else if (IsPatrolSquare(mov.currentSquare))
        {
            DebugLog(mov.currentSquare.name + " is patrol square");
            patrolSquareIndex = patrolSquares.IndexOf(mov.currentSquare);
            SetIAMode(IAMode.Base);
            DoAction();
        }
        else if (mov.currentSquare == GetInitialSquare())
        {
            DebugLog(mov.currentSquare.name + " is origin square");
            SetIAMode(IAMode.Base);
            DoAction();
        }
        else
        {
            DebugLog("GoingBackAction move to " + GetInitialSquare().name);
            var path = GetPathToDestinationUsingOrientation(GetInitialSquare());
            if (path == null || path.Count <= 1)
            {
                SetAnimState(EnemyAnimator.AnimStateMode.Waiting);
                EndAction();
            }
            else
            {
                SetAnimState(EnemyAnimator.AnimStateMode.Walking);
                MoveTo(GetInitialSquare());
            }
        }
    }

    /// <summary>
    /// Arrival while going back: a visible player ends the turn. On a patrol square, patrol resumes
    /// facing the next patrol square. Away from home, the enemy faces the next step. At home, Base
    /// mode is restored and the enemy turns to its home facing.
    /// </summary>
    public void GoingBackReachDestination()
    {
        DebugLog("GoingBackReachDestination => " + mov.currentSquare.name);
        if (UpdateSightAction(false))
        {
            DebugLog("See player");
            EndAction();
        }
        else if (moveType == MoveType.Patrol && patrolSquares.Contains(mov.currentSquare))
        {
            DebugLog("Reach patrol square");

            patrolSquareIndex = patrolSquares.IndexOf(mov.currentSquare);
            int newIndex = GetNextPatrolSquareIndex();

            SetIAMode(IAMode.Base);
            LookAtSquare(patrolSquares[newIndex]);
        }
        else if (mov.currentSquare != GetInitialSquare())
        {
            DebugLog("Look at next square");
            LookAtNextSquare();
        }
        else
        {
            DebugLog("Final position");
            SetIAMode(IAMode.Base);

            switch (moveType)
            {
                case MoveType.Static:
                    LookAtRotation(staticRotation);
                    break;

                case MoveType.Patrol:

                    int newIndex = GetNextPatrolSquareIndex();
                    Square patrolDest = patrolSquares[patrolSquareIndex];
                    LookAtSquare(patrolDest);
                    break;

                case MoveType.Rotate:
                    LookAtRotation(rotationSequence[rotationSequenceIndex]);
                    CheckOverheadRotationFeedback();
                    break;
            }
        }
    }

    #endregion

    #region Impacts

    /// <summary>
    /// Camera alert: the player counts as seen and the chase target becomes the player's square.
    /// waitBeforeChase is set only when the enemy was not already chasing, and it is decided before
    /// SetIAMode changes the mode.
    /// </summary>
    public void CameraSeeTarget(Square _origin)
    {
        DebugLog("CameraSeeTarget : " + _origin);
        ForcePlayerVision();
        SetChaseDestinationSquare(Player.Instance.Mov.currentSquare);
        waitBeforeChase = true;
        if (mode == IAMode.Chasing)
        {
            waitBeforeChase = false;
        }
        SetIAMode(IAMode.Chasing);
        GameManager.Instance.ChasingEnemy(this);
    }

    /// <summary>
    /// Losing the target is handled as an alarm lure coming from the camera's square.
    /// </summary>
    public void CameraOffTarget(Square _origin)
    {
        DebugLog("CameraOffTarget : " + _origin);
        ImpactedByLure(_origin, LureManager.LureType.Alarm);
    }

    /// <summary>
    /// Only updates the direction to face once the chase target is reached.
    /// </summary>
    public void CameraEscapeTarget(Square _origin)
    {
        chaseLastDirectionSquare = Player.Instance.Mov.currentSquare;
    }

    /// <summary>
    /// Lure reaction. It is ignored while the player is seen, during a non-lure chase, or when the
    /// lure is on the enemy's own square, and alarms are ignored while chasing. Operator precedence
    /// makes firstLureTurn false when an alarm or dog lure follows an alarm, or when a non-alarm,
    /// non-dog lure repeats on the current target during a lure chase. If the enemy was not chasing
    /// and now sees the player, the player's square becomes the target.
    /// </summary>
    public void ImpactedByLure(Square _origin, LureManager.LureType _lureType)
    {
        // Registered as chasing before the cancel checks, so an ignored lure still calls this.
        GameManager.Instance.ChasingEnemy(this);
        DebugLog("ImpactedByLure => " + _origin.name);


        if (seePlayer || (mode == IAMode.Chasing && !aggroByLure) || _origin == mov.currentSquare)
        {
            DebugLog("Lure impact cancelled");
            return;
        }

        if (mode == IAMode.Chasing && _lureType == LureManager.LureType.Alarm)
        {
            DebugLog("Alarm impact cancelled => already chasing");
            return;
        }

        chaseLastDirectionSquare = null;

        List<Square> path = GetPathToDestinationUsingOrientation(_origin);
        if (anim != null)
        {
            if(noisiness == Noisiness.SeePlayerOrLure)
            {
                Bark();
            }
            else
            {
                anim.Surprised();
            }
            
        }

        AudioManager.Instance.StopOwnedSounds(gameObject);

        if (aggroByLure || mode == IAMode.GoingBack)
        {
            consecutiveLures = true;
            DebugLog("Consecutive lure");
        }

        if (path != null)
        {
            Square destSquare = _origin;

            IAMode previousMode = mode;

            getLureThisTurn = true;

            if ((currentLureType == LureManager.LureType.Alarm && (_lureType == LureManager.LureType.Alarm || _lureType == LureManager.LureType.Dog)) ||
                   (_lureType != LureManager.LureType.Alarm && _lureType != LureManager.LureType.Dog && aggroByLure) && _origin == chaseLastSeenPlayerPos)
            {
                firstLureTurn = false;
            }
            else
            {
                firstLureTurn = true;
            }

            aggroByLure = true;

            DebugLog("ImpactedByLure => " + firstLureTurn);
            SetIAMode(IAMode.Chasing);
            currentChaseWaitingTime = 0;

            waitBeforeChase = false;

            if (previousMode != IAMode.Chasing)
            {
                if (UpdateSightAction(true))
                {
                    aggroByLure = false;
                    destSquare = Player.Instance.Mov.currentSquare;
                }
            }

            currentLureType = _lureType;

            ObjectivesManager.GetInstance().IncrementObjective(ObjectivesManager.Objective.ObjectiveType.LuredEnemies);

            overheadFeedback.ShowAlertFeedback(enemyType);

            SetChaseDestinationSquare(destSquare);
        }
    }

    /// <summary>
    /// No-op without an animator; sleeping guards that enter Waiting also play the sleep animation.
    /// </summary>
    void SetAnimState(EnemyAnimator.AnimStateMode _state)
    {
        if (anim != null)
        {
            anim.SetStateMode(_state);
            if (_state == EnemyAnimator.AnimStateMode.Waiting && sleeping)
            {
                anim.Sleep();
            }
        }
    }

    /// <summary>
    /// Refuses while on the first lure turn. It also refuses when the player is on a hiding square
    /// or contact is required and the player is more than one square away on X or Z, or when
    /// heights differ by more than 0.6. Diagonal neighbours count as contact: enemy at (2,2) with a
    /// hidden player at (3,3) arrests, while a player at (4,2) does not.
    /// </summary>
    public bool ArrestPlayer()
    {
        DebugLog("ArrestPlayer");
        if (firstLureTurn || ((Player.Instance.IsOnHiddingSquare || arrestOnlyOnContact) && (Mathf.Abs(Player.Instance.Mov.currentSquare.X - mov.currentSquare.X) > 1 || Mathf.Abs(Player.Instance.Mov.currentSquare.Z - mov.currentSquare.Z) > 1)) || Mathf.Abs(Player.Instance.transform.position.y - transform.position.y) > 0.6f)
        {
            return false;
        }
        else
        {

            ForceArrestPlayer();
            return true;
        }
    }

    /// <summary>
    /// Unconditional arrest: releases the chase target mark, shows arrest feedback, turns to face
    /// the player if needed, and tells GameManager the player is caught.
    /// </summary>
    public void ForceArrestPlayer()
    {
        DebugLog("ForceArrestPlayer");

        if (chaseLastSeenPlayerPos != null)
        {
            chaseLastSeenPlayerPos.NoMoreFocusedByEnemy(this);
        }

        arrestPlayer = true;
        Player.Instance.ShowAlertCircle();
        overheadFeedback.ShowArrestFeedback(enemyType);
        if (!mov.IsFacingSquare(Player.Instance.Mov.currentSquare))
        {
            LookAtSquare(Player.Instance.Mov.currentSquare);
        }
        GameManager.Instance.PlayerGetCaught();
        if (anim != null)
        {
            anim.Arrest();
        }
    }

    #endregion

    #region SquareEnemiesAction

    /// <summary>
    /// Thin wrappers that start and stop the animator's speed-up animation when an animator exists.
    /// </summary>
    public void StartSpeedUpAction()
    {
        if (anim != null)
        {
            anim.StartSpeedUpAnim();
        }
    }

    public void StopSpeedUpAction()
    {
        if (anim != null)
        {
            anim.StopSpeedAnim();
        }
    }

    //LASER ALRAM SWITCH

    public void StartTurningLaserAlarmOff(LaserSquare _laserSquare)
    {
        // Faces the adjacent square nearest the laser switch, falling back to the current square.
        // After the rotation the switch animation plays, and its anim events finish the action.
        Square selectedSquare = mov.currentSquare.GetNearestAdjacentSquare(_laserSquare.alarmSwitchTrans.position);
        if (selectedSquare != null)
        {
            Debug.Log(selectedSquare.name);
        }

        if (selectedSquare == null)
        {
            Debug.LogError("StartTurningLaserAlarmOff : No selected square ! ");

            selectedSquare = mov.currentSquare;
        }

        currentSquareElement = _laserSquare;
        LookAtSquareAndDoSpeciaAction(selectedSquare, EndRotateForwardLaserAlarmSwitch);
    }

    /// <summary>
    /// Runs as the one-shot action after the rotation toward the switch.
    /// </summary>
    void EndRotateForwardLaserAlarmSwitch()
    {
        anim.UseTurnOffLaserAlarm();
    }

    //animEvent
    public void UseTurnOffLaserAlarmAnimEvent()
    {
        // Anim event at the moment of use; it applies the switch element's effect for this enemy.
        currentSquareElement.DoFinalEnemyAction(this);
    }

    //animEvent
    public void UseTurnOffLaserAlarmEndAnimEvent()
    {
        // Anim event at the end of the use animation: optionally starts going back, then closes
        // the turn.
        DebugLog("UseTurnOffLaserAlarmEndAnimEvent");
        if (backNormalOnReachTarget)
        {
            StartGoingBackMode();
        }
        

        EndAction();
    }

    //CAMERA DISTRUPTIONS

    public void StartUsingCameraDisruptor(CameraSwitchSquare _cameraDisruptor)
    {
        // Same flow as the laser switch: face the adjacent square nearest the disruptor switch,
        // then animate, then apply the switch through anim events.
        Square selectedSquare = mov.currentSquare.GetNearestAdjacentSquare(_cameraDisruptor.switchTransform.position);
        if (selectedSquare != null)
        {
            Debug.Log(selectedSquare.name);
        }

        if (selectedSquare == null)
        {
            Debug.LogError("TurnOnCameras : No selected square ! ");

            selectedSquare = mov.currentSquare;
        }

        currentSquareElement = _cameraDisruptor;
        LookAtSquareAndDoSpeciaAction(selectedSquare, EndRotateForwardCameraDisruptorSwitch);
    }

    void EndRotateForwardCameraDisruptorSwitch()
    {
        // Starts the enemy's switch animation together with the switch object's own animation.
        anim.UseCameraDisruptorSwitch();
        ((CameraSwitchSquare)currentSquareElement).PlayIASwitchAnim();
    }

    //animEvent
    public void UseCameraSwitchAnimEvent()
    {
        // Anim event that applies the disruptor's effect for this enemy.
        currentSquareElement.DoFinalEnemyAction(this);
    }

    //animEvent
    public void UseCameraSwitchEndAnimEvent()
    {
        // Anim event at the end of the switch animation: optionally starts going back, then closes
        // the turn.
        DebugLog("UseCameraSwitchEndAnimEvent");
        if (backNormalOnReachTarget)
        {
            StartGoingBackMode();
        }

        EndAction();
    }



    //ALERT OTHERS
    public void StartAlertMode()
    {
        // Raises the shared camera flag and has the board broadcast an alert at the player's
        // square.
        DebugLog("StartAlertMode");
        overheadFeedback.ShowAlertFeedback(enemyType);
        cameraSawPlayer = true;
        mov.currentBoard.ThrowCameraSeePlayerAlert(Player.Instance.Mov.currentSquare);
    }

    public void StopAlertMode()
    {
        // Clears the overhead feedback and has the board broadcast that the player escaped, from
        // the player's square.
        Debug.Log("StopAlertMode");
        overheadFeedback.HideFeedback(enemyType);
        mov.currentBoard.ThrowCameraEscapeAlert(Player.Instance.Mov.currentSquare);
    }


    /// <summary>
    /// Camera-only. It colours the head black when disrupted and red otherwise, recomputes logical
    /// then drawn sight with the new flag, and stores the switch responsible.
    /// </summary>
    public void Disrupt(CameraSwitchSquare _origin, bool _disrupt = true)
    {
        if (enemyType != EnemyType.Camera)
        {
            Debug.LogError("[Ennemy] You can't disrupt an organical foe!");
            return;
        }

        isDisrupted = _disrupt;

        cameraTete.materials[0].SetColor("_Color", _disrupt ? Color.black : Color.red); // si le matériel a plusieurs Shaders, il va falloir redifinir le numéro !
        UpdateSightSquares();
        UpdateSightSquaresVisual();
        disruptionOrigin = _origin;

    }


    #endregion

    #region Debug

    /// <summary>
    /// Editor gizmos for a selected patrolling enemy with two or more patrol squares: lines between
    /// consecutive squares plus a closing line from last to first, with null entries skipped.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (moveType != MoveType.Patrol || patrolSquares.Count < 2)
        {
            return;
        }

        Gizmos.color = Color.red;

        Vector3 heightModif = new Vector3(0, 0.4f, 0);
        for (int i = 0; i < patrolSquares.Count - 1; i++)
        {
            if (patrolSquares[i] != null)
            {
                if (patrolSquares[i + 1] != null)
                {
                    Gizmos.DrawLine(patrolSquares[i].transform.position + heightModif, patrolSquares[i + 1].transform.position + heightModif);
                }
                Gizmos.DrawSphere(patrolSquares[i].transform.position + heightModif, 0.05f);
            }
        }

        // The closing segment is drawn whether or not patrolLoop is set.
        if (patrolSquares[patrolSquares.Count - 1] != null)
        {
            if (patrolSquares[0] != null)
            {
                Gizmos.DrawLine(patrolSquares[patrolSquares.Count - 1].transform.position + heightModif, patrolSquares[0].transform.position + heightModif);
            }
            Gizmos.DrawSphere(patrolSquares[patrolSquares.Count - 1].transform.position + heightModif, 0.05f);
        }
    }

    #endregion

    /// <summary>
    /// Clears the per-turn flag set by DoAction.
    /// </summary>
    public void ResetTurn()
    {
        playThisTurn = false;
    }

    /// <summary>
    /// Logs only when debugActivated is set on this enemy.
    /// </summary>
    public void DebugLog(string _bug)
    {
        if (debugActivated)
        {
            Debug.Log(_bug);
        }
    }
}
