/*
 * Represents one board: it holds the grid squares and links, sorts the enemies under its enemies
 * root into cameras, dogs and other enemies, and runs their turns in phases. Each Run...Actions
 * method sets a waiting flag, clears its ended list and tells every member to act. Members report
 * back through the matching ...ActionEnd method. When the number of distinct reporters reaches the
 * group size, the flag drops and the group's end delegate fires, and an empty group ends at once.
 * Grid queries look squares up by integer X and Z, and zone ids come from a flood fill over links
 * that enemies can cross.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[Serializable]
public class Board : MonoBehaviour
{

    #region Serialized Fields
    /// <summary>
    /// Board number, set by Init and ChangeIndex and used as the suffix of the four child root
    /// names.
    /// </summary>
    [SerializeField]
    int index;
    /// <summary>
    /// Serialized so that once the four roots exist, later Init calls reuse them instead of
    /// creating new ones.
    /// </summary>
    [SerializeField]
    bool GOInitialized;
    [SerializeField]
    GameObject enemiesRoot;
    [SerializeField]
    GameObject visualRoot;
    [SerializeField]
    GameObject squaresRoot;
    [SerializeField]
    GameObject linksRoot;
    [SerializeField]
    public Vector2 size = new Vector2(10, 10);
    [SerializeField]
    public List<Square> squaresList = new List<Square>();
    [SerializeField]
    public List<SquareLink> linksList = new List<SquareLink>();

    [SerializeField]
    public Square startSquare;
    [SerializeField]
    public float maxHeightStepWalking = 0.5f;
    [SerializeField]
    public float maxHeightStepJumping = 1f;
    #endregion

    #region Private Fields
    /// <summary>
    /// Alarms registered through AddAlarm, each at most once; their count decides when the alarm
    /// phase ends.
    /// </summary>
    List<IAlarm> alarmsList = new List<IAlarm>();
    /// <summary>
    /// Alarms that have reported the end of their action in the current alarm phase.
    /// </summary>
    List<IAlarm> endedActionAlarmList = new List<IAlarm>();
    bool waitingForAlarmsActions;

    List<Enemy> camerasList = new List<Enemy>();
    /// <summary>
    /// camerasJustTurnOn makes the cameras act once more at the end of the enemy phase;
    /// cameraDisrupted makes each camera phase raise an off alert at camerasDisruptionSquare.
    /// </summary>
    bool camerasJustTurnOn, cameraDisrupted;
    Square camerasDisruptionSquare;
    List<Enemy> endedActionCameraList = new List<Enemy>();
    bool waitingForCamerasActions;

    List<Enemy> dogsList = new List<Enemy>();
    List<Enemy> endedActionDogList = new List<Enemy>();
    bool waitingForDogsActions;

    List<Enemy> enemiesList = new List<Enemy>();
    /// <summary>
    /// Enemies that receive the camera alerts; filled through AddSecurityGuard and kept apart from
    /// the phase lists.
    /// </summary>
    List<Enemy> securityGuardList = new List<Enemy>();
    List<Enemy> endedActionEnemyList = new List<Enemy>();
    bool waitingForEnnemiesActions;

    #endregion

    #region Properties
    public int Index
    {
        get
        {
            return index;
        }
    }
    public GameObject EnemiesRoot
    {
        get
        {
            return enemiesRoot;
        }
    }
    public GameObject VisualRoot
    {
        get
        {
            return visualRoot;
        }
    }
    public GameObject SquaresRoot
    {
        get
        {
            return squaresRoot;
        }
    }
    public GameObject LinksRoot
    {
        get
        {
            return linksRoot;
        }
    }
    public List<Enemy> Enemies
    {
        get
        {
            return enemiesList;
        }
    }
    #endregion

    #region Delegates
    /// <summary>
    /// Phase-end callbacks, invoked when every member of the group has reported, or straight away
    /// when the group is empty.
    /// </summary>
    public delegate void VoidDelegate();
    public VoidDelegate OnAlarmsActionsEnd;
    public VoidDelegate OnCamerasActionsEnd;
    public VoidDelegate OnDogsActionsEnd;
    public VoidDelegate OnEnemiesActionsEnd;
    #endregion

   

    /// <summary>
    /// Marks the start square in the Scene view with an icon drawn 0.4 units above it.
    /// </summary>
    void OnDrawGizmos()
    {
        if (startSquare != null)
            Gizmos.DrawIcon(startSquare.transform.position + new Vector3(0f, 0.4f, 0f), "icon_start.png", false);
    }

    #region At Initialization
    /// <summary>
    /// Stores the index and, only on the first call, creates four empty children as roots for
    /// visuals, squares, enemies and links, each named with the index.
    /// </summary>
    public void Init(int _boardIndex)
    {
        index = _boardIndex;
        if (!GOInitialized)
        {
            visualRoot = new GameObject("BoardVisual_Root_" + _boardIndex);
            visualRoot.transform.parent = this.transform;

            squaresRoot = new GameObject("BoardSquares_Root_" + _boardIndex);
            squaresRoot.transform.parent = this.transform;

            enemiesRoot = new GameObject("Enemies_Root_" + _boardIndex);
            enemiesRoot.transform.parent = this.transform;

            linksRoot = new GameObject("Links_Root_" + _boardIndex);
            linksRoot.transform.parent = this.transform;


            GOInitialized = true;
        }
    }

    /// <summary>
    /// Duplicates are ignored, so a guard gets each camera alert once.
    /// </summary>
    public void AddSecurityGuard(Enemy _security)
    {
        if (!securityGuardList.Contains(_security))
            securityGuardList.Add(_security);
    }
    public void RemoveSecurityGuard(Enemy _security)
    {
        if (securityGuardList.Contains(_security))
            securityGuardList.Remove(_security);
    }

    /// <summary>
    /// Clears any disruption and flags the cameras to act again when the next enemy phase ends (see
    /// EnemiesEndActions).
    /// </summary>
    public void TurnOnCameras()
    {
        cameraDisrupted = false;
        camerasJustTurnOn = true;
    }

    /// <summary>
    /// Records where cameras were disrupted; every camera phase sends an off alert for this square
    /// until TurnOnCameras is called.
    /// </summary>
    public void TurnOffCameras(Square _position)
    {
        cameraDisrupted = true;
        camerasDisruptionSquare = _position;
    }

    /// <summary>
    /// Passes the square a camera saw to every registered security guard.
    /// </summary>
    public void ThrowCameraSeePlayerAlert(Square _position)
    {
        foreach (Enemy security in securityGuardList)
        {
            security.CameraSeeTarget(_position);
        }
    }
    public void ThrowCameraOffAlert(Square _position)
    {
        foreach (Enemy security in securityGuardList)
        {
            security.CameraOffTarget(_position);
        }
    }
    public void ThrowCameraEscapeAlert(Square _position)
    {
        Debug.Log("ThrowCameraEscapeAlert");
        foreach (Enemy security in securityGuardList)
        {
            security.CameraEscapeTarget(_position);
        }
    }

    /// <summary>
    /// Renames the board and its four roots; Init must have run first, since the roots are used
    /// without a null check.
    /// </summary>
    public void ChangeIndex(int _newID)
    {
        index = _newID;
        name = "Board_" + _newID;

        visualRoot.name = "BoardVisual_Root_" + _newID;
        squaresRoot.name = "BoardSquares_Root_" + _newID;
        enemiesRoot.name = "Enemies_Root_" + _newID;
        linksRoot.name = "Links_Root_" + _newID;
    }

    /// <summary>
    /// Finds each enemy's start square by rounding its world x and z, so an enemy at (3.4, 0, 6.6)
    /// starts on square (3, 6). The enemy is initialized before the null check, so one off the grid
    /// gets a null square and only an error is logged.
    /// </summary>
    public void InitEnemies()
    {
        Enemy[] boardEnemies = GetBoardEnemies();
        foreach (Enemy e in boardEnemies)
        {
            int intpositionX = Mathf.RoundToInt(e.transform.position.x);
            int intpositionZ = Mathf.RoundToInt(e.transform.position.z);
            Square startSquare = GetSquareWithCoord(intpositionX, intpositionZ);
            e.Initialize(this, startSquare);
            if (startSquare == null)
                Debug.LogError("No start square for : " + name);
            // Cameras and dogs get their own phase lists; every other type goes to enemiesList.
            if (e.enemyType == Enemy.EnemyType.Camera)
                camerasList.Add(e);
            else if (e.enemyType == Enemy.EnemyType.Dog)
                dogsList.Add(e);
            else
                enemiesList.Add(e);
        }
        // Sight is computed only after all three groups are filled.
        CheckEnemiesSight();
    }

    /// <summary>
    /// Only enemies in enemiesList load meshes; cameras and dogs do not.
    /// </summary>
    public void InitEnemiesMeshes()
    {
        foreach (Enemy e in enemiesList)
        {
            e.LoadMesh();
        }
    }
    #endregion

    #region Getters
    /// <summary>
    /// Linear search over squaresList; gives null when no square has these coordinates and the
    /// first match if several do.
    /// </summary>
    public Square GetSquareWithCoord(int _x, int _z)
    {
        return squaresList.Where(s => s.X == _x && s.Z == _z).FirstOrDefault();
    }

    public Enemy[] GetBoardEnemies()
    {
        // GetComponentsInChildren is called without includeInactive, so enemies on inactive
        // objects are not returned.
        return enemiesRoot.GetComponentsInChildren<Enemy>();
    }

    public void ResetSquareAccessibilityVisual()
    {
        foreach (Square s in squaresList)
        {
            s.SetInteractive(false);
        }
    }

    /// <summary>
    /// Walks up to _range squares in a straight line from _start (Top is +Z, Right +X, Bottom -Z,
    /// Left -X), never including _start. It stops at a missing square, a missing or opaque link, or
    /// a rejected height step, and also right after adding a square that blocks sight or holds an
    /// enemy.
    /// </summary>
    public List<Square> GetVisibleSquares(Square _start, SightDetect.Rotation _direction, int _range)
    {
        List<Square> resultList = new List<Square>();
        Square previousSquare = _start;
        float maxHeight = 0, minHeight = 0;
        // goneUp turns true once the line reaches a square more than 0.1 above _start; after that
        // no downward step is kept.
        bool goneUp = false;
        for (int i = 1; i <= _range; i++)
        {
            int x = 0, z = 0;
            switch (_direction)
            {
                case SightDetect.Rotation.Top:
                    z = i;
                    break;
                case SightDetect.Rotation.Right:
                    x = i;
                    break;
                case SightDetect.Rotation.Bottom:
                    z = -i;
                    break;
                case SightDetect.Rotation.Left:
                    x = -i;
                    break;
            }
            // Each step is offset from _start rather than from the previous square, so the line
            // stays straight.
            Square curSquare = GetSquareWithCoord(_start.X + x, _start.Z + z);
            if (curSquare == null)
                return resultList;
            // The link is looked up from the current square back to the previous one; no link ends
            // the line.
            SquareLink foundLink = curSquare.GetLinkToSquare(previousSquare);
            if (foundLink == null)
                return resultList;
            // curHeightDiff is measured against _start, heightDiff against the previous square.
            float curHeightDiff = curSquare.transform.position.y - _start.transform.position.y;
            float heightDiff = curSquare.transform.position.y - previousSquare.transform.position.y;
            Square toAddSquare = null;
            if (foundLink.IsTransparent)
            {
                // A rise of more than 0.6 from the previous square leaves toAddSquare null, which
                // ends the line.
                if (heightDiff > 0.6f)
                {

                }
                else if (heightDiff < -0.1f)
                {
                    // A drop of more than 0.1 is rejected once the line has gone up. Otherwise it
                    // is kept when under 0.6, and a drop of 0.6 or more is kept only on the first
                    // step: a first step down 1.0 is seen, a second one is not, and a drop of
                    // exactly 0.6 is never kept.
                    if (goneUp)
                    {

                    }
                    else if (heightDiff > -0.6f)
                    {
                        toAddSquare = curSquare;
                    }
                    else if (heightDiff < -0.6f && i == 1)
                    {
                        toAddSquare = curSquare;
                    }
                }
                else if (heightDiff > 0.1f || curHeightDiff < 0.6f)
                {
                    // Steps from -0.1 to 0.6 are kept when they rise by more than 0.1 or the
                    // square is under 0.6 above _start; a flat step on a square 0.6 or more above
                    // _start is rejected.
                    toAddSquare = curSquare;
                }

                if (curHeightDiff > maxHeight)
                    maxHeight = curHeightDiff;
                else if (curHeightDiff < minHeight)
                    minHeight = curHeightDiff;
                // goneUp is set after the current square's test, so it only affects later steps.
                if(!goneUp && curHeightDiff> 0.1f)
                    goneUp = true;
            }
            else
            {
                toAddSquare = null;
            }

            if (toAddSquare != null)
            {
                resultList.Add(toAddSquare);
                // A sight-blocking or enemy-occupied square is itself visible but ends the line.
                if ((toAddSquare.blockSight || toAddSquare.IsEnemyOn))
                    return resultList;
            }
            else return resultList;
            previousSquare = curSquare;
        }
        return resultList;
    }
    #endregion

    #region Enemies actions
    /// <summary>
    /// While cameras are disrupted, guards get an off alert before the cameras act; the phase ends
    /// when every camera has reported, or at once when there are none.
    /// </summary>
    public void RunCamerasActions()
    {
        waitingForCamerasActions = true;
        endedActionCameraList.Clear();
        if (cameraDisrupted)
            ThrowCameraOffAlert(camerasDisruptionSquare);
        foreach (Enemy camera in camerasList)
        {
            camera.DoAction();
        }
        if (camerasList.Count == 0)
            CamerasEndActions();
    }

    /// <summary>
    /// Ignored outside a camera phase and for a camera that already reported, so a repeated report
    /// cannot end the phase early.
    /// </summary>
    public void CameraActionEnd(Enemy _enemy)
    {
        if (waitingForCamerasActions)
        {
            if (!endedActionCameraList.Contains(_enemy))
            {
                endedActionCameraList.Add(_enemy);
                if (endedActionCameraList.Count >= camerasList.Count)
                {
                    CamerasEndActions();
                }
            }
        }
    }

    /// <summary>
    /// The waiting flag is cleared before the callback, so reports arriving after the end are
    /// ignored.
    /// </summary>
    void CamerasEndActions()
    {
        waitingForCamerasActions = false;
        if (OnCamerasActionsEnd != null)
            OnCamerasActionsEnd();
    }



    /// <summary>
    /// Same start-and-count scheme as the camera phase, applied to dogs and without alerts.
    /// </summary>
    public void RunDogsActions()
    {
        waitingForDogsActions = true;
        endedActionDogList.Clear();
        foreach (Enemy dog in dogsList)
        {
            dog.DoAction();
        }
        if (dogsList.Count == 0)
            DogsEndActions();
    }

    public void DogActionEnd(Enemy _enemy)
    {
        if (waitingForDogsActions)
        {
            if (!endedActionDogList.Contains(_enemy))
            {
                endedActionDogList.Add(_enemy);
                if (endedActionDogList.Count >= dogsList.Count)
                {
                    DogsEndActions();
                }
            }
        }
    }

    void DogsEndActions()
    {
        waitingForDogsActions = false;
        if (OnDogsActionsEnd != null)
            OnDogsActionsEnd();
    }



    /// <summary>
    /// Every enemy is reset before the first one acts; the phase ends when each has called
    /// EnemyActionEnd, or at once when there are none.
    /// </summary>
    public void RunEnnemiesActions()
    {
        waitingForEnnemiesActions = true;
        endedActionEnemyList.Clear();

        foreach (Enemy e in enemiesList)
            e.ResetTurn();

        foreach (Enemy e in enemiesList)
        {
            e.DoAction();
        }

        if (enemiesList.Count == 0)
            EnemiesEndActions();
    }

    /// <summary>
    /// Refreshes the sight squares of every enemy, camera and dog.
    /// </summary>
    public void CheckEnemiesSight()
    {
        foreach (Enemy e in enemiesList)
            e.ForceUpdateSightSquares();
        foreach (Enemy e in camerasList)
            e.ForceUpdateSightSquares();
        foreach (Enemy e in dogsList)
            e.ForceUpdateSightSquares();
    }

    public void EnemyActionEnd(Enemy _enemy)
    {
        if (waitingForEnnemiesActions)
        {
            if (!endedActionEnemyList.Contains(_enemy))
            {
                endedActionEnemyList.Add(_enemy);
                if (endedActionEnemyList.Count >= enemiesList.Count)
                {
                    EnemiesEndActions();
                }
            }
        }
    }

    /// <summary>
    /// If TurnOnCameras was called, the cameras act here outside a camera phase, so their
    /// CameraActionEnd reports are ignored unless a camera phase is running; the flag is then
    /// cleared so this happens once.
    /// </summary>
    void EnemiesEndActions()
    {
        waitingForEnnemiesActions = false;
        if (camerasJustTurnOn)
        {
            foreach (Enemy camera in camerasList)
            {
                camera.DoAction();
            }
            camerasJustTurnOn = false;
        }
        if (OnEnemiesActionsEnd != null)
            OnEnemiesActionsEnd();
    }

    /// <summary>
    /// Speed-up reaches only enemiesList, not cameras or dogs.
    /// </summary>
    public void StartSpeedUpEnemiesActions()
    {
        foreach (Enemy e in enemiesList)
        {
            e.StartSpeedUpAction();
        }
    }
    public void StopSpeedUpEnemiesActions()
    {
        foreach (Enemy e in enemiesList)
        {
            e.StopSpeedUpAction();
        }
    }




    #endregion

    #region Alarm actions
    /// <summary>
    /// Duplicates are ignored, so the count that ends the alarm phase matches the distinct alarms.
    /// </summary>
    public void AddAlarm(IAlarm _newAlarm)
    {
        if (!alarmsList.Contains(_newAlarm))
            alarmsList.Add(_newAlarm);
    }

    public void RemoveAlarm(IAlarm _removedAlarm)
    {
        if (alarmsList.Contains(_removedAlarm))
            alarmsList.Remove(_removedAlarm);
    }

    /// <summary>
    /// Alarm phase, using the same start-and-count scheme as the enemy groups; with no alarms
    /// OnAlarmsActionsEnd fires immediately.
    /// </summary>
    public void RunAlarmsActions()
    {
        waitingForAlarmsActions = true;
        endedActionAlarmList.Clear();
        foreach (IAlarm a in alarmsList)
        {
            a.DoAlarmAction();
        }
        if (alarmsList.Count == 0)
            AlarmsEndActions();
    }

    public void AlarmActionEnd(IAlarm _alarm)
    {
        if (waitingForAlarmsActions)
        {
            if (!endedActionAlarmList.Contains(_alarm))
            {
                endedActionAlarmList.Add(_alarm);
                if (endedActionAlarmList.Count >= alarmsList.Count)
                {
                    AlarmsEndActions();
                }
            }
        }
    }

    void AlarmsEndActions()
    {
        waitingForAlarmsActions = false;
        if (OnAlarmsActionsEnd != null)
            OnAlarmsActionsEnd();
    }
    #endregion

    #region Gameplay tools
    /// <summary>
    /// Scans a square of side 2*_range+1 centred on _centralSquare (range 1 gives up to 9 squares,
    /// centre included). A square is kept only if it exists, does not block sight and passes each
    /// enabled filter: ignoreSelf drops the player's square, ignoreEnemies drops enemy squares,
    /// ignoreInvisible drops inactive squares, requiredEnnemi keeps only enemy squares, and a
    /// non-empty zoneIds keeps only those zones.
    /// </summary>
    public List<Square> GetSquaresAround(Square _centralSquare, int _range, bool ignoreSelf = false, bool ignoreEnemies = false, bool ignoreInvisible = true, bool requiredEnnemi = false, params Int16[] zoneIds)
    {
        List<Square> resultList = new List<Square>();
        for (int x = _centralSquare.X - _range; x <= _centralSquare.X + _range; x++)
        {
            for (int z = _centralSquare.Z - _range; z <= _centralSquare.Z + _range; z++)
            {
                Square curSquare = GetSquareWithCoord(x, z);
                if (curSquare != null && (!ignoreSelf || !curSquare.IsPlayerOn) && (!ignoreEnemies || !(curSquare.IsEnemyOn)) && (!ignoreInvisible || curSquare.gameObject.activeInHierarchy) && !curSquare.blockSight && (!requiredEnnemi || curSquare.IsEnemyOn) && (zoneIds.Length == 0 || zoneIds.Contains(curSquare.ZoneId)))
                {
                    resultList.Add(curSquare);
                }
            }
        }
        return resultList;
    }

    /// <summary>
    /// Collects squares in range of each non-camera enemy and dog, skipping player and enemy
    /// squares; a square near several enemies is added several times.
    /// </summary>
    public List<Square> GetSquaresAroundEnemies(int range)
    {
        List<Square> resultList = new List<Square>();
        foreach (Enemy e in enemiesList)
        {
            if (e.enemyType != Enemy.EnemyType.Camera)
                resultList.AddRange(GetSquaresAround(e.Mov.currentSquare, range, true, true));
        }

        foreach (Enemy e in dogsList)
        {
            if (e.enemyType != Enemy.EnemyType.Camera)
                resultList.AddRange(GetSquaresAround(e.Mov.currentSquare, range, true, true));
        }

        return resultList;
    }

    /// <summary>
    /// Returns false unless the squares share X or Z, then checks each consecutive pair between
    /// them. Each square must exist and be joined to the previous one by a transparent link, and a
    /// height change over 0.6 fails only when _startSquare is lower than the higher square of the
    /// pair. Identical squares return true, since the loop does not run.
    /// </summary>
    public bool AreSquaresAlignedAndVisibles(Square _startSquare, Square _endSquare)
    {
        if (_startSquare.X != _endSquare.X && _startSquare.Z != _endSquare.Z)
            return false;

        Square previousSquare = _startSquare;
        bool alignedOnZ;
        int start, stop;
        if (_startSquare.X == _endSquare.X)
        {
            alignedOnZ = true;
            // The walk always goes toward higher coordinates, so it starts from the lower end:
            // from Z=5 to Z=2 it starts at Z=2 and checks Z=3, 4, 5.
            if (_startSquare.Z > _endSquare.Z)
                previousSquare = _endSquare;
            start = Mathf.Min(_startSquare.Z, _endSquare.Z) + 1;
            stop = Mathf.Max(_startSquare.Z, _endSquare.Z);
        }
        else
        {
            alignedOnZ = false;
            if (_startSquare.X > _endSquare.X)
                previousSquare = _endSquare;
            start = Mathf.Min(_startSquare.X, _endSquare.X) + 1;
            stop = Mathf.Max(_startSquare.X, _endSquare.X);
        }

        for (int i = start; i <= stop; i++)
        {
            Square curSquare = null;
            if (alignedOnZ)
            {
                curSquare = GetSquareWithCoord(_startSquare.X, i);
            }
            else
            {
                curSquare = GetSquareWithCoord(i, _startSquare.Z);
            }
            if (curSquare == null || previousSquare.GetLinkToSquare(curSquare) == null || !previousSquare.GetLinkToSquare(curSquare).IsTransparent || (Mathf.Abs(previousSquare.transform.position.y - curSquare.transform.position.y) > 0.6f && _startSquare.transform.position.y < Mathf.Max(previousSquare.transform.position.y, curSquare.transform.position.y)))
                return false;
            previousSquare = curSquare;
        }
        return true;
    }

    /// <summary>
    /// Distinct zone ids of the squares under enemies in enemiesList; cameras and dogs are not
    /// counted.
    /// </summary>
    public Int16[] GetOccupedZonesIds()
    {
        List<Int16> zoneIds = new List<Int16>();
        foreach (Enemy e in enemiesList)
        {
            Int16 zone = e.Mov.currentSquare.ZoneId;
            if (!zoneIds.Contains(zone))
                zoneIds.Add(zone);
        }
        return zoneIds.ToArray();
    }
    #endregion

    #region Setters
    /// <summary>
    /// Only enemies that are chasing and currently see the player get the new destination.
    /// </summary>
    public void ForceChaseSquareToChasingEnnemies(Square _chaseDestination, bool _vanish)
    {
        List<Enemy> EnnemiesOnChaseToSetUp = enemiesList.Where(e => e.mode == Enemy.IAMode.Chasing && e.SeePlayer == true).ToList();
        if (EnnemiesOnChaseToSetUp != null)
        {
            foreach (Enemy e in EnnemiesOnChaseToSetUp)
            {
                e.SetChaseDestinationSquare(_chaseDestination, true, _vanish);
            }
        }
    }
    #endregion

    #region Squares zone assignment


    /// <summary>
    /// Resets every zone to -1, then floods from each unassigned square, so each connected group
    /// gets the next id from 0; two groups with no Everyone or Enemies link between them get ids 0
    /// and 1.
    /// </summary>
    public void UpdateSquaresZones()
    {
        foreach (Square s in squaresList)
        {
            s.ZoneId = -1;
        }
        Int16 zoneId = 0;
        foreach (Square s in squaresList)
        {
            if (s.ZoneId < 0)
            {
                if (SetZoneToSquareRecursively(s, zoneId))
                    zoneId++;
            }
        }
    }

    /// <summary>
    /// Depth-first flood that assigns the id and then follows links that enemies can cross
    /// (Everyone or Enemies); an already assigned square returns false, which stops the recursion
    /// there.
    /// </summary>
    private bool SetZoneToSquareRecursively(Square _square, Int16 _zoneId)
    {
        if (_square.ZoneId > -1)
            return false;

        _square.ZoneId = _zoneId;
        foreach (SquareLink l in _square.neighbours)
        {
            if (l.Traversability == SquareLink.TraversabilityOptions.Everyone || l.Traversability == SquareLink.TraversabilityOptions.Enemies)
            {
                SetZoneToSquareRecursively(l.GetDestinationSquare(_square), _zoneId);
            }
        }
        return true;
    }

    #endregion
}
