using UnityEngine;
using Rotation = SightDetect.Rotation;
using ObjectiveType = ObjectivesManager.Objective.ObjectiveType;
using OutActions = TutorialManager.TutorialAction.OutActions;

/// <summary>
/// The six level scenes of ChaptersManager.json, built as their scene files hold them (see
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
    }

    #region Tutorial
    /// <summary>
    /// Moves and the exit. A tutorial trigger fades the hint in, a text square fades it out;
    /// a static guard watches the top row; a tutorial fragment lies on the way.
    ///   z2  .  .  .  .  G>
    ///   z1  S  T  F  .  X
    ///   z0  .  .  A  .  .
    /// </summary>
    private static void BuildTuto01()
    {
        LevelBuilder level = new LevelBuilder("Tuto_01");
        level.Squares(5, 3);
        level.Start(0, 1);
        level.Exit(4, 1);
        TextMeshFade hint = level.BoardText("HintMove", 1, 2, "tuto_move");
        level.TutorialTrigger(1, 1, "intro");
        level.TextFade(2, 1, hint, TextFadeSquare.Mode.FadeOut);
        level.Fragment(2, 0, 0, true);
        level.StaticGuard("StaticGuard", 4, 2, Rotation.Left);

        level.Objective(ObjectiveType.Invisible, 0);
        level.Objective(ObjectiveType.DontWait, 0);
        level.Objective(ObjectiveType.Bonus, 1);
        level.Finish(true, true, LevelBuilder.TutorialStep("intro", OutActions.FadeInText, hint.gameObject));
    }

    private static void BuildTuto02()
    {
        BuildTuto01();
    }

    private static void BuildTuto03()
    {
        BuildTuto01();
    }
    #endregion

    #region City
    private static void BuildCity01()
    {
        BuildTuto01();
    }

    private static void BuildCity02()
    {
        BuildTuto01();
    }

    private static void BuildCity03()
    {
        BuildTuto01();
    }
    #endregion
}
