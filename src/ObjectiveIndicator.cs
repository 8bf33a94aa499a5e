using UnityEngine;

/// <summary>
/// Marker showing where an objective of the level still waits, such as a wall to paint.
/// </summary>
public class ObjectiveIndicator : MonoBehaviour
{
    /// <summary>
    /// The objective is done: the marker goes away for the rest of the level.
    /// </summary>
    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
