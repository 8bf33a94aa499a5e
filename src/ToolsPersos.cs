/*
 * Static helpers for wrapping an angle toward 0..360 and picking the closest point in a list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToolsPersos
{
    public static float ClampAngle360(float angle)
    {
        // Adds or removes one turn only: 370 gives 10, -30 gives 330, and 360 stays 360.
        if (angle > 360)
            angle -= 360;
        else if (angle < 0)
            angle += 360;

        return angle;
    }

    public static Vector3 GetNearestPosition(Vector3 _basePosition, List<Vector3> _positions)
    {
        if (_positions.Count > 0)
        {
            float distance = Vector3.Distance(_basePosition, _positions[0]);
            Vector3 returnPosition = _positions[0];

            // On equal distances the earlier entry is kept, since only a strictly smaller one
            // replaces it.
            for (int i = 1; i < _positions.Count; ++i)
            {
                float currentDistance = Vector3.Distance(_basePosition, _positions[i]);

                if (currentDistance < distance)
                {
                    distance = currentDistance; returnPosition = _positions[i];
                }
            }

            return returnPosition;
        }

        // An empty list logs an error and returns the base position.
        Debug.LogError("Positions list is empty...");
        return _basePosition;      
    }
}
