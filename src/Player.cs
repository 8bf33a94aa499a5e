/*
 * Drives the player character through a turn-based action cycle on a square board. DoAction clears
 * watcher and highlight state, stores the action, then either ends at once (wait, alarm) or starts
 * a turn, walk or animation. Control comes back through callbacks from MoveOnBoard
 * (OnDirectionChange, OnReachDestination), PlayerAnimator (OnPassiveAnimReach, ReachManholeDeep),
 * LureVisual and the animation-event methods, which apply the effect and end the action. EndAction
 * clears isInAction, re-highlights reachable neighbours and reports to GameManager, while
 * NotifyEndAction separately raises OnEndAction with the action type. The class also tracks
 * watching enemies, hiding and chase state, and shows them through the glow and animator layers.
 */
using AStarPathfinding;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Manage player display & actions
/// </summary>
public class Player : MonoBehaviour {
    /// <summary>
    /// Signature of OnEndAction listeners, which receive the type of the action whose effect has
    /// just been applied.
    /// </summary>
    public delegate void ActionDelegate(ActionsPool.Action.ActionType _action);

    /// <summary>
    /// Set by every Awake, so the most recently woken Player is the one returned by Instance.
    /// </summary>
    private static Player instance;

    private MoveOnBoard mov;
    private PlayerAnimator playerAnim;
    private LureVisual lureVisual;
    /// <summary>
    /// True from DoAction until EndAction runs, and also writable from outside through IsInAction.
    /// </summary>
    private bool isInAction = false;
    private bool isHidden = false;

    private bool isOnHiddingSquare = false;
    /// <summary>
    /// Set in DoAction when the player moves off a hiding square that enemies are watching. While
    /// it is true, Hide refuses to hide the player, and the next DoAction clears it.
    /// </summary>
    private bool leaveUnsafeHiddingSquare = false;

    /// <summary>
    /// Only ever increases, by one per EnemyWatchPlayer call, and is never reset in this class.
    /// </summary>
    private int detectionCount = 0;
    private bool isChased = false;

    [Header("Circles")]
    public GameObject alertCircle;

    private ActionsPool.Action currentAction;

    public Transform sprayFxParent;

    public PlayerGlow glow;

    /// <summary>
    /// Counts consecutive Wait actions. DoAction resets it for any other action type, and
    /// DoWaitTurn reads it for the achievement check.
    /// </summary>
    private int waitCount = 0;

    /// <summary>
    /// Holds each watching enemy at most once. It is cleared at the start of every DoAction, and
    /// whether it is empty decides the glow mode.
    /// </summary>
    private List<Enemy> enemiesWatchingPlayer = new List<Enemy>();
    public bool playerHasBeenSeen = false;

    /// <summary>
    /// Logs an error when no Player has woken yet, but still returns the null reference.
    /// </summary>
    public static Player Instance {
        get {
            if (instance == null) {
                Debug.LogError("Pas de player présent dans cette scene");
            }
            return instance;
        }
    }

    public MoveOnBoard Mov {
        get {
            return mov;
        }
    }

    /// <summary>
    /// Raised through NotifyEndAction when an action's effect is applied. This is separate from
    /// GameManager.PlayerActionEnd, which only EndAction(true) triggers.
    /// </summary>
    public ActionDelegate OnEndAction;

    /// <summary>
    /// Requires PlayerAnimator and MoveOnBoard on the same GameObject and a LureVisual in its
    /// children. If one is missing, GetComponent returns null and the event subscription throws.
    /// </summary>
    private void Awake() {
        instance = this;
        playerAnim = GetComponent<PlayerAnimator>();
        playerAnim.OnPassiveAnimReach += OnPassiveAnimReach;
        playerAnim.OnReachManholeDeep += ReachManholeDeep;

        mov = GetComponent<MoveOnBoard>();
        mov.OnReachDestination += OnReachDestination;
        mov.OnDirectionChange += OnDirectionChange;

        lureVisual = GetComponentInChildren<LureVisual>();
        lureVisual.OnHitGround += LureHitGround;
    }

    public bool IsInAction {
        get {
            return isInAction;
        }
        set {
            isInAction = value;
        }
    }

    public bool IsHidden {
        get {
            return isHidden;
        }
    }

    public bool IsOnHiddingSquare
    {
        get
        {
            return isOnHiddingSquare;
        }
    }

