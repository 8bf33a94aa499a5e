using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's objectives: the game counts events into them, and each one resolved at the end is a
/// star, three at most.
/// </summary>
public class ObjectivesManager : MonoBehaviour
{
    public const int MAX_STARS = 3;

    private static ObjectivesManager instance;

    [SerializeField] public List<Objective> usedObjectives = new List<Objective>();

    /// <summary>
    /// Never returns null. Looks up "ObjectivesManager" by name, creating the object and adding the
    /// component as needed.
    /// </summary>
    public static ObjectivesManager GetInstance()
    {
        if (instance == null)
        {
            GameObject _objectivesManagerObject = GameObject.Find("ObjectivesManager");
            if (_objectivesManagerObject == null)
            {
                _objectivesManagerObject = new GameObject("ObjectivesManager");
            }
            instance = _objectivesManagerObject.GetComponent<ObjectivesManager>();

            if (instance == null)
            {
                instance = _objectivesManagerObject.AddComponent<ObjectivesManager>();
            }
        }

        return instance;
    }

    #region Objectives

    /// <summary>
    /// Counts one event in every used objective of that type.
    /// </summary>
    public void IncrementObjective(Objective.ObjectiveType _type)
    {
        foreach (Objective objective in usedObjectives)
        {
            if (objective.type == _type)
            {
                objective.counter++;
            }
        }
    }

    /// <summary>
    /// Takes the objective's result from its counter; _final fixes that result for the rest of
    /// the level, so what is counted after it no longer changes it.
    /// </summary>
    public void CheckObjective(Objective _objective, bool _final)
    {
        if (_objective.Final)
        {
            return;
        }

        _objective.Check(_final);
    }

    /// <summary>
    /// Fixes every objective and returns the stars: one per resolved objective, three at most. The
    /// same count comes back on each call.
    /// </summary>
    public int ResolveAll()
    {
        foreach (Objective objective in usedObjectives)
        {
            CheckObjective(objective, true);
        }

        return Mathf.Min(GetResolvedObjectivesCount(), MAX_STARS);
    }

    public int GetResolvedObjectivesCount()
    {
        int count = 0;
        foreach (Objective objective in usedObjectives)
        {
            if (objective.Resolved)
            {
                count++;
            }
        }

        return count;
    }

    #endregion

    [Serializable]
    public class Objective
    {
        public enum ObjectiveType
        {
            LuredEnemies,   // lure at least threshold guards
            NoLure,         // throw at most threshold lures
            Invisible,      // be seen at most threshold times
            DontWait,       // wait at most threshold turns
            Bonus           // pick at least threshold article fragments
        }

        public ObjectiveType type;
        public int threshold;
        public int counter;

        private bool resolved;
        private bool final;

        /// <summary>
        /// Follows the counter until the objective is fixed, then keeps the fixed result.
        /// </summary>
        public bool Resolved
        {
            get { return final ? resolved : IsMet(); }
        }

        public bool Final
        {
            get { return final; }
        }

        public void Check(bool _final)
        {
            resolved = IsMet();
            final = _final;
        }

        /// <summary>
        /// The "at most" objectives hold while the counter stays at or under the threshold; the
        /// others need the counter to reach it.
        /// </summary>
        private bool IsMet()
        {
            if (type == ObjectiveType.NoLure || type == ObjectiveType.Invisible || type == ObjectiveType.DontWait)
            {
                return counter <= threshold;
            }

            return counter >= threshold;
        }

        /// <summary>
        /// Localized from the key "objective_" + type name; a {0} in the text takes the threshold.
        /// </summary>
        public string GetText()
        {
            return string.Format(LanguageManager.Localize("objective_" + type.ToString()), threshold);
        }
    }
}
