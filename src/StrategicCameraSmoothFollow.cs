/*
 * Keeps a camera following a target. Each frame, the pivot eases toward the target position plus
 * an offset, and the rotation is set from fixed Euler angles. The camera is then pushed back along
 * its forward axis by a distance that eases toward a zoom destination. Zoom, ResetZoom and
 * ResetZoomImmediatly only change that destination or the flag that eases it back; Update applies
 * them.
 */
using UnityEngine;

public class StrategicCameraSmoothFollow : MonoBehaviour
{
    #region Editor parameters

    [Header("Base parameters")] public float posSmoothtime = 10f;

    [Header("XZ")] public Vector3 baseOffset;

    [Header("Distance")] public Vector3 baseRotation;
    public float baseDistance = 12f;
    public float distanceSmoothtime = 10f;
    public float minDist = 10f;
    public float maxDist = 20f;

    [Header("Zoom")] public float zoomFactor = .1f;
    public float zoomBackSmoothtime = 30f;
    #endregion

    #region Private variables

    private Transform trans;
    public Transform target;

    /// <summary>
    /// Smoothed pivot position without the distance offset, kept apart from the transform because
    /// Update pulls the transform back from it every frame.
    /// </summary>
    private Vector3 currentPos;
    private Vector3 posVelocity;

    private float destDistance;
    private float currentDistance;
    private float distanceVelocity;

    private bool resetZoom;
    private float zoomBackVelocity;
    #endregion

    #region Unity Methods

    private void Awake()
    {
        trans = transform;

        currentDistance = baseDistance;
        destDistance = currentDistance;

        currentPos = trans.position;
    }

    private void Update()
    {
        if (target == null)
        {
            Debug.LogError("No targer");
            return;
        }

        // The smoothing time is the field times frame time, e.g. 10 × 0.016 s gives 0.16 s.
        currentPos = Vector3.SmoothDamp(currentPos, target.position + baseOffset, ref posVelocity,
            posSmoothtime * Time.deltaTime);
        trans.position = currentPos;
        trans.rotation = Quaternion.Euler(baseRotation);

        currentDistance = Mathf.SmoothDamp(currentDistance, destDistance, ref distanceVelocity,
            Time.deltaTime * distanceSmoothtime);
        // Runs after the rotation is set, since trans.forward must already face the new angle.
        trans.position -= trans.forward * currentDistance;

        // Once set, the destination keeps easing back to baseDistance until Zoom clears the flag.
        if (resetZoom)
            destDistance = Mathf.SmoothDamp(destDistance, baseDistance, ref zoomBackVelocity,
                Time.deltaTime * zoomBackSmoothtime);
    }

    #endregion

    #region Public Methods

    public void Zoom(float _delta)
    {
        resetZoom = false;
        CancelInvoke("ResetZoomImmediatly");

        // Example: destination 12, delta 5 and factor 0.1 give 12.5, then clamped into
        // minDist..maxDist.
        destDistance += _delta * zoomFactor;
        destDistance = Mathf.Clamp(destDistance, minDist, maxDist);
    }

    public void ResetZoom()
    {
        // The reset starts 0.3 s later by method name; a Zoom call in that window cancels it.
        Invoke("ResetZoomImmediatly", 0.3f);
    }

    public void ResetZoomImmediatly()
    {
        resetZoom = true;
    }

    #endregion
}