    public int DetectionCount {
        get {
            return detectionCount;
        }
    }

    public bool IsChased {
        get {
            return isChased;
        }
        set {
            // Only transitions have an effect: false to true switches to the spotted layer and
            // sets the HUD alert to CHASED, and true to false returns to the safe layer. Assigning
            // the current value again just stores it.
            if (!isChased && value) {
                playerAnim.UseSpottedLayer();
                HUDInGameManager.Instance.AlertHUD.ChangeAlertState(HUDAlertManager.AlertState.CHASED);
            }
            else if (isChased && !value) {
                playerAnim.UseSafeLayer();
            }
            isChased = value;
        }
    }

    /// <summary>
    /// Must run after Awake. Each call adds another set of movement-to-animation handlers, so a
    /// second call would make every movement event play its animation twice.
    /// </summary>
    public void Initialize(Board _currentBoard, Square _currentSquare) {
        HideAlertCircle();
        isInAction = false;
        mov.Init(_currentBoard, _currentSquare);
        mov.OnClimbUp += playerAnim.ClimbUp;
        mov.OnClimbDown += playerAnim.JumpDown;
        mov.OnStartWalking += playerAnim.StartWalking;
        mov.OnClimbStairs += playerAnim.ClimbStairs;
        mov.OnDownStairs += playerAnim.DownStairs;
        mov.OnCrossFence += playerAnim.CrossFence;
        mov.OnHide += playerAnim.Hide;
        mov.OnUnhide += playerAnim.UnHide;

        _currentSquare.PlayerComeIn(true);
        ShowMoveAccessibleSquares();
    }

    /// <summary>
    /// Returns false only when a move or a whistle is refused, after playing the impossible-action
    /// feedback; every other path returns true. Watchers and square highlights are cleared first so
    /// they are rebuilt during this action.
    /// </summary>
    public bool DoAction(ActionsPool.Action _action) {
        leaveUnsafeHiddingSquare = false;
        ResetWatchers();
        mov.currentBoard.ResetSquareAccessibilityVisual();

        isInAction = true;
        currentAction = _action;
        // Wait leaves the counter untouched so that consecutive waits accumulate.
        if (_action.action != ActionsPool.Action.ActionType.Wait) {
            waitCount = 0;
        }

        switch (_action.action) {
            case ActionsPool.Action.ActionType.MoveTop:
            case ActionsPool.Action.ActionType.MoveBottom:
            case ActionsPool.Action.ActionType.MoveRight:
            case ActionsPool.Action.ActionType.MoveLeft:
                // The action is passed by ref, so the validity check can update it before
                // destinationSquare is read below.
                if (!Instance.Mov.CheckMovementValidity(ref _action)) {
                    // A refused move still turns the player to face the attempted direction before
                    // the feedback plays.
                    mov.LookAtRotation(ActionsPool.Action.ActionToDirection(_action.action), true);
                    PlayImpossibleFeedback();
                    return false;
                }
                if (_action.destinationSquare.IsEnemyOn) {
                    mov.LookAtPosition(_action.destinationSquare.transform.position, true);
                    PlayImpossibleFeedback();
                    return false;
                }

                // When leaving a hiding square, a watched current square marks the leave as
                // unsafe. If the player was hidden, ForcePlayerLocalization sends the watching
                // non-camera enemies chasing toward the destination. The player is then unhidden
                // in every case.
                if (isOnHiddingSquare) {
                    leaveUnsafeHiddingSquare = !CheckIfPlayerIsSafe();

                    if (isHidden && leaveUnsafeHiddingSquare && !ForcePlayerLocalization(_action.destinationSquare)) {
                        isInAction = true;
                    }

                    Unhide();
                }

                MoveTo(_action.destinationSquare);

                return true;
            case ActionsPool.Action.ActionType.Whistle:
                if (CanWhistle()) {
                    StartWhistleAnimation();

                    return true;
                }
                else {
                    PlayImpossibleFeedback();
                    return false;
                }
            // The NoLure objective is counted as soon as the throw starts. The action ends later,
            // after LureVisual reports that the lure hit the ground.
            case ActionsPool.Action.ActionType.ThrowLure:
                ObjectivesManager.GetInstance().IncrementObjective(ObjectivesManager.Objective.ObjectiveType.NoLure);
                LookAtThrowLure();
                return true;
            // Wait completes synchronously: DoWaitTurn raises OnEndAction, then EndAction reports
            // the turn to GameManager.
            case ActionsPool.Action.ActionType.Wait:
                DoWaitTurn();
                EndAction();
                return true;
            // This and the following interactive actions only turn the player here.
            // OnDirectionChange starts the matching animation once the turn is reported, and an
            // animation event then applies the effect.
            case ActionsPool.Action.ActionType.Paint:
                LookAtPaintedWall();
                return true;
            case ActionsPool.Action.ActionType.CutGrilling:
                LookAtCutGrilling();
                return true;
            case ActionsPool.Action.ActionType.ActivateAlarm:
                ActivateAlarm();
                EndAction();
                
                return true;
            case ActionsPool.Action.ActionType.UseManhole:
                UseManhole();
                return true;
            case ActionsPool.Action.ActionType.DisruptCameras:
                LookAtCameraDisruptor();
                return true;
            case ActionsPool.Action.ActionType.UseDoorSwitch:
                LookAtDoorSwitch();
                return true;
        }

        // Action types that no case handles end immediately without notifying GameManager.
        EndAction(false);
        return true;
    }

