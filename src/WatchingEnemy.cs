/*
 * A record of one enemy watching something: whether it is alerted, how far away it is and which
 * board direction it watches from. Static helpers scan a list of these records. The fields are
 * public and written from outside, and only the enemy reference is fixed by the constructor.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WatchingEnemy
{
    Enemy _enemy;

    public bool _isAlerted;
    public int _distance;
    public SightDetect.Rotation _watchDirection;

    #region Gettes
    public Enemy Enemy
    {
        get
        {
            return _enemy;
        }
    }
    #endregion

    public WatchingEnemy(Enemy enemy)
    {
        _enemy = enemy;
    }

    #region List methods
    /// <summary>
    /// Stops at the first alerted entry. An empty list gives false.
    /// </summary>
    public static bool HasAlertedEnemy(List<WatchingEnemy> list)
    {
        foreach (WatchingEnemy item in list)
        {
            if (item._isAlerted) return true;
        }
        return false;
    }

    /// <summary>
    /// True if any entry watches from the given direction.
    /// </summary>
    public static bool HasEnemyWatchingFromDirection(List<WatchingEnemy> list, SightDetect.Rotation direction)
    {
        foreach (WatchingEnemy item in list)
        {
            if (item._watchDirection == direction) return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first record whose enemy equals the given one by ==, or null if none matches.
    /// </summary>
    public static WatchingEnemy GetWatchingEnemyFromList(List<WatchingEnemy> list, Enemy enemy)
    {
        foreach (WatchingEnemy watchingEnemy in list)
        {
            if (watchingEnemy._enemy == enemy) return watchingEnemy;
        }
        return null;
    }
    #endregion
}
