/*
 * Rotates this object's local Euler angles from wherever they are when PlayAction is called
 * towards destRotation over duration seconds.
 */
using UnityEngine;

public class MoveArmUp : MonoBehaviour 
{
    private Transform trans;
    private bool playing; // si la animacion esta en ejecucion
    public Vector3 destRotation;
    private Vector3 startRotation;
    private float startTime;
    public float duration = 1.0f; // tiempo de la animacion

    void Awake()
    {
        trans = transform;
    }

    public void PlayAction()
    {
        playing = true;
        startRotation = transform.localRotation.eulerAngles;
        startTime = Time.time;
    }

    void Update()
    {
        if (playing)
        {
            // Fraction of the animation elapsed: with duration 2 and 1 second gone this is 0.5;
            // Vector3.Lerp clamps it, so past the end destRotation is held.
            float percentageTime = ((Time.time - startTime) / duration);
            // Interpolates each Euler component separately, so 350 to 10 degrees passes through
            // 180 rather than the short way.
            Vector3 newRotation = Vector3.Lerp(startRotation, destRotation, percentageTime);
            trans.localEulerAngles = newRotation;
        }
    }
}