    /// <summary>
    /// An active exit on the target square turns this into an Exit action in which the player only
    /// turns. OnDirectionChange then tells GameManager and ends the action one second later, and
    /// the squares' occupancy is not changed on this path.
    /// </summary>
    public bool MoveTo(Square _dest) {
        Square previousSquare = mov.currentSquare;
        if (_dest.ContainsActiveExit()) {
            FxsManager.instance.PlayFx("Move", _dest.transform.position, true);
            currentAction.action = ActionsPool.Action.ActionType.Exit;
            mov.LookAtSquare(_dest, false);
            return true;
        }

        // The move effect is placed on the square returned by MoveOnBoard, while the square
        // element actions and the occupancy update use _dest.
        Square destSquare = mov.MoveTo(_dest, AStar.PathUsed.Player);
        
        FxsManager.instance.PlayFx("Move", destSquare.transform.position, true);

        //Play action list of this square
        _dest.DoActions(Square.SquareElementAction.MOVETO);

        //Place player on dest square
        previousSquare.PlayerComeOut();
        _dest.PlayerComeIn(false);

        return true;
    }

    /// <summary>
    /// Before leaving, the previous square is forced as the chase target of enemies already
    /// chasing. Example of the height kept: player at y = 1.5 over a square at y = 0.5 gives
    /// yOffset 1.0, which is added above the destination square when _keepYOffset is true.
    /// </summary>
    public void TeleportTo(Square _dest, bool _keepYOffset) {
        Square previousSquare = mov.currentSquare;
        mov.currentBoard.ForceChaseSquareToChasingEnnemies(previousSquare, true);

        mov.currentSquare.PlayerComeOut();
        float yOffset = transform.position.y - previousSquare.transform.position.y;
        transform.position = _dest.transform.position;
        if (_keepYOffset) {
            transform.position += Vector3.up * yOffset;
        }
        CameraManager.Instance.CheckCameraState();

        Mov.currentSquare = _dest;
        // After teleporting, the player faces the destination's first accessible neighbour.
        Mov.LookAtSquare(_dest.GetFirstAccessibleNeightbourgSquare(), false);
        mov.currentSquare.PlayerComeIn(true);
    }

    /// <summary>
    /// The second step of the turn-then-act actions, run when MoveOnBoard raises OnDirectionChange.
    /// Move actions match no case, so for them it does nothing.
    /// </summary>
    public void OnDirectionChange() {
        switch (currentAction.action) {
            case ActionsPool.Action.ActionType.Paint:
                ShowGrafUI();
                break;
            case ActionsPool.Action.ActionType.CutGrilling:
                playerAnim.CutGriling();
                break;
            case ActionsPool.Action.ActionType.ThrowLure:
                playerAnim.ThrowLure();
                break;
            case ActionsPool.Action.ActionType.DisruptCameras:
                playerAnim.DisruptCamera();
                CameraSwitchSquare.currentCameraDisruptorSquare.PlayPlayerSwitchAnim();
                break;
            case ActionsPool.Action.ActionType.UseDoorSwitch:
                playerAnim.UseSecurityDoorSwitch();
                SecurityDoorSwitchSquare.currentSecurityDoorSwitchSquare.PlayPlayerSwitchAnim();
                break;
            case ActionsPool.Action.ActionType.Exit:
                GameManager.Instance.PlayerMoveToExit();
                EndActionDelayed(1f);
                break;
        }
    }

