/*
 * Models one board cell: its grid coordinates, its links to neighbouring cells, traversability and
 * who stands on it. Enemy sight reaches it through WatchedByEnemy, SwitchDirection and
 * NoMoreWatchedByEnemy. These keep one WatchingEnemy entry per enemy and set targets on four
 * shader cursors, which Update then eases into the visual material each frame. Enemy focus is
 * counted in a list, and a pooled warning marker is shown while at least one enemy focuses the
 * square. Player entry and exit run the attached SquareElement actions. When several units head
 * for the square, SetDestinationPosition spreads them on a circle around its centre.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[System.Serializable]
public class Square : MonoBehaviour {

    #region Members

    public bool debug;//called by its editor

    [Header("Coordinates")]

    //Coordinates position of the square
    [SerializeField] private int x;
    [SerializeField] private int z;

    /// <summary>
    /// Read-only from outside; only Initialize writes x and z.
    /// </summary>
    public int X
    {
        get { return x; }
    }
    public int Z
    {
        get { return z; }
    }


    [Header("Enemy zone")]
    //Used to determine GOOD Paths
    public short ZoneId;

    [Header("Visual")]

    [SerializeField] public MeshRenderer visualGO;

    /// <summary>
    /// Outline toggled by SetInteractive; Awake gives it the accessible-outline material.
    /// </summary>
    [SerializeField] private MeshRenderer contourGO;

    [Header("Pathfinding infos")]

    //All the links with neighbours squares
    [SerializeField] public List<SquareLink> neighbours;
    //Cost to reach this square from a link
    [SerializeField] public int traversalCost;
    //Can this square be used for the pathfinding algorithm
    [SerializeField] public bool isTraversable;

    [Header("Sight impact")]

    //if the square not on opened by default
    [SerializeField] public bool blockSight;

    //Is an ennemy is standing on this square ?
    [SerializeField] private bool isEnemyOn;
    [SerializeField] private bool isPlayerOn;

    public bool IsEnemyOn
    {
        get { return isEnemyOn; }
    }
    /// <summary>
    /// The public field and the property expose the same list. EnemyComeIn refuses duplicates, and
    /// isEnemyOn stays true while the list is non-empty.
    /// </summary>
    public List<Enemy> enemiesOnList = new List<Enemy>();

    public List<Enemy> EnemiesOnList
    {
        get { return enemiesOnList; }
    }

    public bool IsPlayerOn
    {
        get { return isPlayerOn; }
    }

    #region Watching
    /// <summary>
    /// OnSquareWatched fires only when an enemy starts watching from a direction no other watcher
    /// covers. OnSquareNoMoreWatched fires when the last watcher is removed.
    /// </summary>
    public VoidDelegate OnSquareWatched;
    public VoidDelegate OnSquareNoMoreWatched;

    /// <summary>
    /// Holds one entry per enemy, with its watch direction, alerted flag and distance to that
    /// enemy.
    /// </summary>
    private List<WatchingEnemy> watchingEnemies = new List<WatchingEnemy>();

    public bool IsWatchedByAlertedEnemy
    {
        get { return WatchingEnemy.HasAlertedEnemy(watchingEnemies); }
    }

    public bool IsWatchedByEnemy
    {
        get { return watchingEnemies.Count > 0; }
    }

    public List<WatchingEnemy> WatchingEnemies
    {
        get { return watchingEnemies; }
    }

    [System.Serializable]
    public delegate void VoidDelegate();

    #endregion

    #region Focus

    /// <summary>
    /// Kept true while focusingEnemiesList is non-empty.
    /// </summary>
    private bool isFocusedByEnemy;

    public bool IsFocusedByEnemy
    {
        get { return isFocusedByEnemy; }
    }
    #endregion

    //Actions to complete when the player stand on this square
    [Header("Actions")]
    public SquareElement[] squareActions;
    public SquareElement squareEnemiesAction, squareEnemiesAutoAction;

    //Debug selection
    [Header("Editor")]
    [SerializeField]
    public bool editionLocked;

    private Collider myCollider;

    private bool isInteractive;

    #endregion

    #region Positionnement

    [Header("Positionnement")]
    public float rayonPositionnement = 0.3f;
    /// <summary>
    /// Maps each unit heading to this square to the point it was assigned around the centre.
    /// </summary>
    private Dictionary<MoveOnBoard, Vector3> dicPositionnement = new Dictionary<MoveOnBoard, Vector3>();

    #endregion

    /// <summary>
    /// Relies on BoardVisualsManager.Instance being available when the square wakes.
    /// </summary>
    void Awake()
    {
        myCollider = GetComponent<Collider>();

        contourGO.material = BoardVisualsManager.Instance.squareAccessibleOutline;

        // Hides a marker only if currentIAWarning already references one; otherwise this does
        // nothing.
        HideIATarget();
    }

    #region Init

    #region Init
    /// <summary>
    /// Initialize managers
    /// </summary>
    public void Initialize(int _x, int _z)
    {
        x = _x;
        z = _z;

        // Occupancy flags are cleared, but enemiesOnList and watchers are left as they are.
        traversalCost = 1;

        isTraversable = true;

        isEnemyOn = false;
        isPlayerOn = false;
    }
    #endregion

    //Add an action to this square
    public void AddAction(SquareElement _element)
    {
        // Rebuilds the array with one more slot. squareActions must not be null, or the List
        // constructor throws ArgumentNullException.
        List<SquareElement> tempList = new List<SquareElement>(squareActions);
        tempList.Add(_element);
        squareActions = tempList.ToArray();
    }

    #region Reset Methods

    /// <summary>
    /// Reset alll managers apply on Retry
    /// </summary>
    public void Reset()
    {
        // Locked squares keep their edited state across a retry. Occupancy, watchers and focus are
        // not touched here.
        if (!editionLocked)
        {
            //Active the square
            gameObject.SetActive(true);

            //Make sure this square is at default height
            Vector3 temp = transform.position;
            // Drops the square back to ground height whatever it was raised or lowered to.
            temp.y = 0;
            this.transform.position = temp;

            this.isTraversable = true;
            traversalCost = 1;
        }
    }
    #endregion

    #endregion

    #region Update
    void Start()
    {

    }

    void Update()
    {
        // UpdateValue returns true when the cursor moved this frame; only then is the shader
        // property named by _cursor rewritten.
        foreach (ShaderFOVCursor _cursor in m_cursors)
        {
            if (_cursor.UpdateValue())
            {
                this.visualGO.material.SetFloat(_cursor._cursor, _cursor._currentValue);
            }
        }
    }

    #region External Methods
    #region Enemy methods

    public void EnemyComeIn(Enemy _enemy)
    {
        // The flag is set even when the enemy is already listed; a duplicate is only logged, never
        // added twice.
        isEnemyOn = true;

        if (!enemiesOnList.Contains(_enemy))
        {
            enemiesOnList.Add(_enemy);
        }
        else
        {
            Debug.LogError("L'IA actuelle est déjà présente sur la case " + this.name + " il y a surement un soucis de double déplacement !");
        }
    }

    public void EnemyComeOut(Enemy _enemy)
    {
        // Removing an enemy that is not listed changes nothing. The flag clears only once no enemy
        // remains.
        this.enemiesOnList.Remove(_enemy);


        if (enemiesOnList.Count <= 0)
        {
            isEnemyOn = false;
        }
    }
    #endregion

    #region Player methods

    /// <summary>
    /// Appelle la méthode d'action <see cref="SquareElement.DoActionEnter"/> si la case est marquée isTraversable
    /// </summary>
    public void PlayerComeIn(bool _doAction)
    {
        // Passing false lets a player be placed on the square without triggering its ENTER
        // actions.
        isPlayerOn = true;

        if (_doAction)
        {
            DoActions(SquareElementAction.ENTER);
        }
    }
    public void PlayerComeOut()
    {
        isPlayerOn = false;

        // ShowIATarget does nothing if a marker is already up, so this only restores one that was
        // hidden while the square stayed focused.
        if (IsFocusedByEnemy)
        {
            ShowIATarget();
        }

        // EXIT reaches every action, active or not; see DoActions.
        DoActions(SquareElementAction.EXIT);
    }
    #endregion

    public void WatchedByEnemy(Enemy _enemy, bool _alerted, SightDetect.Rotation _direction, int distance)
    {
        // Both lookups run before this enemy's entry is touched. So isFirstTimeSeen is false if
        // any entry, this enemy's old one included, already covers the direction.
        var watchingEnemy = WatchingEnemy.GetWatchingEnemyFromList(watchingEnemies, _enemy);
        var isFirstTimeSeen = !WatchingEnemy.HasEnemyWatchingFromDirection(watchingEnemies, _direction);

        if (watchingEnemy == null)
        {
            watchingEnemy = new WatchingEnemy(_enemy);
            watchingEnemies.Add(watchingEnemy);
        }
        else if (watchingEnemy._watchDirection != _direction)
        {
            // SwitchDirection moves the cursors instantly; the fields are then overwritten below
            // with the same direction.
            SwitchDirection(_enemy, _direction);
        }

        watchingEnemy._isAlerted = _alerted;
        watchingEnemy._watchDirection = _direction;
        watchingEnemy._distance = distance;

        // Any alerted watcher makes the whole square show the alerted colour.
        visualGO.material.SetColor("_SecondColor", WatchingEnemy.HasAlertedEnemy(watchingEnemies) ? BoardVisualsManager.Instance.alertedColor : BoardVisualsManager.Instance.passiveColor);

        //Ne rien faire si l'ennemi la voyait déjà
        if (!isFirstTimeSeen)
            return;

        float squarePropagationDuration = ShaderFOVCursor.GetSquarePropagationDuration(_enemy.Sight);
        float linkPropagationDuration = ShaderFOVCursor.GetLinkPropagationDuration(_enemy.Sight);

        // The delay lets the sight wave reach this square along the links first. With link 0.1 and
        // square 0.2: distance 1 gives 0.1, and distance 3 gives 0.1 + (0.1 + 0.2) × 2 = 0.7.
        float propagationDelay = distance == 1 ? 
            linkPropagationDuration
            : linkPropagationDuration + (linkPropagationDuration + squarePropagationDuration) * (distance - 1);

        SetCursorTarget(watchingEnemy._watchDirection, true, squarePropagationDuration, propagationDelay);

        if (OnSquareWatched != null)
            OnSquareWatched();
    }

    /// <summary>
    /// The enemy is expected to be currently watching this square; its entry is read and removed.
    /// </summary>
    public void NoMoreWatchedByEnemy(Enemy _enemy)
    {
        WatchingEnemy watchingEnemy = WatchingEnemy.GetWatchingEnemyFromList(watchingEnemies, _enemy);

        watchingEnemies.Remove(watchingEnemy);

        if (!WatchingEnemy.HasAlertedEnemy(watchingEnemies))
        {
            visualGO.material.SetColor("_SecondColor", BoardVisualsManager.Instance.passiveColor);
        }

        // The cursor retracts only if no remaining watcher looks from that direction.
        if (!WatchingEnemy.HasEnemyWatchingFromDirection(watchingEnemies, watchingEnemy._watchDirection))
        {
            float squarePropagationDuration = ShaderFOVCursor.GetSquarePropagationDuration(_enemy.Sight);
            float linkPropagationDuration = ShaderFOVCursor.GetLinkPropagationDuration(_enemy.Sight);
            
            // Farther squares retract first. With MaxSightDistance 4, link 0.1 and square 0.2:
            // distance 4 gives delay 0, and distance 1 gives 0.3 × 3 = 0.9.
            float propagationDelay = (linkPropagationDuration + squarePropagationDuration) * (_enemy.Sight.MaxSightDistance - watchingEnemy._distance);

            SetCursorTarget(watchingEnemy._watchDirection, false, squarePropagationDuration, propagationDelay);
        }

        if (watchingEnemies.Count <= 0 && OnSquareNoMoreWatched != null)
            OnSquareNoMoreWatched();
    }

    /// <summary>
    /// The entry is removed first so the direction check below only sees other enemies. Both cursor
    /// changes use zero duration and delay, so they apply at once.
    /// </summary>
    public void SwitchDirection(Enemy _enemy, SightDetect.Rotation _newDirection)
    {
        WatchingEnemy watchingEnemy = WatchingEnemy.GetWatchingEnemyFromList(watchingEnemies, _enemy);

        watchingEnemies.Remove(watchingEnemy);

        if (!WatchingEnemy.HasEnemyWatchingFromDirection(watchingEnemies, watchingEnemy._watchDirection))
        {
            SetCursorTarget(watchingEnemy._watchDirection, false, 0, 0);
        }

        SetCursorTarget(_newDirection, true, 0, 0);

        watchingEnemy._watchDirection = _newDirection;
        watchingEnemies.Add(watchingEnemy);
    }

    /// <summary>
    /// Starting values equal each cursor's "not seen" target from SetCursorTarget. Up and Right
    /// start at highest, Left and Down at lowest.
    /// </summary>
    private ShaderFOVCursor[] m_cursors = {
        new ShaderFOVCursor("_UpCursor", ShaderFOVCursor.CURSOR_HIGHEST_VALUE, 0.1f),
        new ShaderFOVCursor("_RightCursor", ShaderFOVCursor.CURSOR_HIGHEST_VALUE, 0.1f),
        new ShaderFOVCursor("_LeftCursor", ShaderFOVCursor.CURSOR_LOWEST_VALUE, 0.1f),
        new ShaderFOVCursor("_DownCursor", ShaderFOVCursor.CURSOR_LOWEST_VALUE, 0.1f)};

    /// <summary>
    /// Each direction drives the cursor named for the opposite side: Bottom→_UpCursor,
    /// Left→_RightCursor, Right→_LeftCursor, Top→_DownCursor. Any other value falls through with
    /// index 0 and target 0.
    /// </summary>
    public void SetCursorTarget(SightDetect.Rotation direction, bool seen, float duration, float reactionDelay)
    {
        int cursorIndex = 0;
        float cursorTarget = 0;

        switch(direction)
        {
            case SightDetect.Rotation.Bottom:
                cursorIndex = 0;
                cursorTarget = seen ? ShaderFOVCursor.CURSOR_LOWEST_VALUE : ShaderFOVCursor.CURSOR_HIGHEST_VALUE;
                break;
            case SightDetect.Rotation.Left:
                cursorIndex = 1;
                cursorTarget = seen ? ShaderFOVCursor.CURSOR_LOWEST_VALUE : ShaderFOVCursor.CURSOR_HIGHEST_VALUE;
                break;
            case SightDetect.Rotation.Right:
                cursorIndex = 2;
                cursorTarget = seen ? ShaderFOVCursor.CURSOR_HIGHEST_VALUE : ShaderFOVCursor.CURSOR_LOWEST_VALUE;
                break;
            case SightDetect.Rotation.Top:
                cursorIndex = 3;
                cursorTarget = seen ? ShaderFOVCursor.CURSOR_HIGHEST_VALUE : ShaderFOVCursor.CURSOR_LOWEST_VALUE;
                break;
        }

        m_cursors[cursorIndex].SetTarget(cursorTarget, duration, reactionDelay);

        // With no duration and no delay, the value is written to the material now rather than
        // waiting for the next Update.
        if (duration == 0 && reactionDelay == 0)
        {
            visualGO.material.SetFloat(m_cursors[cursorIndex]._cursor, m_cursors[cursorIndex]._currentValue);
        }
    }

    /// <summary>
    /// Have to be called from a Mouse Over event at start and on End
    /// </summary>
    /// <param name="interactive"></param>
    public void SetInteractive(bool interactive)
    {
        isInteractive = interactive;

        // isInteractive is stored regardless; the outline only follows it while move possibilities
        // are shown.
        if (BoardVisualsManager.Instance.showMovePossibilities)
            contourGO.gameObject.SetActive(interactive);
    }

    /// <summary>
    /// Gets the link to a square
    /// </summary>
    public SquareLink GetLinkToSquare(Square _dest)
    {
        // Links are matched in either orientation; returns null when the two squares share no
        // link.
        return neighbours.Where(l => (l.startSquare == this && l.endSquare == _dest) || (l.startSquare == _dest && l.endSquare == this)).FirstOrDefault();
    }

    public bool IsSquareAccessibleForPlayer(Square _square)
    {
        // Needs a link open to the player (Player or Everyone) and a traversable destination; this
        // square's own traversability is not checked.
        SquareLink link = GetLinkToSquare(_square);

        if (link != null)
        {
            if (link.Traversability == SquareLink.TraversabilityOptions.Player || link.Traversability == SquareLink.TraversabilityOptions.Everyone)
            {
                if (_square.isTraversable)
                    return true;
            }
        }
        return false;
    }

    public ActionsPool.Action.ActionType GetMoveActionFromSquareNearby(Square _square)
    {
        SquareLink link = GetLinkToSquare(_square);

        if (link != null)
        {
            // X is tested before Z, so any X difference decides the move. For example, (2,3) to
            // (2,4) gives dir (0,1) → MoveTop. No link, or identical coordinates, gives None.
            Vector2 dir = new Vector2(_square.X - X, _square.Z - Z);

            if (dir.x < 0)
                return ActionsPool.Action.ActionType.MoveLeft;
            else if (dir.x > 0)
                return ActionsPool.Action.ActionType.MoveRight;

            if (dir.y < 0)
                return ActionsPool.Action.ActionType.MoveBottom;
            else if (dir.y > 0)
                return ActionsPool.Action.ActionType.MoveTop;
        }

        return ActionsPool.Action.ActionType.None;
    }

    /// <summary>
    /// When the playes is detected by an ennemi, his position is focused 
    /// </summary>
    /// <param name="_enemy"></param>
    #region indicator

    public GameObject currentIAWarning;

    private List<Enemy> focusingEnemiesList = new List<Enemy>();

    public bool IsEnemyChasingOnThisSquare()
    {
        // True if any enemy standing here is in Chasing mode.
        foreach (Enemy _enemy in enemiesOnList)
        {
            if (_enemy.mode == Enemy.IAMode.Chasing)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsEnemyStandingOnThisSquare()
    {
        foreach (Enemy _enemy in enemiesOnList)
        {
            // Counts only enemies in Base mode that are also Static movers.
            if (_enemy.mode == Enemy.IAMode.Base && _enemy.moveType == Enemy.MoveType.Static)
            {
                return true;
            }
        }
        return false;
    }

    public void FocusedByEnemy(Enemy _enemy)
    {
        isFocusedByEnemy = true;

        // Each enemy is counted once, so NoMoreFocusedByEnemy from that enemy removes its whole
        // share.
        if (!focusingEnemiesList.Contains(_enemy))
        {
            focusingEnemiesList.Add(_enemy);
        }

        ShowIATarget();
    }

    public void NoMoreFocusedByEnemy(Enemy _enemy)
    {
        // Removing an enemy that is not focusing changes nothing. The marker goes away only when
        // the last focusing enemy leaves.
        focusingEnemiesList.Remove(_enemy);

        if (focusingEnemiesList.Count <= 0)
        {
            HideIATarget();
            isFocusedByEnemy = false;
        }
    }

    private void ShowIATarget()
    {
        // At most one marker per square; a second request while one is shown is ignored.
        if (currentIAWarning == null)
        {
            // The field is assigned after the marker has been set up.
            GameObject warning = IAWarningPool.instance.GetIAWarning();

            // Lifted 0.01 so the marker sits just above the square surface.
            warning.transform.position = transform.position + new Vector3(0, 0.01f, 0);

            warning.GetComponent<Animator>().SetTrigger("Show");

            currentIAWarning = warning;
        }
    }

    private void HideIATarget()
    {
        if (currentIAWarning != null)
        {
            // The marker is handed back to the pool after its hide animation, inside the
            // coroutine.
            StartCoroutine(HiddingTarget());
        }
    }

    /// <summary>
    /// Frees the slot at once, so the square focused again takes a new marker, and waits for the
    /// hide animation before returning the marker to the pool.
    /// </summary>
    private IEnumerator HiddingTarget()
    {
        // The field is freed before the wait.
        GameObject warning = currentIAWarning;
        currentIAWarning = null;
        warning.GetComponent<Animator>().SetTrigger("Hide");

        // Gives the Hide animation a second before the marker goes back to the pool.
        yield return new WaitForSeconds(1f);

        IAWarningPool.instance.PushBackIAWarning(warning);
    }
    #endregion

    //Called by ennemies manager in two cases :
    // End of an action, try to reset alert
    // Single player action string to hide an ennemi target
    /// <summary>
    /// Stop an ennemi focus.
    /// </summary>
    public void ForceHiddingIATarget()
    {
        // Hides the marker but leaves the focus list and flag unchanged, so PlayerComeOut can show
        // it again while the square is still focused.
        HideIATarget();
    }
    #endregion

    #region Internal Methods

    //Get all the squares around a center square, depending on depth needed;
    //The tricks is using an _squareList, filled during the first call. This list will record all square added to our list.
    public static List<Square> RecursevilyGetSquaresAround(Square _centralSquare, int _depth, int _currentDepth, List<Square> _squareList)
    {
        // _squareList is a visited set shared by every recursive call; the caller passes it in,
        // empty or pre-filled. A neighbour is added the first time it is seen and expanded only
        // while _currentDepth < _depth. With _depth 0 and _currentDepth 0, the result is the
        // centre plus its direct neighbours.
        List<Square> neighbouringSquares = new List<Square>();

        if (!_squareList.Contains(_centralSquare))
        {
            neighbouringSquares.Add(_centralSquare);
            _squareList.Add(_centralSquare);
        }

        foreach (SquareLink link in _centralSquare.neighbours)
        {
            Square sq = link.GetDestinationSquare(_centralSquare);
            if (!_squareList.Contains(sq))
            {
                neighbouringSquares.Add(sq);
                _squareList.Add(sq);

                if (_currentDepth < _depth)
                {
                    neighbouringSquares.AddRange(RecursevilyGetSquaresAround(sq, _depth, _currentDepth + 1, _squareList));
                }
            }
        }
        return neighbouringSquares;
    }
    #endregion 

    #region Square Actions
    /// <summary>
    /// When a player is coming into a square, make the different actions reachable from that square
    /// shoudl be DoAction by itslef
    /// </summary>

    public enum SquareElementAction
    {
        /// <summary>
        /// Selects which SquareElement callback DoActions invokes.
        /// </summary>
        ENTER, EXIT, UPDATE, MOVETO
    }

    public void DoActions(SquareElementAction _type)
    {
        // squareActions must not be null.
        if (squareActions.Length > 0)
        {
            for (int i = 0; i < squareActions.Length; i++)
            {
                // Inactive actions are skipped for every type except EXIT, so an action can clean
                // up on exit even after being deactivated.
                if (!squareActions[i].IsActionActive && _type != SquareElementAction.EXIT)
                    continue;


                switch (_type)
                {
                case SquareElementAction.MOVETO:
                    squareActions[i].DoActionMoveTo();
                    break;
                case SquareElementAction.ENTER:
                    squareActions[i].DoActionEnter();
                    break;
                case SquareElementAction.EXIT:
                    squareActions[i].DoActionExit();
                    break;
                case SquareElementAction.UPDATE:
                    squareActions[i].DoActionUpdate();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Ignores IsActionActive; only actions flagged activatedByLure are entered.
    /// </summary>
    public void DoLureActions()
    {
        if (squareActions.Length > 0)
        {
            for (int i = 0; i < squareActions.Length; i++)
            {
                if (squareActions[i].activatedByLure)
                    squareActions[i].DoActionEnter();
            }
        }
    }

    /// <summary>
    /// Returns the first accessible square from this square
    /// </summary>
    public Square GetFirstAccessibleNeightbourgSquare()
    {
        for (int i = 0; i < neighbours.Count; i++)
        {
            // Writes each inspected link's enabled flag as a side effect. Links after the first
            // accessible one are left untouched, and the destination square's traversability is
            // not checked.
            bool active = neighbours[i].Traversability == SquareLink.TraversabilityOptions.Everyone || neighbours[i].Traversability == SquareLink.TraversabilityOptions.Player;
            neighbours[i].enabled = active;
            if (active)
            {
                return neighbours[i].GetDestinationSquare(this);
            }
        }
        return null;

    }

    public bool PreventEndTurn()
    {
        for (int i = 0; i < squareActions.Length; i++)
        {
            // Only active actions can hold the turn open.
            if (squareActions[i].IsActionActive && squareActions[i].DoesPreventEndOfTurn())
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region Positionnement

    public Vector3 SetDestinationPosition(MoveOnBoard _mov)
    {
        // Counts the slots needed: the units already placed plus _mov if it is new.
        int unitCount = dicPositionnement.Count;

        if (!dicPositionnement.Keys.Contains(_mov))
        {
            unitCount += 1;
        }

        if (unitCount == 1)
        {
            // A lone unit stands at the centre.
            AddUnitPosition(_mov, transform.position);
        }
        else
        {
            // Integer division before conversion. For example, three units give 120, so slots at
            // 0°, 120° and 240° on a circle of radius rayonPositionnement.
            float angleInDegree = 360 / unitCount;

            List<Vector3> listPos = new List<Vector3>();

            for (float angle = 0; angle < 360; angle += angleInDegree)
            {
                Vector3 newPos = new Vector3(transform.position.x + rayonPositionnement * Mathf.Cos(angle * Mathf.PI / 180), transform.position.y, transform.position.z + rayonPositionnement * Mathf.Sin(angle * Mathf.PI / 180));
                listPos.Add(newPos);
            }

            List<MoveOnBoard> listMovs = dicPositionnement.Keys.ToList();

            if (!listMovs.Contains(_mov))
            {
                listMovs.Add(_mov);
            }

            // Each slot, in angle order, goes to the nearest still-unassigned unit by its current
            // transform position, so units move the least distance.
            foreach (Vector3 pos in listPos)
            {
                MoveOnBoard mov = GetNearestUnitFromPositon(pos, listMovs);

                if (mov != null)
                {
                    AddUnitPosition(mov, pos);
                    listMovs.Remove(mov);
                }
            }
        }

        // Enemies already on the square are told to move to their possibly new offsets.
        foreach (Enemy en in EnemiesOnList)
        {
            en.Mov.StartApplyOffset();
        }

        return dicPositionnement[_mov];
    }

    private MoveOnBoard GetNearestUnitFromPositon(Vector3 _position, List<MoveOnBoard> _movList)
    {
        if (_movList.Count > 0)
        {
            // Linear scan; on equal distances the earlier unit in the list wins.
            float nearestDist = Vector3.Distance(_position, _movList[0].transform.position);

            MoveOnBoard nearestMOB = _movList[0];

            for (int i = 1; i < _movList.Count; ++i)
            {
                float tempDist = Vector3.Distance(_position, _movList[i].transform.position);

                if (tempDist < nearestDist)
                {
                    nearestDist = tempDist;
                    nearestMOB = _movList[i];
                }
            }

            return nearestMOB;
        }
        else
        {
            Debug.LogError("_movList is empty...");
            return null;
        }
    }

    private void AddUnitPosition(MoveOnBoard _mov, Vector3 _position)
    {
        // Inserts or overwrites the unit's slot.
        if (!dicPositionnement.ContainsKey(_mov))
        {
            dicPositionnement.Add(_mov, _position);
        }
        else
        {
            dicPositionnement[_mov] = _position;
        }
    }

    public void RemoveDestinationPosition(MoveOnBoard _mov)
    {
        if (dicPositionnement.ContainsKey(_mov))
        {
            dicPositionnement.Remove(_mov);

            if (dicPositionnement.Count > 0)
            {
                // Re-lays out the remaining units. The key passed is already present, so the slot
                // count equals what remains, and a single survivor returns to the centre.
                SetDestinationPosition(dicPositionnement.First().Key);
            }
        }
    }

    #endregion

    public Vector3 GetDestinationPosition(MoveOnBoard _mov)
    {
        if (dicPositionnement.ContainsKey(_mov))
        {
            return dicPositionnement[_mov];
        }
        else
        {
            // A unit with no assigned slot gets the square's centre.
            return transform.position;
        }
    }

    private void OnDrawGizmos()
    {
        // Editor-only marker showing that the square carries actions.
        if (squareActions != null && squareActions.Length > 0)
        {
            Gizmos.DrawIcon(this.transform.position + new Vector3(0f, 0.2f, 0f), "Trigger Gizmo.png", false);
        }
    }

    #region LureBullet

    public bool ContainHidingPlace()
    {
        // Searches this object and its children for a HideOutElement component. ContainsHiding
        // looks only in squareActions.
        if (GetComponentInChildren<HideOutElement>())
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Retourne true si la case est visible et que la lure bullet ne passe pas au travers d'un mur ou autre
    /// </summary>
    /// <returns></returns>
    public bool IsSquareAdjacentAndVisible(Square _square)
    {
        foreach (SquareLink link in neighbours)
        {
            // Only transparent links count, and the link may have _square at either end.
            if (link.IsTransparent)
            {
                if (link.startSquare == _square || link.endSquare == _square)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public Square GetNearestAdjacentSquare(Vector3 _pos)
    {
        Debug.Log("GetNearestAdjacentSquare => " + this.name);
        // Distances are compared on the ground plane by zeroing every height.
        _pos.y = 0;
        Square sq = null;
        float minDist = 99999;
        foreach (SquareLink link in neighbours)
        {
            // Picks whichever end of the link is not this square.
            if (link.startSquare != this)
            {
                Vector3 pos = link.startSquare.transform.position;
                pos.y = 0;
                if (Vector3.Distance(pos, _pos) < minDist)
                {
                    minDist = Vector3.Distance(pos, _pos);
                    sq = link.startSquare;
                }
            }
            else
            {
                Vector3 pos = link.endSquare.transform.position;
                pos.y = 0;
                if (Vector3.Distance(pos, _pos) < minDist)
                {
                    minDist = Vector3.Distance(pos, _pos);
                    sq = link.endSquare;
                }
            }
        }
        Debug.Log("Found => " + sq.name);
        return sq;
    }
    #endregion
   
    public bool ContainsManhole()
    {
        // Matches the exact type only, so subclasses of ManholeAction are not counted; the same
        // holds for the checks below.
        if (squareActions.Where(a => a.GetType() == typeof(ManholeAction)).Count() == 0)
        {
            return false;
        }

        return true;
    }

    public bool ContainsHiding()
    {
        if (squareActions.Where(a => a.GetType() == typeof(HideOutElement)).Count() == 0)
        {
            return false;
        }

        return true;
    }

    public bool ContainsLaser()
    {
        if (squareActions.Where(a => a.GetType() == typeof(LaserSquare)).Count() == 0)
        {
            return false;
        }

        return true;
    }

    public bool ContainsActiveExit()
    {
        // Only the first ExitSquare in the array is checked for Activated.
        SquareElement exit = squareActions.Where(a => a.GetType() == typeof(ExitSquare)).FirstOrDefault();

        if (exit != null && ((ExitSquare)exit).Activated)
        {
            return true;
        }

        return false;
    }

    public bool ContainsCutGrilling()
    {
        if (squareActions.Where(a => a.GetType() == typeof(CutFenceSquare)).Count() == 0)
        {
            return false;
        }

        return true;
    }
}
#endregion
