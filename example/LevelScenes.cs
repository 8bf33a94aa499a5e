using UnityEngine;
using Rotation = SightDetect.Rotation;
using ObjectiveType = ObjectivesManager.Objective.ObjectiveType;
using OutActions = TutorialManager.TutorialAction.OutActions;

/// <summary>
/// The seven level scenes of ChaptersManager.json, built as their scene files hold them (see
/// LevelBuilder). Coordinates are board squares: X to the right, Z away from the camera.
/// </summary>
public static partial class GameScenes
{
    private static void RegisterLevels()
    {
        Host.Scenes["Tuto_01"] = BuildTuto01;
        Host.Scenes["Tuto_02"] = BuildTuto02;
        Host.Scenes["Tuto_03"] = BuildTuto03;
        Host.Scenes["City_01"] = BuildCity01;
        Host.Scenes["City_02"] = BuildCity02;
        Host.Scenes["City_03"] = BuildCity03;
        Host.Scenes["Harbor_01"] = BuildHarbor01;
    }

    #region Tutorial
    /// <summary>
    /// Moves and the exit. A tutorial trigger (T) fades the hint in, a text square (F) fades it
    /// out; a static guard looking left watches the top row; an article fragment (A) lies off
    /// the way, and the moves' tutorial card (C) under the start.
    ///   z2  .  .  .  .  G
    ///   z1  S  T  F  .  X
    ///   z0  C  .  A  .  .
    /// </summary>
    private static void BuildTuto01()
    {
        LevelBuilder level = new LevelBuilder("Tuto_01");
        level.Squares(5, 3);
        level.StartSquare(0, 1);
        level.Exit(4, 1);
        TextMeshFade hint = level.BoardText("HintMove", 1, 2, "tuto_move_des");
        level.TutorialTrigger(1, 1, "intro");
        level.TextFade(2, 1, hint, TextFadeSquare.Mode.FadeOut);
        level.Fragment(2, 0, 0, false);
        level.Fragment(0, 0, 0, true);
        level.StaticGuard("StaticGuard", 4, 2, Rotation.Left);

        level.Objective(ObjectiveType.Invisible, 0);
        level.Objective(ObjectiveType.DontWait, 0);
        level.Objective(ObjectiveType.Bonus, 1);
        level.Finish(true, true, LevelBuilder.TutorialStep("intro", OutActions.FadeInText, hint.gameObject));
    }

    /// <summary>
    /// The guards: a patrol on the far row, a rotating guard whose left view crosses the hideout,
    /// and the hideout with its skip turn. Whistle near the rotating guard to call it.
    ///   z4  P  .  P  .  X
    ///   z3  .  .  .  .  .
    ///   z2  .  H  .  .  R
    ///   z1  .  .  .  .  .
    ///   z0  S  .  .  .  .
    /// </summary>
    private static void BuildTuto02()
    {
        LevelBuilder level = new LevelBuilder("Tuto_02");
        level.Squares(5, 5);
        level.StartSquare(0, 0);
        level.Exit(4, 4);
        level.Hideout(1, 2);
        level.PatrolGuard("PatrolGuard", Rotation.Right, false, (0, 4), (2, 4));
        Enemy rotating = level.RotatingGuard("RotatingGuard", 4, 2, Rotation.Left, Rotation.Top);
        rotating.GetComponent<SightDetect>().normalVision = LevelBuilder.Vision(3, 0, 0, 0);

        level.Objective(ObjectiveType.Invisible, 0);
        level.Objective(ObjectiveType.DontWait, 2);
        level.Finish(false, true);
    }

    /// <summary>
    /// Lures and the dog: a dispenser, a throw square (entering it aims a lure at once), a static
    /// guard and a dog whose bark calls the guard.
    ///   z4  .  .  .  .  X
    ///   z3  .  .  D  .  .
    ///   z2  .  .  .  .  G
    ///   z1  L  .  .  .  .
    ///   z0  S  .  .  T  .
    /// </summary>
    private static void BuildTuto03()
    {
        LevelBuilder level = new LevelBuilder("Tuto_03");
        level.Squares(5, 5);
        level.StartSquare(0, 0);
        level.Exit(4, 4);
        level.LureDispenser(0, 1);
        level.LureThrow(3, 0);
        level.StaticGuard("StaticGuard", 4, 2, Rotation.Left);
        level.Dog("Dog", 2, 3, Rotation.Bottom);

        level.Objective(ObjectiveType.LuredEnemies, 1);
        level.Objective(ObjectiveType.NoLure, 1);
        level.Objective(ObjectiveType.Invisible, 1);
        level.Finish(false, true,
            LevelBuilder.TutorialStep(ActionsPool.Action.ActionType.GetLure, OutActions.ShowBtnLure));
    }
    #endregion

