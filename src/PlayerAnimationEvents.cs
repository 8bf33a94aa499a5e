/*
 * Receives Unity animation events from the player's animator and turns them into gameplay calls on
 * the parent Player or into 2D sounds and effects. The gameplay events for cut, throw, camera
 * disrupt, door switch and whistle are the frames where an animated action takes effect; the
 * matching Player methods apply it and raise OnEndAction. The manhole events open and close the
 * start and destination manholes held by ManholeManager. The spray events show the can and run a
 * particle effect tinted with the current drawing tool's colour. Player is found among the parents
 * at Awake, so this component must sit under the Player object.
 */
using UnityEngine;

public class PlayerAnimationEvents : MonoBehaviour {

    private Player player;

    [Header("Spray")]
    public GameObject spray;

    [Header("Cut grilling")]
    public Animation pincerAnimation;

    /// <summary>
    /// The spray effect that is currently running, kept so that StopSprayFxEvent can stop it; null
    /// when none is active.
    /// </summary>
    private ParticleSystem sprayFx;

    /// <summary>
    /// The spray can starts hidden and is shown only when an animation event calls ShowSpray.
    /// </summary>
    private void Awake() {
        player = GetComponentInParent<Player>();
        HideSpray();
    }

    #region Events
    public void CutGrillingEvent() {
        // The frame at which the fence is actually cut and the CutGrilling action completes.
        player.DoCutGrilling();
    }

    public void CutGrillingCutEvent() {
        AudioManager.Instance.PlaySound2D("player_grilling_cut");
    }

    public void CutGrillingPickEvent() {
        AudioManager.Instance.PlaySound2D("player_grilling_cut_pick");
    }

    public void CutGrillingShakeEvent() {
        AudioManager.Instance.PlaySound2D("player_grilling_cut_shake");
    }

    public void GetLureEvent()
    {
        AudioManager.Instance.PlaySound2D("lure_get");
    }

    public void ThrowLureEvent()
    {
        // The lure starts flying before its throw sound plays.
        player.ThrowLure();
        AudioManager.Instance.PlaySound2D("lure_throw");
    }

    public void DisruptCamerasEvent() {
        player.DoDisruptCameras();
    }

    public void UseSecurityDoorSwitchEvent() {
        player.DoUseSecurityDoorSwitch();
    }

    public void WhistleEvent() {
        player.DoWhistle();
    }

    public void OpenStartManholeEvent() {
        // "Start" refers to ManholeManager's current manhole and "Dest" to its destination
        // manhole, opened and closed around the teleport in Player.ReachManholeDeep.
        ManholeManager.Instance.CurrentManhole.OpenManhole();
        AudioManager.Instance.PlaySound2D("manhole_openstart");
    }

    public void CloseStartManholeEvent() {
        ManholeManager.Instance.CurrentManhole.CloseManhole();
        AudioManager.Instance.PlaySound2D("manhole_closestart");
    }

    public void OpenDestManholeEvent() {
        ManholeManager.Instance.DestinationManhole.OpenManhole();
        AudioManager.Instance.PlaySound2D("manhole_opendest");
    }

    public void CloseDestManholeEvent() {
        ManholeManager.Instance.DestinationManhole.CloseManhole();
        AudioManager.Instance.PlaySound2D("manhole_closedest");
    }

    #region Graph
    public void ShowSpray() {
        // Null-checked so that animations carrying these events still work on a rig without a
        // spray object.
        if(spray != null) {
            spray.SetActive(true);
        }
    }

    public void HideSpray() {
        if (spray != null) {
            spray.SetActive(false);
        }
    }

    public void PlaySprayFxEvent() {
        // The effect is parented to the hand anchor with zero local rotation so it follows the
        // spray. Its start colour comes from DrawManager's current tool, and if PlayFx returns
        // nothing, no reference is kept.
        sprayFx = FxsManager.instance.PlayFx("SprayFx", player.sprayFxParent.position, true);
        if (sprayFx!= null) {
            sprayFx.transform.SetParent(player.sprayFxParent);
            sprayFx.transform.localRotation = Quaternion.identity;

            ParticleSystem.MainModule main = sprayFx.main;
            main.startColor = new ParticleSystem.MinMaxGradient(DrawManager.instance.CurrentToolContent.value);
        }
    }

    public void StopSprayFxEvent() {
        // Stops the particles and drops the reference, so a second call does nothing.
        if (sprayFx != null) {
            sprayFx.Stop();
            sprayFx = null;
        }
    }
    #endregion