    /// <summary>
    /// Arrival after a walk. If the square prevents the turn from ending, the action stays open and
    /// something else has to end it.
    /// </summary>
    public void OnReachDestination() {
        mov.currentSquare.PlayerComeIn(true);
        if (!mov.currentSquare.PreventEndTurn()) {
            EndAction();
        }
    }

    public void EndActionDelayed(float _duration) {
        // Invoke looks the method up by name, so it reaches the parameterless EndAction overload,
        // which reports the action as done.
        Invoke("EndAction", _duration);
    }

    public void EndAction() {
        EndAction(true);
    }

    /// <summary>
    /// With _actionDone false, the player becomes free again but GameManager is not told that a
    /// turn was spent. Highlights are reset before the reachable squares are shown again, so stale
    /// highlights do not remain.
    /// </summary>
    public void EndAction(bool _actionDone) {
        isInAction = false;
        mov.currentBoard.ResetSquareAccessibilityVisual();
        ShowMoveAccessibleSquares();

        //Play action list of this square for update elements effect
        mov.currentSquare.DoActions(Square.SquareElementAction.UPDATE);
        if (_actionDone) {
            GameManager.Instance.PlayerActionEnd();
        }
    }

    public bool CanWhistle() {
        // Whistling is also refused while the player is hidden, whatever LureManager decides.
        return LureManager.Instance.CanWhistle(mov.currentBoard, mov.currentSquare) && !isHidden;
    }

    public void UpdateWhistleButtonState() {
        if (CanWhistle()) {
            HUDInGameManager.Instance.ActionButtonsHUD.ActivateWhistleButton();
        }
        else {
            HUDInGameManager.Instance.ActionButtonsHUD.DeactivateWhistleButton();
        }
    }

    /// <summary>
    /// Highlights only neighbours whose link is open to Everyone or Player and whose square is
    /// traversable and free of enemies. It never clears earlier highlights, so callers reset them
    /// first, and it does nothing without a current square.
    /// </summary>
    public void ShowMoveAccessibleSquares() {
        if (mov.currentSquare != null) {
            foreach (SquareLink _link in mov.currentSquare.neighbours) {
                Square dest = _link.GetDestinationSquare(mov.currentSquare);
                if (dest != null) {
                    if(_link.Traversability == SquareLink.TraversabilityOptions.Everyone || _link.Traversability == SquareLink.TraversabilityOptions.Player) {
                        if (dest.isTraversable && !dest.IsEnemyOn) {
                           dest.SetInteractive(true);
                        }
                    }
                }
            }
        }
    }
    //Gestion player repéré

    public void EnemyWatchPlayer(Enemy _enemy) {
        // Every sighting increments detectionCount and, for non-dog enemies, the Invisible
        // objective, even when the same enemy is already watching. The list itself stays free of
        // duplicates.
        playerHasBeenSeen = true;
        detectionCount++;
        if(_enemy.enemyType != Enemy.EnemyType.Dog)
            ObjectivesManager.GetInstance().IncrementObjective(ObjectivesManager.Objective.ObjectiveType.Invisible);

        if (!enemiesWatchingPlayer.Contains(_enemy))
            enemiesWatchingPlayer.Add(_enemy);

        UpdateGlow();
    }

    public void EnemyStopWatchingPlayer(Enemy _enemy) {
        if (enemiesWatchingPlayer.Contains(_enemy))
            enemiesWatchingPlayer.Remove(_enemy);

        UpdateGlow();
    }

    public bool IsPlayerWatchedByEnemies() {
        if (enemiesWatchingPlayer.Count > 0)
            return true;

        return false;
    }
    /// <summary>
    /// Clears the list without calling UpdateGlow, so the glow keeps its mode until the next watch
    /// change.
    /// </summary>
    public void ResetWatchers() {
        enemiesWatchingPlayer.Clear();
    }