    #region City
    /// <summary>
    /// The wall to paint opens the exit. A camera watches the middle column and alerts the
    /// security guard; the disruptor switch turns the camera off until the guard turns it on.
    ///   z4  .  W  .  C  .  X
    ///   z3  .  .  .  .  .  .
    ///   z2  K  .  .  .  .  .
    ///   z1  .  .  .  .  .  Sg
    ///   z0  S  .  .  .  .  .
    /// </summary>
    private static void BuildCity01()
    {
        LevelBuilder level = new LevelBuilder("City_01");
        level.Squares(6, 5);
        level.StartSquare(0, 0);
        level.Exit(5, 4);
        level.Paint(1, 4, Vector3.forward, false);
        Enemy camera = level.SecurityCamera("Camera", 3, 4, Rotation.Bottom);
        level.SecurityGuard("SecurityGuard", 5, 1, Rotation.Left);
        level.CameraSwitch(0, 2, Vector3.left * 0.5f + Vector3.up * 0.8f, camera);

        level.Objective(ObjectiveType.Invisible, 1);
        level.Objective(ObjectiveType.DontWait, 3);
        level.Objective(ObjectiveType.NoLure, 0);
        level.Finish();
    }

    /// <summary>
    /// Alarms: crossing the laser or pulling the alarm calls the guard, who comes and turns it
    /// off. Two manholes, a skip-turn square and an article fragment.
    ///   z4  M  .  .  .  .  X
    ///   z3  .  .  .  .  .  .
    ///   z2  .  .  Z  .  .  M
    ///   z1  .  .  .  .  G  .
    ///   z0  S  .  A  F  .  Sk
    /// </summary>
    private static void BuildCity02()
    {
        LevelBuilder level = new LevelBuilder("City_02");
        level.Squares(6, 5);
        level.StartSquare(0, 0);
        level.Exit(5, 4);
        level.Laser(2, 2);
        level.Alarm(2, 0).turnOffDuration = 1;
        level.Manhole(0, 4);
        level.Manhole(5, 2);
        level.SkipTurn(5, 0);
        level.Fragment(3, 0, 1, false);
        level.Art(3, 4, 1);
        level.StaticGuard("StaticGuard", 4, 1, Rotation.Left);

        level.Objective(ObjectiveType.Bonus, 1);
        level.Objective(ObjectiveType.Invisible, 0);
        level.Objective(ObjectiveType.DontWait, 2);
        level.Finish();
    }

    /// <summary>
    /// Doors and fences: the switch (K) opens the security door (D) on the way to the exit; the
    /// fence (F) to cut from (0,2) is the other way. Walls close the rest of that row. A patrol
    /// walks the middle; a hideout sits by the switch.
    ///   z4  .  .  .  .  X
    ///   z3  .  .  .  .  .
    ///       F  =  =  D  =
    ///   z2  .  .  .  .  .
    ///   z1  .  P  .  P  .
    ///   z0  S  K  H  .  .
    /// </summary>
    private static void BuildCity03()
    {
        LevelBuilder level = new LevelBuilder("City_03");
        level.Squares(5, 5);
        level.StartSquare(0, 0);
        level.Exit(4, 4);
        level.Wall(1, 2, 1, 3);
        level.Wall(2, 2, 2, 3);
        level.Wall(4, 2, 4, 3);
        level.Fence(0, 2, 0, 3);
        level.SecurityDoor(1, 0, Vector3.back * 0.5f + Vector3.up * 0.8f, 3, 2, 3, 3, false);
        level.PatrolGuard("PatrolGuard", Rotation.Right, false, (1, 1), (3, 1));
        level.Hideout(2, 0);

        level.Objective(ObjectiveType.Invisible, 0);
        level.Objective(ObjectiveType.DontWait, 1);
        level.Objective(ObjectiveType.NoLure, 0);
        level.Finish();
    }
    #endregion

    #region Harbor
    /// <summary>
    /// The harbor: a patrol on the quay, a hideout by the exit and a dispenser to lure the
    /// patrol away.
    ///   z4  .  .  .  .  X
    ///   z3  P  .  .  P  .
    ///   z2  .  .  .  .  H
    ///   z1  L  .  .  .  .
    ///   z0  S  .  .  .  .
    /// </summary>
    private static void BuildHarbor01()
    {
        LevelBuilder level = new LevelBuilder("Harbor_01");
        level.Squares(5, 5);
        level.StartSquare(0, 0);
        level.Exit(4, 4);
        level.Hideout(4, 2);
        level.Paint(4, 0, Vector3.right, true);
        level.LureDispenser(0, 1);
        level.PatrolGuard("PatrolGuard", Rotation.Right, false, (0, 3), (3, 3));

        level.Objective(ObjectiveType.Invisible, 0);
        level.Objective(ObjectiveType.DontWait, 2);
        level.Objective(ObjectiveType.NoLure, 0);
        level.Finish();
    }
    #endregion
}
