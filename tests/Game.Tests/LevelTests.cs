/*
 * Drives real levels through the shared GameTest helpers: each test loads a scene, sends text
 * commands (tap, wait, press, icon, longtap, texts, board, load) through Run, then asserts on the
 * game's singletons such as GameManager.Instance, Player.Instance, ObjectivesManager and the
 * board's squares and enemies. Play and Taps wrap the two most common command sequences, and Sq,
 * PlayerSquare and Enemy read the current scene at each call. Objects must therefore be looked up
 * after the scene they live in has loaded, and looked up again after a reload, retry or second
 * Play, since those bring in new objects. Every wait advances engine time, so the state each
 * assertion sees depends on how long the preceding waits ran.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Play in a level, driven from the start's commands on its levels (see example/LevelScenes.cs).
/// </summary>
public class LevelTests : GameTest
{
    #region Helpers
    /// <summary>
    /// Loads the level and lets the player's start animation end, which starts the game.
    /// </summary>
    private static void Play(string _level)
    {
        // LoadScene registers the scenes, loads through SceneLoader, runs one second and asserts
        // the named scene is active, so a wrong level name fails here rather than at a later
        // assertion.
        LoadScene(_level);
        // The commands and assertions that follow Play assume the game has started by the end of
        // this half second.
        Run("wait 0.5");
    }

    /// <summary>
    /// Coordinates are given in the same x, z order as the "tap x z" commands: after Taps("0 1")
    /// the tests expect PlayerSquare to be Sq(0, 1).
    /// </summary>
    private static Square Sq(int _x, int _z)
    {
        return GameHost.FindSquare(_x, _z);
    }

    /// <summary>
    /// Read anew at each use, so after a retry or a second Play it follows the current
    /// Player.Instance rather than a square from the old scene.
    /// </summary>
    private static Square PlayerSquare
    {
        get { return Player.Instance.Mov.currentSquare; }
    }

    /// <summary>
    /// Matches the GameObject name exactly; First throws when no enemy has that name, so a missing
    /// enemy fails the test at the lookup.
    /// </summary>
    private static Enemy Enemy(string _name)
    {
        return Object.FindObjectsOfType<Enemy>().First(e => e.name == _name);
    }

    /// <summary>
    /// Taps each square of "x z, x z, ..." in turn, letting the turn play out after each.
    /// </summary>
    private static void Taps(string _squares, float _wait = 2f)
    {
        // "2 2, 1 1" splits into "2 2" and " 1 1"; Trim removes the space, giving the commands
        // "tap 2 2" and "tap 1 1".
        foreach (string square in _squares.Split(','))
        {
            // The wait after each tap lets the whole turn run, so the next tap and any assertion
            // see the state after the enemies have acted; slower actions such as a lure throw,
            // disruptor or fence cut pass 4 seconds.
            Run("tap " + square.Trim(), "wait " + _wait);
        }
    }
    #endregion

    [Fact]
    public void Move_WalksToANeighbourAndRefusesAnyOtherTap()
    {
        Play("City_03");
        // The active Contour marks a square the player can reach: 0 1 neighbours the start square,
        // while 1 1 is not marked at the start.
        Assert.True(Sq(0, 1).transform.Find("Contour").gameObject.activeSelf);
        Assert.False(Sq(1, 1).transform.Find("Contour").gameObject.activeSelf);

        // Neither tap moves the player: 2 2 is not a neighbour of 0 0, and 1 1 is not reachable at
        // that moment, so the player stays on 0 0.
        Taps("2 2, 1 1");
        Assert.Same(Sq(0, 0), PlayerSquare);

        // The guard has left 1 1 during the turn: it is shown reachable when the player's turn comes back.
        Taps("0 1");
        Assert.True(Sq(1, 1).transform.Find("Contour").gameObject.activeSelf);
        // 0 2 is accepted, and 1 3, which is not a neighbour of 0 2, is refused, so the player
        // ends on 0 2.
        Taps("0 2, 1 3");
        Assert.Same(Sq(0, 2), PlayerSquare);
        // With the player on 0 2, the third line of the board printout (index 2) begins with "P",
        // which checks where the printout puts the player's square.
        Assert.Equal("P", Run("board").Split('\n')[2].Substring(0, 1));
    }

    [Fact]
    public void Turn_PlayerThenAlarmsCamerasDogsGuardsThenPlayerAgain()
    {
        Play("Tuto_02");
        List<string> order = new List<string>();
        Board board = GameManager.Instance.currentBoard;
        // Each step starts the next from its end event: the records go first to keep the order.
        GameManager.Instance.OnEndOfPlayerTurn = (() => order.Add("player")) + GameManager.Instance.OnEndOfPlayerTurn;
        board.OnAlarmsActionsEnd = (() => order.Add("alarms")) + board.OnAlarmsActionsEnd;
        board.OnCamerasActionsEnd = (() => order.Add("cameras")) + board.OnCamerasActionsEnd;
        board.OnDogsActionsEnd = (() => order.Add("dogs")) + board.OnDogsActionsEnd;
        board.OnEnemiesActionsEnd = (() => order.Add("guards")) + board.OnEnemiesActionsEnd;
        // Appended with +=, so "end" is recorded after the handlers already attached to the end of
        // the turn.
        GameManager.Instance.OnEndOfTurn += () => order.Add("end");

        // After 0.2 seconds the player's move is under way but PatrolGuard is still on 0 4 and
        // MoveTop is unavailable, so the player cannot act while the turn plays out.
        Run("tap 0 1", "wait 0.2");
        Assert.Same(Sq(0, 4), Enemy("PatrolGuard").Mov.currentSquare);
        Assert.False(GameManager.Instance.ActionAvailable(ActionsPool.Action.ActionType.MoveTop));
        // The remaining two seconds let each later step of the turn run and hand the turn back to
        // the player.
        Run("wait 2");

        Assert.Equal(new[] { "player", "alarms", "cameras", "dogs", "guards", "end" }, order);
        // One turn moves PatrolGuard one square, from 0 4 to 1 4, and MoveTop is offered again.
        Assert.Same(Sq(1, 4), Enemy("PatrolGuard").Mov.currentSquare);
        Assert.True(GameManager.Instance.ActionAvailable(ActionsPool.Action.ActionType.MoveTop));
    }

    [Fact]
    public void Turn_TheGuardsTurnEndsOnceAGuardHasTurnedToItsNextStep()
    {
        // A patrol round a corner: at 2 0 the guard turns towards 2 1.
        Host.Scenes["Corner"] = () =>
        {
            // A 4 by 4 board with the player starting on 0 3 and a guard patrolling between 0 0
            // and 2 2, first facing right.
            LevelBuilder level = new LevelBuilder("Corner");
            level.Squares(4, 4);
            level.StartSquare(0, 3);
            level.PatrolGuard("PatrolGuard", SightDetect.Rotation.Right, false, (0, 0), (2, 2));
            level.Finish();
        };
        // The builder is registered in Host.Scenes under "Corner", so loading that name builds
        // this board; it is loaded directly rather than through LoadScene, so the one-second wait
        // below stands in for LoadScene's run.
        SceneManager.LoadScene("Corner");
        Run("wait 1");
        Enemy guard = Enemy("PatrolGuard");
        List<bool> turned = new List<bool>();
        Board board = GameManager.Instance.currentBoard;
        // Prepended so that IsRotationDone is read when the guards' end event fires, before the
        // handlers already attached to it run.
        board.OnEnemiesActionsEnd = (() => turned.Add(guard.Mov.RotationManager.IsRotationDone())) + board.OnEnemiesActionsEnd;

        // Two skipped turns take the guard from 0 0 to 1 0 and then to 2 0, where it turns towards
        // 2 1; both entries are true, so each guards' turn ended with the rotation already
        // finished.
        Run("press HUDActionButtons.PressSkipTurn", "wait 2", "press HUDActionButtons.PressSkipTurn", "wait 2");
        Assert.Same(Sq(2, 0), guard.Mov.currentSquare);
        Assert.Equal(new[] { true, true }, turned);
    }

    [Fact]
    public void Guard_SeesChasesAndCatchesThePlayer_GameOverThenTheLevelReloads()
    {
        Play("Tuto_02");
        Enemy guard = Enemy("RotatingGuard");
        // The screen's outline has faded in at the start.
        Assert.Equal(1f, HUDInGameManager.Instance.AlertHUD._alertScreenOutlineFade._current.a);
        // The search emote of a chase given up doesn't keep the arrest's feedback and voice away.
        OverHeadFeedback feedback = guard.GetComponent<OverHeadFeedback>();
        // The arrest is shown straight after the search emote; one source playing the arrest voice
        // 0.1 seconds later shows the search did not hold it back.
        feedback.ShowSearchFeedback(guard.enemyType);
        feedback.ShowArrestFeedback(guard.enemyType);
        Run("wait 0.1");
        Assert.Equal(1, Playing("guard_female_arrest"));

        // This path brings the player into RotatingGuard's sight at 2 2, which starts its chase.
        Taps("1 0, 2 0, 2 1, 2 2");
        Assert.True(guard.SeePlayer);
        Assert.Equal(global::Enemy.IAMode.Chasing, guard.mode);
        Assert.True(Player.Instance.IsChased);

        // Logged swaps Console.Out for the duration of the commands, so the analytics line written
        // during the catch can be checked.
        string log = Logged(() => Run("press HUDActionButtons.PressSkipTurn", "wait 2"));
        // The guard steps onto 3 2 during the skipped turn, which catches the player and ends the
        // game.
        Assert.Same(Sq(3, 2), guard.Mov.currentSquare);
        Assert.True(GameManager.Instance.GameEnd);
        Assert.Contains("[Analytics] CustomEvent gameOver {levelId=00-02", log);
        // The texts command lists the shown labels as "path: text", so the game-over label can be
        // checked by its path.
        Assert.Contains("InGameHUD/GameOver/Label: BUSTED!", Run("texts"));

        // Three seconds later the level has reloaded: the game is running again with the player
        // back on 0 0.
        Run("wait 3");
        Assert.False(GameManager.Instance.GameEnd);
        Assert.Same(Sq(0, 0), PlayerSquare);
        // Looked up again rather than through guard, since the reload brought in a new
        // RotatingGuard, which is back on its start square 4 2.
        Assert.Same(Sq(4, 2), Enemy("RotatingGuard").Mov.currentSquare);
    }

    [Fact]
    public void Guard_LosesTrackOfThePlayerAndGoesBack()
    {
        Play("Tuto_02");
        Enemy guard = Enemy("RotatingGuard");

        // The player enters the guard's sight at 2 2 and walks back to 0 0, out of sight.
        Taps("1 0, 2 0, 2 1, 2 2, 2 1, 1 1, 0 1, 0 0");
        Assert.Equal(global::Enemy.IAMode.Chasing, guard.mode);
        // Four skipped turns let the chase end and the guard walk back to 4 2, where its mode
        // returns to Base and the player is no longer chased.
        for (int i = 0; i < 4; i++)
        {
            Run("press HUDActionButtons.PressSkipTurn", "wait 2");
        }

        Assert.Same(Sq(4, 2), guard.Mov.currentSquare);
        Assert.Equal(global::Enemy.IAMode.Base, guard.mode);
        Assert.False(Player.Instance.IsChased);
    }

    [Fact]
    public void Guard_AChaseTargetLeftAndTakenAgainWithinASecondKeepsItsMarker()
    {
        Play("Tuto_02");
        Enemy guard = Enemy("RotatingGuard");
        // The target goes to 2 2, moves at once to 2 3, and comes back to 2 2 half a second later.
        guard.SetChaseDestinationSquare(Sq(2, 2));
        guard.SetChaseDestinationSquare(Sq(2, 3));
        Run("wait 0.5");
        guard.SetChaseDestinationSquare(Sq(2, 2));
        Run("wait 1");
        // Checked one second after the target came back to 2 2; Unity's != null is false for a
        // destroyed object, so a removed marker fails the assertion.
        GameObject marker = Sq(2, 2).currentIAWarning;
        Assert.True(marker != null && marker.activeSelf);
    }

    [Fact]
    public void DogAndCamera_TheBarkLuresTheGuardAndTheCameraAlertsTheSecurityGuard()
    {
        // Three taps bring the player into the dog's sight; StaticGuard does not see the player
        // but has moved to 3 2 to chase.
        Play("Tuto_03");
        Taps("1 0, 2 0, 2 1");
        Assert.True(Enemy("Dog").SeePlayer);
        Assert.False(Enemy("StaticGuard").SeePlayer);
        Assert.Equal(global::Enemy.IAMode.Chasing, Enemy("StaticGuard").mode);
        Assert.Same(Sq(3, 2), Enemy("StaticGuard").Mov.currentSquare);

        // A second Play in the same test loads City_01, so the enemies below are looked up in the
        // new scene.
        Play("City_01");
        Taps("0 1, 1 1, 2 1, 2 2, 3 2");
        Assert.True(Enemy("Camera").SeePlayer);
        Assert.Equal(global::Enemy.IAMode.Chasing, Enemy("SecurityGuard").mode);
        Assert.True(Player.Instance.IsChased);
        Taps("2 2");
        // One more turn takes the security guard, alerted by the camera, to 4 1.
        Assert.Same(Sq(4, 1), Enemy("SecurityGuard").Mov.currentSquare);
    }

    [Fact]
    public void Exit_VictoryCountsTheObjectivesIntoStarsSavesTheLevelAndUnlocksTheNext()
    {
        // The taps follow the boot directly and the test then reads Chapters[0].levels[0], so it
        // relies on a boot on fresh data entering the first level.
        GameHost.Boot();
        Taps("1 1");
        Run("press HUDActionButtons.PressSkipTurn", "wait 2");
        Taps("2 1, 3 1, 4 1");

        Assert.True(GameManager.Instance.GameEnd);
        // Of the three objectives only the first is resolved; the skipped turn comes between the
        // first and second taps.
        Assert.Equal(new[] { true, false, false }, ObjectivesManager.GetInstance().usedObjectives.Select(o => o.Resolved));
        // Restart boots again on the same data folder, so the values below come from what the
        // victory saved.
        Restart();
        ChaptersManager.Level level = ChaptersManager.Instance.Chapters[0].levels[0];
        Assert.True(level.Ended);
        // One resolved objective gives one star, and the fragment was not picked on this path.
        Assert.Equal(1, level.unlockedStarsCount);
        Assert.False(level.FragmentUnlocked);
        // The level after the first is the last level reached, so the next level was unlocked.
        Assert.Same(ChaptersManager.Instance.Chapters[0].levels[1], ChaptersManager.Instance.GetLastLevel());
    }

    [Fact]
    public void Fragment_NotifiedWhenPickedAndItsArticleUnlockedAtVictory_ShownOnTheVictoryScreen()
    {
        GameHost.Boot();
        BlackBookManager.BlackBookArticle article = BlackBookManager.Instance.GetArticleById(0);

        // Stepping on 2 0 picks the fragment: the notification shows 1 of 1, but the article stays
        // locked until victory.
        Taps("1 1, 2 1, 2 0");
        string texts = Run("texts");
        Assert.Contains("Notification/txtNotificationTitle: FRAGMENTS", texts);
        Assert.Contains("Notification/txtNotificationContent: 1/1", texts);
        Assert.False(article.unlocked);

        Taps("3 0, 3 1, 4 1");
        // The four seconds let the victory screen come up after the last tap.
        Run("wait 4");
        Assert.True(article.unlocked);
        Assert.True(ChaptersManager.Instance.Chapters[0].levels[0].FragmentUnlocked);
        texts = Run("texts");
        Assert.Contains("Victory/Title: WELL DONE!", texts);
        Assert.Contains("Victory/Objectives/Objective_03: Find 1 fragment(s)", texts);
        // All three objectives, including the fragment, give three stars.
        Assert.Equal(3, ChaptersManager.Instance.Chapters[0].levels[0].unlockedStarsCount);

        Run("press HUDVictory.NextLevel", "wait 3");
        Assert.Equal("Tuto_02", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Pause_ShowsTheObjectivesIgnoresTapsAndResumesRetriesOrGoesHome()
    {
        // Once the first level is ended, home stays on the menu.
        ChaptersManager.Instance.Chapters[0].levels[0].EndLevel();
        // The save written here is what the game reads for the first level being ended.
        SaveManager.Instance.Save("vandalsSavegame");
        Play("Tuto_02");
        Run("press HUDInGameManager.PauseGame", "wait 0.5");
        Assert.True(GameManager.Instance.Paused);
        // The pause screen lists the level's objectives.
        Assert.Contains(": Wait at most 2 turn(s)", Run("texts"));
        // A tap while paused is ignored: the player stays on 0 0.
        Taps("0 1");
        Assert.Same(Sq(0, 0), PlayerSquare);

        Run("press HUDPause.BtnResume", "wait 1");
        Assert.False(GameManager.Instance.Paused);
        Taps("0 1");
        Assert.Same(Sq(0, 1), PlayerSquare);

        GameManager before = GameManager.Instance;
        // Retry reloads the level: a new GameManager, with the player back on 0 0.
        Run("press HUDInGameManager.PauseGame", "press HUDPause.BtnRetry", "wait 3");
        Assert.NotSame(before, GameManager.Instance);
        Assert.Same(Sq(0, 0), PlayerSquare);

        // The book opens from the pause; a held back key closes it (and the pause) once.
        Run("press HUDInGameManager.PauseGame", "press HUDPause.BtnBook", "wait 2");
        Assert.True(Active<HUDBlackBook>() != null);
        // The key is held for 0.3 seconds, across many frames; the close sound playing on one
        // source shows the book closed once.
        Input.SetKey(KeyCode.Escape, true);
        Run("wait 0.3");
        Input.SetKey(KeyCode.Escape, false);
        Assert.Equal(1, Playing("ui_blackbook_menu_close"));

        // Two seconds let the book close before pausing again and going home to the menu scene.
        Run("wait 2", "press HUDInGameManager.PauseGame", "press HUDPause.BtnHome", "wait 3");
        Assert.Equal("01_MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Lure_PickedThrownAtASquareLuresTheGuardThereAndTheDispenserRefills()
    {
        Play("Tuto_03");
        // The dispenser's bottle, which is hidden once the lure is picked and shown again when it
        // refills.
        Transform bottle = Sq(0, 1).GetComponentInChildren<LureDispenserSquare>()._visualObject;
        Taps("0 1");
        Assert.Equal(LureManager.LureState.OBTAINED, LureManager.Instance.LureCurrentState);
        Assert.False(bottle.gameObject.activeSelf);

        Run("press HUDActionButtons.PressThrowLure", "wait 0.5");
        Assert.Equal(LureManager.LureState.TARGETING, LureManager.Instance.LureCurrentState);
        // The tap on 2 0 picks the throw's target rather than a move, so the player stays on 0 1;
        // the four seconds let the throw land and lure StaticGuard.
        Taps("2 0", 4f);
        Assert.Same(Sq(0, 1), PlayerSquare);
        Assert.Equal(global::Enemy.IAMode.Chasing, Enemy("StaticGuard").mode);
        Assert.Equal(LureManager.LureState.OBTAINABLE, LureManager.Instance.LureCurrentState);

        // The lured guard is on 3 2; two more turns bring it to 2 1, by which time the bottle is
        // back.
        Assert.Same(Sq(3, 2), Enemy("StaticGuard").Mov.currentSquare);
        Taps("0 0, 1 0");
        Assert.Same(Sq(2, 1), Enemy("StaticGuard").Mov.currentSquare);
        Assert.True(bottle.gameObject.activeSelf);
        // The first two objectives have each counted one.
        Assert.Equal(new[] { 1, 1 }, ObjectivesManager.GetInstance().usedObjectives.Take(2).Select(o => o.counter));
    }

    [Fact]
    public void Whistle_CallsTheGuardInRangeToThePlayer_AndReportsTheAchievement()
    {
        // The boot signs the player in to the games service.
        GameHost.Boot();
        Play("Tuto_02");
        Taps("1 0, 2 0, 3 0");
        Run("press HUDActionButtons.PressWhistle", "wait 2");

        Enemy guard = Enemy("RotatingGuard");
        Assert.Equal(global::Enemy.IAMode.Chasing, guard.mode);
        Assert.Same(Sq(4, 1), guard.Mov.currentSquare);
        // One whistle counts one step of the achievement in the games service.
        Assert.Equal(1, GooglePlayGames.PlayGamesPlatform.Instance.GetAchievement("achievement_08_casual").CurrentSteps);
    }

    [Fact]
    public void SkipTurn_ThePlayerWaitsWhileTheGuardsAct()
    {
        Play("Tuto_02");
        Run("press HUDActionButtons.PressSkipTurn", "wait 2");

        // Skipping leaves the player on 0 0 while PatrolGuard steps from 0 4 to 1 4; the second
        // objective counts the waited turn.
        Assert.Same(Sq(0, 0), PlayerSquare);
        Assert.Same(Sq(1, 4), Enemy("PatrolGuard").Mov.currentSquare);
        Assert.Equal(1, ObjectivesManager.GetInstance().usedObjectives[1].counter);
        Assert.True(GameManager.Instance.ActionAvailable(ActionsPool.Action.ActionType.Wait));
    }

    [Fact]
    public void Hideout_HidesThePlayerFromAGuardFacingHimButLeavingItIsSeen()
    {
        Play("Tuto_02");
        Taps("0 1, 1 1, 1 2");
        // "icon 1 2" presses the icon shown on the player's square, which hides the player; two
        // seconds let the turn run.
        Run("icon 1 2", "wait 2");
        Enemy guard = Enemy("RotatingGuard");
        Assert.Equal(SightDetect.Rotation.Left, guard.Sight.GetCurrentRotation());
        Assert.True(Player.Instance.IsHidden);
        Assert.False(guard.SeePlayer);
        // The same counter that one skipped turn raises in
        // SkipTurn_ThePlayerWaitsWhileTheGuardsAct also reads 1 here.
        Assert.Equal(1, ObjectivesManager.GetInstance().usedObjectives[1].counter);

        // Leaving the hideout for 2 2 puts the player in the guard's sight, and the catch ends the
        // game.
        Taps("2 2");
        Assert.False(Player.Instance.IsHidden);
        Assert.True(guard.SeePlayer);
        Assert.True(GameManager.Instance.GameEnd);
    }

    [Fact]
    public void Manholes_GoDownOneComeUpAtAnotherAndRestATurnBeforeGoingBack()
    {
        Play("City_02");
        // A glow switched in no time is at its level at once.
        PlayerGlow glow = Player.Instance.glow;
        // With a zero switch time, the glow is at its normal power as soon as the player comes up,
        // so the check below needs no extra wait.
        glow.switchPowerDuration = 0f;
        Taps("0 1, 0 2, 0 3, 0 4");
        // The player stands on the manhole at 0 4, and the icon shown over 5 2 takes the player to
        // that manhole.
        Run("icon 5 2", "wait 3");
        Assert.Same(Sq(5, 2), PlayerSquare);
        Assert.Equal(glow.normalPower, glow.ownRenderer.material.GetFloat("_Power"));

        // The manhole just used is not offered again at once: the player leaves it and comes back.
        Assert.Contains("no icon to press at 0 4", Run("icon 0 4"));
        // Stepping off to 5 1 and back onto 5 2 offers the way back to 0 4 again.
        Taps("5 1, 5 2");
        Run("icon 0 4", "wait 3");
        Assert.Same(Sq(0, 4), PlayerSquare);
    }

    [Fact]
    public void LaserAndAlarm_RingUntilAGuardComesToTurnThemOff()
    {
        Play("City_02");
        Enemy guard = Enemy("StaticGuard");
        // Stepping onto 2 0 sets an enemy action on that square and sets StaticGuard chasing.
        Taps("1 0, 2 0");
        Assert.NotNull(Sq(2, 0).squareEnemiesAction);
        Assert.Equal(global::Enemy.IAMode.Chasing, guard.mode);
        // The player walks back to 0 0; the guard has reached 2 0.
        Taps("1 0, 0 0");
        Assert.Same(Sq(2, 0), guard.Mov.currentSquare);
        // Three skipped turns: the guard turns the alarm off, the square's enemy action is
        // cleared, and the guard starts going back.
        Run("press HUDActionButtons.PressSkipTurn", "wait 2", "press HUDActionButtons.PressSkipTurn", "wait 2", "press HUDActionButtons.PressSkipTurn", "wait 2");
        Assert.Null(Sq(2, 0).squareEnemiesAction);
        Assert.Equal(global::Enemy.IAMode.GoingBack, guard.mode);

        // A second Play reloads City_02 for the laser, so the guard is looked up again.
        Play("City_02");
        guard = Enemy("StaticGuard");
        LaserSquare laser = Sq(2, 2).GetComponentInChildren<LaserSquare>();
        Taps("0 1, 1 1, 1 2, 2 2");
        // Walking onto 2 2 sets the laser's light, materials[1], to the alarm-on colour.
        Assert.Equal(laser.alarmOnColor, laser.alarmLight.materials[1].color);
        Taps("1 2, 0 2");
        // Four skipped turns let the guard come and switch the laser off.
        for (int i = 0; i < 4; i++)
        {
            Run("press HUDActionButtons.PressSkipTurn", "wait 2");
        }
        Assert.Equal(laser.alarmOffColor, laser.alarmLight.materials[1].color);
        Assert.Equal(global::Enemy.IAMode.GoingBack, guard.mode);
    }

    [Fact]
    public void SecurityDoor_ItsSwitchOpensTheDoorLinkToWalkThrough()
    {
        Play("City_03");
        SquareLink door = Sq(3, 2).GetLinkToSquare(Sq(3, 3));
        Assert.False(door.LinkedDoor.IsOpen);

        // A skip pressed while the switch is used starts no second action: the guards play one turn.
        int turns = 0;
        // Counts the ends of turns; one means the skip pressed during the switch action started no
        // second turn.
        GameManager.Instance.OnEndOfTurn += () => turns++;
        Run("tap 1 0", "wait 1", "press HUDActionButtons.PressSkipTurn", "wait 3");
        Assert.Equal(1, turns);
        Assert.True(door.LinkedDoor.IsOpen);
        // The open door lets everyone through the link between 3 2 and 3 3.
        Assert.Equal(SquareLink.TraversabilityOptions.Everyone, door.Traversability);
        Taps("2 0, 3 0, 3 1, 3 2, 3 3");
        Assert.Same(Sq(3, 3), PlayerSquare);
    }

    [Fact]
    public void CameraDisruptor_TurnsTheCameraOffUntilTheSecurityGuardTurnsItBackOn()
    {
        Play("City_01");
        Enemy camera = Enemy("Camera");
        Enemy guard = Enemy("SecurityGuard");
        Taps("0 1");
        // The four-second wait on 0 2 lets the disruptor turn the camera off, and the security
        // guard then starts chasing.
        Taps("0 2", 4f);
        Assert.True(camera.isDisrupted);
        Assert.Equal(global::Enemy.IAMode.Chasing, guard.mode);

        // The player walks away; one skipped turn later the guard is at the camera on 0 2, the
        // camera is back on and the guard is going back.
        Taps("1 2, 1 3, 2 3, 2 4");
        Run("press HUDActionButtons.PressSkipTurn", "wait 2");
        Assert.Same(Sq(0, 2), guard.Mov.currentSquare);
        Assert.False(camera.isDisrupted);
        Assert.Equal(global::Enemy.IAMode.GoingBack, guard.mode);
    }

    [Fact]
    public void Fence_CutMakesTheLinkPassableForThePlayerOnly()
    {
        Play("City_03");
        SquareLink fence = Sq(0, 2).GetLinkToSquare(Sq(0, 3));
        // At the start the link from 0 2 to 0 3 is fenced.
        Assert.Equal(SquareLink.TraversabilityOptions.Fenced, fence.Traversability);

        Taps("0 1");
        // The four seconds on 0 2 let the cut finish, after which only the player may cross the
        // link.
        Taps("0 2", 4f);
        Assert.Equal(SquareLink.TraversabilityOptions.Player, fence.Traversability);
        Taps("0 3");
        Assert.Same(Sq(0, 3), PlayerSquare);
    }

    [Fact]
    public void TutorialAndTextSquares_FadeTheHintInThenOut()
    {
        Play("Tuto_01");
        TextMeshFade hint = Object.FindObjectsOfType<TextMeshFade>().First(t => t.name == "HintMove");
        // Reads the hint's alpha at each call, so each assertion sees the value at that moment.
        float Alpha() => hint.GetComponent<TMPro.TMP_Text>().color.a;
        Assert.Equal(0f, Alpha());

        Taps("1 1");
        // Compared as at or past the ends of the fade, not equal to them: visible after the tap on
        // 1 1, gone after 2 1.
        Assert.True(Alpha() >= 1f);
        Taps("2 1");
        Assert.True(Alpha() <= 0f);
    }

    [Fact]
    public void InfoLayer_ALongTapOnAGuardShowsItsPathWhileHeld()
    {
        Play("Tuto_02");
        InfosLayerManager infos = Object.FindObjectOfType<InfosLayerManager>();
        List<Vector3> shown = new List<Vector3>();
        // Copies the footprint positions when the layer is shown, because the list is empty again
        // once the long tap ends, as the assertion further down checks.
        InputManager.Instance.OnShowInfosLayer += _ => shown = infos.usedFootprintList.Select(f => f.transform.position).ToList();

        // A long tap of 0.5 seconds on 0 4, PatrolGuard's square.
        Run("longtap 0 4 0.5");

        // Rounded positions: the footprints lie on x 0 to 2 along z 4, the guard's patrol row.
        Assert.Equal(new[] { 0f, 1f, 2f }, shown.Select(p => Mathf.Round(p.x)).Distinct().OrderBy(x => x));
        Assert.All(shown, p => Assert.Equal(4f, Mathf.Round(p.z)));
        // Each step of the patrol starts where the last one ended: no square is marked twice.
        Assert.Equal(shown.Count, shown.Distinct().Count());
        Assert.Empty(infos.usedFootprintList);

        // A chasing guard on its target square: its path is that one square.
        Enemy guard = Enemy("PatrolGuard");
        // Forced into a chase with its last seen position on its own square, so the path shown
        // should be that square alone.
        guard.mode = global::Enemy.IAMode.Chasing;
        guard.chaseLastSeenPlayerPos = guard.Mov.currentSquare;
        Run("longtap 0 4 0.5");
        Assert.Single(shown);
    }

    [Fact]
    public void Audio_ChaseLayersAndTheDefeatJingleThatEnds()
    {
        GameHost.Boot();
        // The effects volume is set before the level loads, which gives the mixer level the sfxVol
        // check below expects.
        OptionsManager.Instance.FxVolume = 0.5f;
        Run("load Tuto_03", "wait 4");
        UnityEngine.Audio.AudioMixer mixer = AudioManager.Instance.AudioMixers[0];
        // Reads a music layer's mixer volume in decibels; -80 is silent and 0 is full.
        float Layer(int _id) { float v; mixer.GetFloat("mus_layer" + _id + "_Vol", out v); return v; }
        Transform music = AudioManager.Instance.transform.Find("MUS");
        int MusicPlaying() => music.GetComponentsInChildren<AudioSource>().Count(a => a.isPlaying);
        // At the start the chase layer 2 is silent and three music sources play.
        Assert.Equal(-80f, Layer(2));
        Assert.Equal(3, MusicPlaying());
        // The effects, faded out by the scene loader, then by a pause, are back at the options' level,
        // which sfxGlobal holds.
        Run("press HUDInGameManager.PauseGame", "wait 1", "press HUDPause.BtnResume", "wait 1");
        float sfx;
        mixer.GetFloat("sfxVol", out sfx);
        Assert.Equal(0f, sfx);

        Taps("1 0, 2 0, 2 1");
        Assert.True(Player.Instance.IsChased);
        // The chase raises layer 2 to full.
        Assert.Equal(0f, Layer(2));

        Run("press HUDActionButtons.PressSkipTurn", "wait 2", "press HUDActionButtons.PressSkipTurn", "wait 0.5");
        Assert.True(GameManager.Instance.GameEnd);
        // At game over a fourth music source plays, the defeat jingle; one second later layer 1 is
        // silent and three sources play, so the jingle has ended.
        Assert.Equal(4, MusicPlaying());
        Run("wait 1");
        Assert.Equal(-80f, Layer(1));
        Assert.Equal(3, MusicPlaying());

        // A new game's first return to the menu shows its title screen: the menu's sounds are back too.
        ChaptersManager.Instance.Chapters[0].levels[0].EndLevel();
        // Goes home from the pause; the four seconds let the menu scene load.
        Run("press HUDInGameManager.PauseGame", "press HUDPause.BtnHome", "wait 4");
        Assert.Equal("01_MainMenu", SceneManager.GetActiveScene().name);
        mixer.GetFloat("sfxVol", out sfx);
        Assert.Equal(0f, sfx);
    }

    [Fact]
    public void Audio_ASoundStoppedEarlyLeavesItsSourceWholeToTheNextSound()
    {
        Play("Tuto_01");
        AudioManager audio = AudioManager.Instance;
        // StopAllSfx with no fade stops the first sound; half a second lets its source come back
        // to the pool.
        AudioSourceElement first = audio.PlaySound2D("sfx_ui_default");
        audio.StopAllSfx(0f);
        Run("wait 0.5");
        // The pool hands its sources out in turn, until the first one's comes back.
        AudioSourceElement next = null;
        // At most 12 tries; the loop ends early once the pool hands back the first sound's
        // element.
        for (int i = 0; i < 12 && next != first; i++)
        {
            next = audio.PlaySound2D("sfx_ui_default");
        }
        Assert.Same(first, next);
        Run("wait 0.6");
        // 0.6 seconds after being handed back, the reused source is still playing the new sound.
        Assert.True(next.MyAudioSource.isPlaying);
    }

    [Fact]
    public void Audio_TheLastChapterHasItsOwnJingles()
    {
        Play("Harbor_01");
        VandalsAudioManager.Instance.PlayJingleDefeat();
        VandalsAudioManager.Instance.PlayJingleFragment();
        Run("wait 0.5");
        // Both Harbor jingles are playing, one source each.
        Assert.Equal(2, Playing("mus_jingle_defeat_Harbor", "jingle_fragment_Harbor"));
    }

    [Fact]
    public void HiddenArt_ATapUnlocksAndSavesItsArtShowsItAndReportsTheAchievement()
    {
        GameHost.Boot();
        Play("City_02");
        // Tapping the hidden art on 3 4 unlocks it, pauses the game and shows the art's screen;
        // the art object is removed from the level.
        Run("tap 3 4", "wait 1");
        Assert.True(BlackBookManager.Instance.GetArtById(1).unlocked);
        Assert.True(GameManager.Instance.Paused);
        Assert.Contains("Art/txt_title: Birds on the bridge", Run("texts"));
        Assert.Null(Object.FindObjectOfType<HiddenArt>());
        // Achievements are loaded from the games service before checking the one the art reported.
        SocialManager.GetInstance().LoadAchievements();
        Assert.NotNull(SocialManager.GetInstance().GetAchievement("achievement_02_influencer"));

        Run("press HUDArt.ButtonClose", "wait 1");
        Assert.False(GameManager.Instance.Paused);

        // Kept at the next start: the level's hidden art is gone.
        Host.Reset();
        // A new boot on the same data: the art is still unlocked, and the level loads without its
        // hidden art.
        GameHost.Boot();
        Assert.True(BlackBookManager.Instance.GetArtById(1).unlocked);
        Play("City_02");
        Assert.Null(Object.FindObjectOfType<HiddenArt>());
    }

    [Fact]
    public void TutorialCard_PickedUpShowsTheCardAndPausesUntilClosed()
    {
        Play("Tuto_01");
        // Tapping 0 0 picks up the card: the game pauses and the tutorial is unlocked.
        Taps("0 0");
        Assert.True(GameManager.Instance.Paused);
        Assert.True(BlackBookManager.Instance.GetTutorialById(0).unlocked);
        Assert.Contains("Tutorial/txt_title: ", Run("texts"));
        // Taps are ignored while the card is shown; after it is closed, the same tap moves the
        // player.
        Taps("0 1");
        Assert.Same(Sq(0, 0), PlayerSquare);

        Run("press HUDTutorial.ButtonClose", "wait 1");
        Assert.False(GameManager.Instance.Paused);
        Assert.DoesNotContain("Tutorial/txt_title: ", Run("texts"));
        Taps("0 1");
        Assert.Same(Sq(0, 1), PlayerSquare);
    }

    [Fact]
    public void Objectives_AtMostHoldUpToTheThresholdAtLeastNeedItAndStarsStopAtThree()
    {
        // Used without a level loaded: the objectives are added by hand to the manager's list.
        ObjectivesManager objectives = ObjectivesManager.GetInstance();
        foreach ((ObjectivesManager.Objective.ObjectiveType type, int threshold) in new[]
        {
            (ObjectivesManager.Objective.ObjectiveType.NoLure, 1),
            (ObjectivesManager.Objective.ObjectiveType.Invisible, 0),
            (ObjectivesManager.Objective.ObjectiveType.DontWait, 1),
            (ObjectivesManager.Objective.ObjectiveType.LuredEnemies, 1),
            (ObjectivesManager.Objective.ObjectiveType.Bonus, 2),
        })
        {
            objectives.usedObjectives.Add(new ObjectivesManager.Objective { type = type, threshold = threshold });
        }
        // Traced: NoLure counts 1 of at most 1, resolved; Invisible counts 1 of at most 0, not;
        // DontWait counts 0 of at most 1, resolved; LuredEnemies counts 1 of at least 1, resolved;
        // Bonus counts 1 of at least 2, not.
        objectives.IncrementObjective(ObjectivesManager.Objective.ObjectiveType.NoLure);
        objectives.IncrementObjective(ObjectivesManager.Objective.ObjectiveType.Invisible);
        objectives.IncrementObjective(ObjectivesManager.Objective.ObjectiveType.LuredEnemies);
        objectives.IncrementObjective(ObjectivesManager.Objective.ObjectiveType.Bonus);

        Assert.Equal(new[] { true, false, true, true, false }, objectives.usedObjectives.Select(o => o.Resolved));
        // Three objectives resolved give three stars.
        Assert.Equal(3, objectives.ResolveAll());

        // Once resolved at the end, what is counted later changes nothing.
        objectives.IncrementObjective(ObjectivesManager.Objective.ObjectiveType.Bonus);
        objectives.IncrementObjective(ObjectivesManager.Objective.ObjectiveType.NoLure);
        Assert.Equal(3, objectives.ResolveAll());
        objectives.usedObjectives.Add(new ObjectivesManager.Objective { type = ObjectivesManager.Objective.ObjectiveType.DontWait, threshold = 0 });
        // A DontWait at 0 of at most 0 raises the resolved count to 4, yet ResolveAll still gives
        // 3: stars stop at three.
        Assert.Equal(4, objectives.GetResolvedObjectivesCount());
        Assert.Equal(3, objectives.ResolveAll());
    }

    [Fact]
    public void EndOfLevel_AVictoryIsNotUndoneByALaterCatchNorCountedTwice()
    {
        Play("Tuto_01");
        // These taps reach the exit and win the level.
        Taps("1 1, 2 1, 3 1, 4 1");
        GameManager level = GameManager.Instance;
        Assert.True(level.GameEnd);
        List<string> turns = new List<string>();
        level.OnEndOfTurn += () => turns.Add("turn");

        // Called after victory: a catch, a second exit and an action end change nothing; the same
        // GameManager stays, the victory screen shows three star objectives, and no turn ends.
        level.PlayerGetCaught();
        level.PlayerMoveToExit();
        level.PlayerActionEnd();
        Run("wait 3");

        Assert.Same(level, GameManager.Instance);
        string texts = Run("texts");
        Assert.DoesNotContain("BUSTED!", texts);
        Assert.Contains("Victory/Title: WELL DONE!", texts);
        Assert.Equal(3, Object.FindObjectsOfType<HUDVictoryStarObjective>().Count(o => o.isActiveAndEnabled));
        Assert.Empty(turns);
    }
}