    /// <summary>
    /// If the IA have seen the player, display alert circle
    /// </summary>
    public void ShowAlertCircle() {
        alertCircle.SetActive(true);
        // Besides showing the circle, this marks the current square as the target for enemies
        // looking for a hidden player.
        mov.currentSquare.ForceHiddingIATarget();
    }

    public void HideAlertCircle() {
        alertCircle.SetActive(false);
    }

    public void UpdateGlow() {
        // The glow shows Spotted while at least one enemy is watching and Normal otherwise.
        if(enemiesWatchingPlayer.Count > 0) {
            glow.SetMode(PlayerGlow.GlowMode.Spotted);
        }
        else {
            glow.SetMode(PlayerGlow.GlowMode.Normal);

        }
    }

    public void SetGlowState(bool _state) {
        // Switches the glow object on or off; the mode chosen by UpdateGlow is set separately.
        glow.gameObject.SetActive(_state);
    }

    public void ActivateAlarm() {
        // Depends on the static alarm square selected elsewhere. If none is set, nothing happens,
        // but DoAction still ends the action.
        AlarmSquare squareAlarm = AlarmSquare.CurrentAlarmSquare;
        if (squareAlarm == null) {
            Debug.LogError("[Player action] Error : No alarmsquare action linked");
            return;
        }
        squareAlarm.StartAlarm();
    }

    public void StartSpeedUpAction() {
        playerAnim.StartSpeedUpAnim();
    }

    public void StopSpeedUpAction() {
        playerAnim.StopSpeedUpAnim();
    }

    public void PlayEndLevelAnim() {
        playerAnim.EndLevel();
    }

    private void StartWhistleAnimation() {
        playerAnim.Whistle();
    }

    public void DoWhistle() {
        // Applied from the whistle animation event, after StartWhistleAnimation has started the
        // animation.
        LureManager.Instance.Whistle(mov.currentSquare);

        // It only raises OnEndAction and does not end the turn.
        NotifyEndAction(ActionsPool.Action.ActionType.Whistle);
    }

    private void LookAtPaintedWall() {
        PaintSquare squarePaint = PaintSquare.CurrentPaintedSquare;
        if (squarePaint == null) {
            Debug.LogError("[Player action] Error : No paintsquare action linked");
            return;
        }
        // Only turns toward the graffiti spot; OnDirectionChange then opens the graffiti UI.
        mov.LookAtPosition(squarePaint.grafPosition.position, false);
    }

    /// <summary>
    /// Step 1 : Show graf UI, let player decide finaly writing
    /// </summary>
    public void ShowGrafUI() {
        StartGrafAnimation();
        GrafVisualManager.Instance.ActivateGrafMode(PaintSquare.CurrentPaintedSquare);
    }

    /// <summary>
    /// Step 2 : Start graf animation
    /// </summary>
    public void StartGrafAnimation() {
        playerAnim.StartGraf();
    }

    /// <summary>
    /// Step 3 : Called by animation when player has finish spray
    /// </summary>
    public void EndPaintAction() {
        // Reports the graffiti to LureManager at the player's square before listeners learn that
        // Paint is done.
        LureManager.Instance.Graf(mov.currentSquare);

        NotifyEndAction(ActionsPool.Action.ActionType.Paint);
    }

    /// <summary>
    /// Called by animation at the end of paint action
    /// </summary>
    public void EndGrafAnimation() {
        playerAnim.EndGraf();
    }

    public void CancelGrafAnimation() {
        playerAnim.CancelGraf();
    }

    private void LookAtCameraDisruptor() {
        CameraSwitchSquare squareCamera = CameraSwitchSquare.currentCameraDisruptorSquare;
        if (squareCamera == null)
        {
            Debug.LogError("[Player action] Error : No disruptorSquare action linked");
            return;
        }
        // Only turns toward the switch; the switch itself is used later by DoDisruptCameras.
        mov.LookAtPosition(squareCamera.switchTransform.position, false);
    }

    public void DoDisruptCameras() {
        // Relies on the static disruptor square set when the action began; unlike
        // LookAtCameraDisruptor, it does not check it for null.
        CameraSwitchSquare.currentCameraDisruptorSquare.SwitchCamera();

        NotifyEndAction(ActionsPool.Action.ActionType.DisruptCameras);
    }

