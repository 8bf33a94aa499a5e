using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The in-level jobs, played from the start's commands on its levels (see example/LevelScenes.cs).
/// </summary>
public class LevelTests : GameTest
{
    #region Helpers
    private static Square Sq(int _x, int _z)
    {
        return GameHost.FindSquare(_x, _z);
    }

    private static Square PlayerSquare
    {
        get { return Player.Instance.Mov.currentSquare; }
    }

    private static Enemy Enemy(string _name)
    {
        return Object.FindObjectsOfType<Enemy>().First(e => e.name == _name);
    }

    /// <summary>
    /// Taps each square of "x z, x z, ..." in turn, letting the turn play out after each.
    /// </summary>
    private static void Taps(string _squares, float _wait = 2f)
    {
        foreach (string square in _squares.Split(','))
        {
            Run("tap " + square.Trim(), "wait " + _wait);
        }
    }
    #endregion

    [Fact]
    public void Move_WalksToANeighbourAndRefusesAnyOtherTap()
    {
        LoadScene("City_03");
        Assert.True(Sq(0, 1).transform.Find("Contour").gameObject.activeSelf);
        Assert.False(Sq(1, 1).transform.Find("Contour").gameObject.activeSelf);

        Taps("2 2, 1 1");
        Assert.Same(Sq(0, 0), PlayerSquare);

        Taps("0 1, 0 2, 1 3");
        Assert.Same(Sq(0, 2), PlayerSquare);
        Assert.Equal("P", Run("board").Split('\n')[2].Substring(0, 1));
    }

    [Fact]
    public void Turn_PlayerThenAlarmsCamerasDogsGuardsThenPlayerAgain()
    {
        LoadScene("Tuto_02");
        List<string> order = new List<string>();
        Board board = GameManager.Instance.currentBoard;
        // Each step starts the next from its end event: the records go first to keep the order.
        GameManager.Instance.OnEndOfPlayerTurn = (() => order.Add("player")) + GameManager.Instance.OnEndOfPlayerTurn;
        board.OnAlarmsActionsEnd = (() => order.Add("alarms")) + board.OnAlarmsActionsEnd;
        board.OnCamerasActionsEnd = (() => order.Add("cameras")) + board.OnCamerasActionsEnd;
        board.OnDogsActionsEnd = (() => order.Add("dogs")) + board.OnDogsActionsEnd;
        board.OnEnemiesActionsEnd = (() => order.Add("guards")) + board.OnEnemiesActionsEnd;
        GameManager.Instance.OnEndOfTurn += () => order.Add("end");

        Run("tap 0 1", "wait 0.2");
        Assert.Same(Sq(0, 4), Enemy("PatrolGuard").Mov.currentSquare);
        Assert.False(GameManager.Instance.ActionAvailable(ActionsPool.Action.ActionType.MoveTop));
        Run("wait 2");

        Assert.Equal(new[] { "player", "alarms", "cameras", "dogs", "guards", "end" }, order);
        Assert.Same(Sq(1, 4), Enemy("PatrolGuard").Mov.currentSquare);
        Assert.True(GameManager.Instance.ActionAvailable(ActionsPool.Action.ActionType.MoveTop));
    }

    [Fact]
    public void Guard_SeesChasesAndCatchesThePlayer_GameOverThenTheLevelReloads()
    {
        LoadScene("Tuto_02");
        Enemy guard = Enemy("RotatingGuard");

        Taps("1 0, 2 0, 2 1, 2 2");
        Assert.True(guard.SeePlayer);
        Assert.Equal(global::Enemy.IAMode.Chasing, guard.mode);
        Assert.True(Player.Instance.IsChased);

        Run("press HUDActionButtons.PressSkipTurn", "wait 2");
        Assert.Same(Sq(3, 2), guard.Mov.currentSquare);
        Assert.True(GameManager.Instance.GameEnd);
        Assert.Contains("InGameHUD/GameOver/Label: BUSTED!", Run("texts"));

        Run("wait 3");
        Assert.False(GameManager.Instance.GameEnd);
        Assert.Same(Sq(0, 0), PlayerSquare);
        Assert.Same(Sq(4, 2), Enemy("RotatingGuard").Mov.currentSquare);
    }

    [Fact]
    public void Guard_LosesTrackOfThePlayerAndGoesBack()
    {
        LoadScene("Tuto_02");
        Enemy guard = Enemy("RotatingGuard");

        Taps("1 0, 2 0, 2 1, 2 2, 2 1, 1 1, 0 1, 0 0");
        Assert.Equal(global::Enemy.IAMode.Chasing, guard.mode);
        for (int i = 0; i < 4; i++)
        {
            Run("press HUDActionButtons.PressSkipTurn", "wait 2");
        }

        Assert.Same(Sq(4, 2), guard.Mov.currentSquare);
        Assert.Equal(global::Enemy.IAMode.Base, guard.mode);
        Assert.False(Player.Instance.IsChased);
    }

