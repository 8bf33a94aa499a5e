/*
 * Defines a camera state (a target, a distance and an angle offset) that covers a set of
 * rectangular 2D zones, and registers itself with the camera manager on Start.
 */
using UnityEngine;

public class CameraStateZone : MonoBehaviour
{
    [System.Serializable]
    public class BoardZone
    {
        public Vector2 center;
        public Vector2 size;

        public bool IsInside(Vector2 point)
        {
            // Edges count as inside, so center (0,0) with size (4,2) accepts any x from -2 to 2
            // and any y from -1 to 1.
            return point.x >= center.x - size.x / 2 && point.x <= center.x + size.x/2 && point.y >= center.y - size.y / 2 && point.y <= center.y + size.y / 2;
        }
    }

    public BoardZone[] _statesZones;

    [Header("Camera State parameters")]
    public bool _useCameraTarget;
    public Vector3 _cameraTarget;
    [Range(0, 1)]
    public float _cameraTargetRatio;
    public float _cameraDistance;
    public Vector3 _cameraAngleOffset;

    [Header("Gizmos parameters")]
    public float GizmosProjectionVerticalOffset = 2f;
    public Color GizmosProjectionColor = Color.green;

    // Use this for initialization
    void Start()
    {
        CameraManager.Instance.AddCameraStateZone(this);
    }

    public bool IsInsideZone(Vector2 point)
    {
        bool found = false;

        foreach (BoardZone zone in _statesZones)
        {
            // A single matching zone makes the result true, and an empty array gives false.
            found |= zone.IsInside(point);
        }

        return found;
    }
}