    private void LookAtDoorSwitch() {
        SecurityDoorSwitchSquare squareSecurityDoorSwitch = SecurityDoorSwitchSquare.currentSecurityDoorSwitchSquare;
        if (squareSecurityDoorSwitch == null) {
            Debug.LogError("[Player action] Error : No security door switch action linked");
            return;
        }
        mov.LookAtPosition(squareSecurityDoorSwitch.switchTransform.position, false);
    }

    public void DoUseSecurityDoorSwitch() {
        // Same pattern as DoDisruptCameras, using the static security door switch square.
        SecurityDoorSwitchSquare.currentSecurityDoorSwitchSquare.UseSwitch();

        NotifyEndAction(ActionsPool.Action.ActionType.UseDoorSwitch);
    }

    private void LookAtCutGrilling() {
        CutFenceSquare squareCut = CutFenceSquare.currentCutGrillingSquare;
        if (squareCut == null) {
            Debug.LogError("[Player action] Error : No cutSquare action linked");
            return;
        }
        // Faces the fence on the link that this cut-fence square affects.
        mov.LookAtPosition(squareCut.affectedLink.LinkedFence.transform.position, false);
    }

    public void DoCutGrilling() {
        CutFenceSquare.currentCutGrillingSquare.Cut();

        // We fake a 'CutFence' event;  inventing a new event probably wouldn't serve any other gameplay cases
        LureManager.Instance.CutFence(mov.currentSquare);

        NotifyEndAction(ActionsPool.Action.ActionType.CutGrilling);
    }

    public void DoWaitTurn() {
        // Example: the eighth consecutive Wait brings waitCount to 8 and completes the
        // achievement. Because the test is >=, the ninth and later waits complete it again.
        waitCount++;
        if(waitCount >= 8) {
			AchievementsManager.GetInstance().CompleteAchievement12();
        }

        ObjectivesManager.GetInstance().IncrementObjective(ObjectivesManager.Objective.ObjectiveType.DontWait);
        NotifyEndAction(ActionsPool.Action.ActionType.Wait);
    }

    /// <summary>
    /// The lure is granted at once, without waiting for the pickup animation to finish.
    /// </summary>
    public void GetLure() {
        playerAnim.GetLure();

        DoGetLure();
    }

    /// <summary>
    /// Ends the turn with GameManager first and only then raises OnEndAction, the reverse of the
    /// order used by the Wait path.
    /// </summary>
    public void DoGetLure() {
        LureManager.Instance.LureCurrentState = LureManager.LureState.OBTAINED;
        EndAction(true);
        NotifyEndAction(ActionsPool.Action.ActionType.GetLure);
    }

    public void PrepareToThrowLure() {
        playerAnim.PrepareLure();
        lureVisual.FollowHand();
    }

    public void CancelThrowLure() {
        playerAnim.CancelLure();
        lureVisual.Stop();
    }

    public void LookAtThrowLure() {
        LureManager.Instance.HideLureAreaEffect();
        mov.LookAtPosition(LureManager.Instance.LureTarget.transform.position, false);
    }

    public void ThrowLure() {
        // Called from the throw animation event. The visual flies to the lure target, and its
        // ground hit later calls LureHitGround.
        lureVisual.Throw(LureManager.Instance.LureTarget.transform.position);
        LureManager.Instance.LureThrow();
    }

    /// <summary>
    /// OnEndAction fires immediately, while the turn itself ends only after LureManager's
    /// distractReactionDelay.
    /// </summary>
    private void LureHitGround() {
        LureManager.Instance.LureBreak();

        EndActionDelayed(LureManager.Instance.distractReactionDelay);
        NotifyEndAction(ActionsPool.Action.ActionType.ThrowLure);
    }

    /// <summary>
    /// For these movement states, the walk is completed by snapping to the destination square
    /// through ReachDestination, which leads to OnReachDestination. Any other state ends the action
    /// with the given flag, and JumpOutManhole also restores the glow hidden by JumpInManhole.
    /// </summary>
    public void OnPassiveAnimReach(string _stateName, bool _actionDone) {
        if (_stateName == "Walk" || _stateName == "CrossFence" || _stateName == "ClimbUp" || _stateName == "JumpDown" || _stateName == "ClimbStairs" || _stateName == "DownStairs" || _stateName == "Hide" || _stateName == "Unhide") {
            mov.ReachDestination(mov.destSquare.transform.position);
        }
        else {
            EndAction(_actionDone);

            if(_stateName == "JumpOutManhole") {
                glow.SetVisibility(PlayerGlow.GlowVisibility.Normal);
            }
        }
    }
    