	#region Manhole
	public void PlayJumpInManholeFxEvent() {
        // Effects are placed at the player's current square.
        FxsManager.instance.PlayFx("JumpInManhole", player.Mov.currentSquare.transform.position, true);
        AudioManager.Instance.PlaySound2D("manhole_in_fx");
    }

    public void PlayJumpOutManholeFxEvent() {
        FxsManager.instance.PlayFx("JumpOutManhole", player.Mov.currentSquare.transform.position, true);
        AudioManager.Instance.PlaySound2D("manhole_out_fx");
    }

    public void JumpInManholeSoundEvent() {
        AudioManager.Instance.PlaySound2D("player_manhole_jump_in");
    }

    public void JumpOutManholeSoundEvent() {
        AudioManager.Instance.PlaySound2D("player_manhole_jump_out");
    }
    #endregion


    #endregion

    public void StartPincerAnim() {
    }

    public void EndStartEvent() {
        // Resumes the game from the last frame of the level-start animation.
        GameManager.Instance.ResumeGame();
    }

    #region Footstep events
    public void MoveStart() {
        AudioManager.Instance.PlaySound2D("player_move_start");
    }

    public void MoveFootstepLeft() {
        // Steps toward a square with a manhole play the metal footstep instead of the left or
        // right one.
        if (player.Mov.destSquare.ContainsManhole()) {
            AudioManager.Instance.PlaySound2D("player_move_fs_metal");
        }
        else {
            AudioManager.Instance.PlaySound2D("player_move_fs_left");
        }
    }

    public void MoveFootstepRight() {
        if (player.Mov.destSquare.ContainsManhole()) {
            AudioManager.Instance.PlaySound2D("player_move_fs_metal");
        }
        else {
            AudioManager.Instance.PlaySound2D("player_move_fs_right");
        }
    }

    public void MoveFootstepDirtLeft() {
        AudioManager.Instance.PlaySound2D("player_move_fs_dirt_left");
    }
    public void MoveFootstepDirtRight() {
        AudioManager.Instance.PlaySound2D("player_move_fs_dirt_right");
    }

    public void ClimbStairsUpFootstep(int nb) {
        // The number is appended after "_fs_0": nb = 2 plays "sfx_player_stairs_up_fs_02", while
        // nb = 10 would give "..._fs_010".
        AudioManager.Instance.PlaySound2D("sfx_player_stairs_up_fs_0"+nb);
    }

    public void ClimbStairsDownFootstep( int nb) {
        AudioManager.Instance.PlaySound2D("sfx_player_stairs_down_fs_0" + nb);
    }

    /// <summary>
    /// Like ClimbStairsDownFootstep, but a destination square with a manhole plays the metal
    /// footstep instead.
    /// </summary>
    public void ClimbStairsDownChooseFootstep( int nb) {
        if (player.Mov.destSquare.ContainsManhole()) {
            AudioManager.Instance.PlaySound2D("player_move_fs_metal");
        }
        else {
            AudioManager.Instance.PlaySound2D("sfx_player_stairs_down_fs_0" + nb);
        }
    }

    public void ClimbUpEvent() {
        AudioManager.Instance.PlaySound2D("player_climb_up");
    }

    public void ClimbDownEvent() {
        AudioManager.Instance.PlaySound2D("player_climb_down");
    }

    public void WhistleSFXEvent() {
        AudioManager.Instance.PlaySound2D("sfx_player_whistle");
    }

    public void CrossfenceEvent() {
        AudioManager.Instance.PlaySound2D("player_crossfence");
    }

    #endregion


    #region Special Actions Events
    public void UseCameraSwitchEvent() {
        AudioManager.Instance.PlaySound2D("player_usecameraswitch");
    }
    #endregion

    #region Idle sound events
    public void IdleSpottedEvent01() {
        AudioManager.Instance.PlaySound2D("player_idle_spotted_event_01");
    }
    public void IdleSpottedEvent02() {
        AudioManager.Instance.PlaySound2D("player_idle_spotted_event_02");
    }
    public void IdleSpottedEvent03() {
        AudioManager.Instance.PlaySound2D("player_idle_spotted_event_03");
    }

    public void SpottedToSafeEvent() {
        AudioManager.Instance.PlaySound2D("player_spotted_to_safe");
    }

    public void EndLevelWalkEvent() {
        AudioManager.Instance.PlaySound2D("player_end_level_walk");
    }

    public void StartGraphEvent()
    {
        AudioManager.Instance.PlaySound2D("player_graph_start");
    }

    public void DenySFXEvent() {

    }

    #endregion
}
