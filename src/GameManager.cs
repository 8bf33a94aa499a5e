using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One per level scene: starts the level, runs the turns (player, then alarms, cameras, dogs and
/// guards) and ends the level on victory or defeat.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region Delegates
    public delegate void VoidDelegate();
    public VoidDelegate OnEndOfTurn;
    public VoidDelegate OnEndOfPlayerTurn;
    #endregion

    #region Fields
    private static GameManager instance;

    // Board squares are one unit apart, so a tap counts within half a unit of a square's centre.
    private const float SQUARE_HALF_SIZE = 0.5f;

    public Board currentBoard;

    [SerializeField] private float victoryHUDDelay = 2f;

    // The level starts paused; the player's start animation resumes it (PlayerAnimationEvents).
    private bool paused = true;
    private bool gameEnd;
    private bool playerTurn = true;
    // Set while the player's action is a move: the square he reaches may trigger its own action.
    private bool playerMoving;
    private VoidDelegate pendingStep;

    private List<Enemy> chasingEnemies = new List<Enemy>();

    private float levelStartTime;
    private int actionsCount;
    #endregion

    #region Properties
    public static GameManager Instance
    {
        get
        {
            return instance;
        }
    }

    public bool Paused
    {
        get
        {
            return paused;
        }
    }

    public bool GameEnd
    {
        get
        {
            return gameEnd;
        }
    }
    #endregion

    #region Mono
    private void Awake()
    {
        instance = this;
        currentBoard = BoardManager.GetInstance().boardsList[0];
    }

    /// <summary>
    /// Every manager has run its Awake here, so the level is wired and started.
    /// </summary>
    private void Start()
    {
        HUDInGameManager.Instance.ActionButtonsHUD.Init();

        currentBoard.OnAlarmsActionsEnd += AlarmsActionsEnd;
        currentBoard.OnCamerasActionsEnd += CamerasActionsEnd;
        currentBoard.OnDogsActionsEnd += DogsActionsEnd;
        currentBoard.OnEnemiesActionsEnd += EnemiesActionsEnd;

        InputManager.Instance.OnActionWanted += ActionWanted;
        InputManager.Instance.OnSelect += Select;
        InputManager.Instance.OnTouchStay += LureManager.Instance.HandleHoldSquare;
        InputManager.Instance.OnSwipeEnd += LureManager.Instance.HandleHoldEndSquare;
        LureManager.Instance.OnLureTargeting += LureTargeting;

        foreach (ArticleFragmentSquare fragmentSquare in currentBoard.GetComponentsInChildren<ArticleFragmentSquare>())
        {
            fragmentSquare.OnDiscover += FragmentDiscovered;
        }

        currentBoard.InitEnemies();
        currentBoard.InitEnemiesMeshes();
        Player.Instance.Initialize(currentBoard, currentBoard.startSquare);
        currentBoard.CheckEnemiesSight();
        Player.Instance.UpdateWhistleButtonState();
        VandalsAudioManager.Instance.InitLevelSounds();
        // The scene loader faded the effects and the ambience out: they come back to the options' level.
        VandalsAudioManager.Instance.ResumeGameVolume();

        levelStartTime = Time.time;
    }
    #endregion

    #region Pause
    public void PauseGame()
    {
        paused = true;
    }

    /// <summary>
    /// A turn step held by the pause runs now.
    /// </summary>
    public void ResumeGame()
    {
        paused = false;
        if (pendingStep != null)
        {
            VoidDelegate step = pendingStep;
            pendingStep = null;
            NextStep(step);
        }
    }
    #endregion

    #region Player actions
    public bool ActionAvailable(ActionsPool.Action.ActionType _actionType)
    {
        return PlayerCanAct();
    }

    public bool ThrowLureUsable()
    {
        return PlayerCanAct();
    }

    private bool PlayerCanAct()
    {
        return playerTurn && !paused && !gameEnd && !Player.Instance.IsInAction;
    }

    /// <summary>
    /// Buttons and square triggers. During an action, only the triggers of the square the player
    /// has just reached get through: they arrive once his move has ended.
    /// </summary>
    private void ActionWanted(ActionsPool.Action.ActionType _actionType)
    {
        if (!playerTurn || paused || gameEnd)
        {
            return;
        }
        if (Player.Instance.IsInAction && (!playerMoving || Player.Instance.Mov.CurrentState != MoveOnBoard.MoveState.Static))
        {
            return;
        }

        playerMoving = false;
        Player.Instance.DoAction(new ActionsPool.Action(_actionType, null));
    }

    /// <summary>
    /// A tap: while targeting, a lure target; otherwise a move to a neighbour square.
    /// </summary>
    private void Select(Vector2 _screenPosition)
    {
        if (!PlayerCanAct())
        {
            return;
        }

        HiddenArt hiddenArt = GetHiddenArtFromScreenPosition(_screenPosition);
        if (hiddenArt != null)
        {
            HiddenArtFound(hiddenArt);
            return;
        }

        Square square = GetSquareFromScreenPosition(_screenPosition);
        if (square == null)
        {
            return;
        }

        ActionsPool.Action.ActionType actionType;
        if (LureManager.Instance.LureCurrentState == LureManager.LureState.TARGETING)
        {
            actionType = LureManager.Instance.SquareSelect(square);
        }
        else
        {
            actionType = Player.Instance.Mov.currentSquare.GetMoveActionFromSquareNearby(square);
        }

        if (actionType != ActionsPool.Action.ActionType.None)
        {
            playerMoving = actionType != ActionsPool.Action.ActionType.ThrowLure;
            Player.Instance.DoAction(new ActionsPool.Action(actionType, null));
        }
    }

    private void LureTargeting()
    {
        LureManager.Instance.ComputeLureTarget(currentBoard, Player.Instance.Mov.currentSquare);
    }

    /// <summary>
    /// Only the first call of a player phase ends the player's turn.
    /// </summary>
    public void PlayerActionEnd()
    {
        if (gameEnd || !playerTurn)
        {
            return;
        }

        playerTurn = false;
        actionsCount++;
        NextStep(EndPlayerTurn);
    }

    public void PlayerActionCanceled()
    {
        Player.Instance.EndAction(false);
    }

    /// <summary>
    /// Nearest square whose screen point, through the main camera, lies within half a square of
    /// the touch; null when none does.
    /// </summary>
    public static Square GetSquareFromScreenPosition(Vector2 _screenPosition)
    {
        Camera cam = Camera.main;
        if (instance == null || instance.currentBoard == null || cam == null)
        {
            return null;
        }

        Square nearestSquare = null;
        float nearestDistance = 0f;
        foreach (Square square in instance.currentBoard.squaresList)
        {
            if (square == null || !square.gameObject.activeInHierarchy)
            {
                continue;
            }

            float distance = TouchDistance(cam, square.transform.position, _screenPosition);
            if (distance >= 0f && (nearestSquare == null || distance < nearestDistance))
            {
                nearestDistance = distance;
                nearestSquare = square;
            }
        }
        return nearestSquare;
    }

    /// <summary>
    /// A hidden art of the level whose screen point lies within half a square of the touch; null
    /// when none does.
    /// </summary>
    private static HiddenArt GetHiddenArtFromScreenPosition(Vector2 _screenPosition)
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return null;
        }

        foreach (HiddenArt hiddenArt in FindObjectsOfType<HiddenArt>())
        {
            if (TouchDistance(cam, hiddenArt.transform.position, _screenPosition) >= 0f)
            {
                return hiddenArt;
            }
        }
        return null;
    }

    /// <summary>
    /// Screen distance from the touch to _position through _cam, when the touch lies within half a
    /// square of it; -1 otherwise.
    /// </summary>
    private static float TouchDistance(Camera _cam, Vector3 _position, Vector2 _screenPosition)
    {
        Vector3 center = _cam.WorldToScreenPoint(_position);
        if (center.z <= 0f)
        {
            return -1f;
        }
        Vector2 screenCenter = new Vector2(center.x, center.y);

        // Half a square on screen: the longer of its half widths along the board's x and z.
        Vector3 edgeX = _cam.WorldToScreenPoint(_position + Vector3.right * SQUARE_HALF_SIZE);
        Vector3 edgeZ = _cam.WorldToScreenPoint(_position + Vector3.forward * SQUARE_HALF_SIZE);
        float halfSize = Mathf.Max((new Vector2(edgeX.x, edgeX.y) - screenCenter).magnitude, (new Vector2(edgeZ.x, edgeZ.y) - screenCenter).magnitude);

        float distance = (_screenPosition - screenCenter).magnitude;
        return distance <= halfSize ? distance : -1f;
    }
    #endregion

    #region Turn
    /// <summary>
    /// Every step of the turn goes through here: nothing runs once the game has ended, and a step
    /// asked while paused waits for ResumeGame.
    /// </summary>
    private void NextStep(VoidDelegate _step)
    {
        if (gameEnd)
        {
            return;
        }
        if (paused)
        {
            pendingStep = _step;
            return;
        }
        _step();
    }

    private void EndPlayerTurn()
    {
        if (OnEndOfPlayerTurn != null)
        {
            OnEndOfPlayerTurn();
        }
        NextStep(currentBoard.RunAlarmsActions);
    }

    private void AlarmsActionsEnd()
    {
        NextStep(currentBoard.RunCamerasActions);
    }

    private void CamerasActionsEnd()
    {
        NextStep(currentBoard.RunDogsActions);
    }

    private void DogsActionsEnd()
    {
        NextStep(currentBoard.RunEnnemiesActions);
    }

    private void EnemiesActionsEnd()
    {
        NextStep(EndTurn);
    }

    private void EndTurn()
    {
        if (OnEndOfTurn != null)
        {
            OnEndOfTurn();
        }
        if (gameEnd)
        {
            return;
        }
        Player.Instance.UpdateWhistleButtonState();
        // The guards have moved: the reachable squares are shown anew.
        currentBoard.ResetSquareAccessibilityVisual();
        Player.Instance.ShowMoveAccessibleSquares();
        playerTurn = true;
    }
    #endregion

    #region Chase
    public void ChasingEnemy(Enemy _enemy)
    {
        if (chasingEnemies.Contains(_enemy))
        {
            return;
        }
        chasingEnemies.Add(_enemy);

        if (chasingEnemies.Count == 1 && !gameEnd)
        {
            Player.Instance.IsChased = true;
            VandalsAudioManager.Instance.MusicSwitchToLayerChased();
            VandalsAudioManager.Instance.AmbChased();
        }
    }

    public void NoMoreChasingEnemy(Enemy _enemy)
    {
        if (!chasingEnemies.Remove(_enemy))
        {
            return;
        }

        if (chasingEnemies.Count == 0 && !gameEnd)
        {
            Player.Instance.IsChased = false;
            VandalsAudioManager.Instance.MusicSwitchToLayerNeutral();
            VandalsAudioManager.Instance.AmbNeutral();
            HUDInGameManager.Instance.AlertHUD.ChangeAlertState(Player.Instance.IsOnHiddingSquare ? HUDAlertManager.AlertState.HIDDEN : HUDAlertManager.AlertState.NORMAL);
        }
    }
    #endregion

    #region Fragments
    /// <summary>
    /// The fragment counts for the level at victory. It unlocks the square's article when it
    /// completes a set of FragmentsRequired in the chapter. A tutorial fragment is a card instead.
    /// </summary>
    private void FragmentDiscovered(ArticleFragmentSquare _fragmentSquare)
    {
        // A tutorial fragment is a tutorial card: unlocked at once and shown, the game paused
        // until it is closed.
        if (_fragmentSquare.isTutorial)
        {
            BlackBookManager.BlackBookArticle tutorial = BlackBookManager.Instance.GetTutorialById(_fragmentSquare.articleIndex);
            if (tutorial != null)
            {
                tutorial.unlocked = true;
                HUDInGameManager.Instance.GetComponentInChildren<HUDTutorial>(true).Show(tutorial);
            }
            return;
        }

        Player.Instance.FoundArticleFragment = true;

        ChaptersManager.Level level = ChaptersManager.Instance.CurrentLevel;
        if (level == null)
        {
            return;
        }

        if (!level.FragmentUnlocked)
        {
            ChaptersManager.Chapter chapter = ChaptersManager.Instance.GetLevelChapter(level);
            int fragmentsCount = chapter.GetUnlockedFragmentsCount() + 1;
            if (fragmentsCount % ChaptersManager.Instance.FragmentsRequired == 0)
            {
                BlackBookManager.BlackBookArticle article = BlackBookManager.Instance.GetArticleById(_fragmentSquare.articleIndex);
                if (article != null && !article.unlocked)
                {
                    Player.Instance.UnlockedArticle = article;
                }
            }
        }

        HUDInGameManager.Instance.NotificationHUD.ShowFragmentsProgress();
    }
    #endregion

    #region Hidden art
    /// <summary>
    /// A hidden art found: its art is unlocked in the black book and saved, and shown, the game
    /// paused until it is closed.
    /// </summary>
    private void HiddenArtFound(HiddenArt _hiddenArt)
    {
        BlackBookManager.BlackBookArticle art = BlackBookManager.Instance.GetArtById(_hiddenArt.artId);
        if (art == null)
        {
            return;
        }

        art.unlocked = true;
        SaveManager.Instance.Save("vandalsSavegame");
        _hiddenArt.GetIt();
        HUDInGameManager.Instance.GetComponentInChildren<HUDArt>(true).Show(art);
        AchievementsManager.GetInstance().UpdateAchievement02();
    }
    #endregion

    #region End of level
    public void PlayerMoveToExit()
    {
        if (gameEnd)
        {
            return;
        }
        gameEnd = true;

        int stars = ObjectivesManager.GetInstance().ResolveAll();

        ChaptersManager.Level level = ChaptersManager.Instance.CurrentLevel;
        bool firstVictory = false;
        if (level != null)
        {
            firstVictory = !level.Ended;
            level.EndLevel();
            level.unlockedStarsCount = Mathf.Max(level.unlockedStarsCount, stars);
            if (Player.Instance.FoundArticleFragment)
            {
                level.FragmentUnlocked = true;
            }
            if (Player.Instance.UnlockedArticle != null)
            {
                Player.Instance.UnlockedArticle.unlocked = true;
            }
        }

        SaveManager.Instance.Save("vandalsSavegame");
        AchievementsManager.GetInstance().UpdateAchievement01();

        int chapterNumber, levelNumber;
        GetLevelNumbers(level, out chapterNumber, out levelNumber);
        AnalyticsManager.GetInstance().LogVictory(firstVictory, chapterNumber, levelNumber, stars, ChaptersManager.Instance.GetAllUnlockedStarsCount(), Time.time - levelStartTime, actionsCount);

        Player.Instance.PlayEndLevelAnim();
        VandalsAudioManager.Instance.PlayJingleVictory();
        CameraManager.Instance.MainCamera.ChangeCameraMode(InfiltrationCamera.CameraModeParameters.CameraMode.Victory);

        StartCoroutine(ShowVictoryCoroutine());
    }

    private IEnumerator ShowVictoryCoroutine()
    {
        // The end level animation plays before the victory screen comes up.
        yield return new WaitForSeconds(victoryHUDDelay);

        HUDInGameManager.Instance.ShowVictoryHUD();
        HUDInGameManager.Instance.VictoryHUD.ShowObjectivesCompleted();
    }

    public void PlayerGetCaught()
    {
        if (gameEnd)
        {
            return;
        }
        gameEnd = true;

        Player.Instance.Defeated();
        CameraManager.Instance.MainCamera.ChangeCameraMode(InfiltrationCamera.CameraModeParameters.CameraMode.Arrested);
        VandalsAudioManager.Instance.PlayJingleDefeat();

        int chapterNumber, levelNumber;
        GetLevelNumbers(ChaptersManager.Instance.CurrentLevel, out chapterNumber, out levelNumber);
        AnalyticsManager.GetInstance().LogGameOver(chapterNumber, levelNumber, Player.Instance.Mov.currentSquare.name);

        HUDInGameManager.Instance.ThrowGameOver();
    }

    /// <summary>
    /// Chapter index and level number (from 1) for analytics; -1 and 0 when no level is set.
    /// </summary>
    private void GetLevelNumbers(ChaptersManager.Level _level, out int _chapterNumber, out int _levelNumber)
    {
        _chapterNumber = -1;
        _levelNumber = 0;
        if (_level == null)
        {
            return;
        }

        ChaptersManager.Chapter chapter = ChaptersManager.Instance.GetLevelChapter(_level);
        _chapterNumber = ChaptersManager.Instance.GetChapterIndex(chapter);
        _levelNumber = chapter.levels.IndexOf(_level) + 1;
    }
    #endregion
}