	public void PlayImpossibleFeedback() {
        playerAnim.ImpossibleAction();
    }

    public void JumpInManhole() {
        // The glow stays hidden until OnPassiveAnimReach receives the JumpOutManhole state.
        glow.SetVisibility(PlayerGlow.GlowVisibility.Hidden);
        playerAnim.JumpInManhole();
    }

    /// <summary>
    /// Fired by the animator at the bottom of the jump. The player is teleported with its height
    /// offset kept, so it comes out at the same depth below the destination manhole's square.
    /// </summary>
    private void ReachManholeDeep() {
        TeleportTo(ManholeManager.Instance.DestinationManhole.ParentSquare, true);
        ManholeManager.Instance.PlayerUseManhole();
        playerAnim.JumpOutManhole();
        NotifyEndAction(ActionsPool.Action.ActionType.UseManhole);
    }

    private void NotifyEndAction(ActionsPool.Action.ActionType _action) {
        if (OnEndAction != null) {
            OnEndAction(_action);
        }
    }

    public void Defeated() {
        Debug.Log("Defeated");
        playerAnim.Defeated();
    }

    public void UseManhole() {
        // Uses the manhole selected by ManholeManager and hands the rest of the sequence to that
        // manhole's own UseManhole.
        ManholeAction squareManhole = ManholeManager.Instance.CurrentManhole;
        if (squareManhole == null) {
            Debug.LogError("[Player action] Error : No manholeSquare action linked");
            return;
        }
        squareManhole.UseManhole();
    }

    public void EnterHiddingSquare()
    {
        isOnHiddingSquare = true;
    }

    public void LeaveHiddingSquare()
    {
        isOnHiddingSquare = false;
    }

    public void Hide()
    {
        // Hiding succeeds only on an unwatched square and only if the last move was not an unsafe
        // leave; otherwise the player stays visible. Unhide, by contrast, always clears the state.
        if (CheckIfPlayerIsSafe() && !leaveUnsafeHiddingSquare)
        {
            isHidden = true;
            playerAnim.SetHiddenState(true);
        }
    }

    public void Unhide()
    {
        isHidden = false;
        playerAnim.SetHiddenState(false);
    }

    public bool CheckIfPlayerIsSafe()
    {
        // Any enemy watching the current square makes the player unsafe, cameras included.
        if (mov.currentSquare.IsWatchedByEnemy)
        {
            return false;
        }

        return true;
    }

    public bool ForcePlayerLocalization(Square _destSquare)
    {
        // The watchers are copied into a list first, so the loop is unaffected if starting a chase
        // changes the square's watcher collection. Cameras are skipped, and the method returns
        // true in every case.
        List<Enemy> watchingEnemies = mov.currentSquare.WatchingEnemies.Select(w => w.Enemy).ToList();

        foreach (Enemy e in watchingEnemies)
        {
            if (e.enemyType != Enemy.EnemyType.Camera)
            {
                e.StartChaseMode(true, _destSquare, true);
            }
        }
        
        return true;
    }

    /// <summary>
    /// You found an article fragment!
    /// </summary>
    public void GetFragment() {
        // Reuses the lure pickup animation for finding a fragment.
        playerAnim.GetLure();
    }

    bool foundArticleFragment;
    /// <summary>
    /// A plain stored flag and article; neither is written anywhere in this class.
    /// </summary>
    public bool FoundArticleFragment {
        get {
            return foundArticleFragment;
        }
        set {
            foundArticleFragment = value;
        }
    }

    BlackBookManager.BlackBookArticle unlockedArticle;
    public BlackBookManager.BlackBookArticle UnlockedArticle {
        get {
            return unlockedArticle;
        }
        set {
            unlockedArticle = value;
        }
    }

    public void DiscoverArticleFragment(ArticleFragmentSquare _articleSquare)
    {
        ChaptersManager.Level level = ChaptersManager.Instance.CurrentLevel;

        // Only fragment squares that are not tutorials count toward the Bonus objective.
        if (!_articleSquare.isTutorial)
        {
            ObjectivesManager.GetInstance().IncrementObjective(ObjectivesManager.Objective.ObjectiveType.Bonus);
        }      
    }
}