    [Fact]
    public void DogAndCamera_TheBarkLuresTheGuardAndTheCameraAlertsTheSecurityGuard()
    {
        LoadScene("Tuto_03");
        Taps("1 0, 2 0, 2 1");
        Assert.True(Enemy("Dog").SeePlayer);
        Assert.False(Enemy("StaticGuard").SeePlayer);
        Assert.Equal(global::Enemy.IAMode.Chasing, Enemy("StaticGuard").mode);
        Assert.Same(Sq(3, 2), Enemy("StaticGuard").Mov.currentSquare);

        LoadScene("City_01");
        Taps("0 1, 1 1, 2 1, 2 2, 3 2");
        Assert.True(Enemy("Camera").SeePlayer);
        Assert.Equal(global::Enemy.IAMode.Chasing, Enemy("SecurityGuard").mode);
        Taps("2 2");
        Assert.Same(Sq(4, 1), Enemy("SecurityGuard").Mov.currentSquare);
    }

    [Fact]
    public void Exit_VictoryCountsTheObjectivesIntoStarsSavesTheLevelAndUnlocksTheNext()
    {
        GameHost.Boot();
        Taps("1 1");
        Run("press HUDActionButtons.PressSkipTurn", "wait 2");
        Taps("2 1, 3 1, 4 1");

        Assert.True(GameManager.Instance.GameEnd);
        Assert.Equal(new[] { true, false, false }, ObjectivesManager.GetInstance().usedObjectives.Select(o => o.Resolved));
        Restart();
        ChaptersManager.Level level = ChaptersManager.Instance.Chapters[0].levels[0];
        Assert.True(level.Ended);
        Assert.Equal(1, level.unlockedStarsCount);
        Assert.False(level.FragmentUnlocked);
        Assert.Same(ChaptersManager.Instance.Chapters[0].levels[1], ChaptersManager.Instance.GetLastLevel());
    }

    [Fact]
    public void Fragment_NotifiedWhenPickedAndItsArticleUnlockedAtVictory_ShownOnTheVictoryScreen()
    {
        GameHost.Boot();
        BlackBookManager.BlackBookArticle article = BlackBookManager.Instance.GetArticleById(0);

        Taps("1 1, 2 1, 2 0");
        string texts = Run("texts");
        Assert.Contains("Notification/txtNotificationTitle: FRAGMENTS", texts);
        Assert.Contains("Notification/txtNotificationContent: 1/1", texts);
        Assert.False(article.unlocked);

        Taps("3 0, 3 1, 4 1");
        Run("wait 4");
        Assert.True(article.unlocked);
        Assert.True(ChaptersManager.Instance.Chapters[0].levels[0].FragmentUnlocked);
        texts = Run("texts");
        Assert.Contains("Victory/Title: WELL DONE!", texts);
        Assert.Contains("Victory/Objectives/Objective_03: Find 1 fragment(s)", texts);
        Assert.Equal(3, ChaptersManager.Instance.Chapters[0].levels[0].unlockedStarsCount);

        Run("press HUDVictory.NextLevel", "wait 3");
        Assert.Equal("Tuto_02", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Pause_ShowsTheObjectivesIgnoresTapsAndResumesRetriesOrGoesHome()
    {
        LoadScene("Tuto_02");
        Run("press HUDInGameManager.PauseGame", "wait 0.5");
        Assert.True(GameManager.Instance.Paused);
        Assert.Contains(": Wait at most 2 turn(s)", Run("texts"));
        Taps("0 1");
        Assert.Same(Sq(0, 0), PlayerSquare);

        Run("press HUDPause.BtnResume", "wait 1");
        Assert.False(GameManager.Instance.Paused);
        Taps("0 1");
        Assert.Same(Sq(0, 1), PlayerSquare);

        GameManager before = GameManager.Instance;
        Run("press HUDInGameManager.PauseGame", "press HUDPause.BtnRetry", "wait 3");
        Assert.NotSame(before, GameManager.Instance);
        Assert.Same(Sq(0, 0), PlayerSquare);

        Run("press HUDInGameManager.PauseGame", "press HUDPause.BtnHome", "wait 3");
        Assert.Equal("01_MainMenu", SceneManager.GetActiveScene().name);
    }
}
