/*
 * Makes an object wait until the player comes within activationDistance, pause for a random delay,
 * then fly forward and upward with rising speed until it is destructionDistance away, where it
 * destroys itself. Update drives a three-state machine, and a coroutine moves it from waiting to
 * takeoff. OnStartMoving fires at takeoff and OnEndMoving just before destruction.
 */
using System.Collections;
using UnityEngine;

public class FlyAwayEvent : MonoBehaviour
{
    private enum FlyAwayState { Idle, WaitTakeOff, TakeOff }

    public delegate void VoidDelegate();

    [SerializeField] private float minTakeOffDelay;
    [Header("Activation"), SerializeField] private float activationDistance = 3f;
    [SerializeField] private float destructionDistance = 20f;
    private float maxTakeOffDelay = 1f;
    [Header("Move"), SerializeField] private float acceleration = 1f;
    [SerializeField] private float maxSpeed = 5f;
    [SerializeField] private float initialSpeed = 0.5f;

    private float currentSpeed;
    /// <summary>
    /// Defaults to Idle, the first enum value, so each object starts by checking the player's
    /// distance.
    /// </summary>
    private FlyAwayState currentState;

    private Transform playerTransform;
    private Transform myTrans;

    public VoidDelegate OnStartMoving;
    public VoidDelegate OnEndMoving;

    private void Start ()
    {
        playerTransform = Player.Instance.transform;
        myTrans = transform;
    }

    private void Update ()
    {
        switch (currentState)
        {
            case FlyAwayState.Idle:
                if (Vector3.Distance (myTrans.position, playerTransform.position) <= activationDistance)
                {
                    // The coroutine sets WaitTakeOff before its first yield, so this branch starts
                    // it only once.
                    StartCoroutine (WaitTakeOfCoroutine ());
                }
                break;

            case FlyAwayState.WaitTakeOff:
                break;

            case FlyAwayState.TakeOff:
                currentSpeed = Mathf.Clamp (currentSpeed + acceleration * Time.deltaTime, 0, maxSpeed);
                // The direction is not normalized: with a level forward vector its length is
                // sqrt(5), about 2.24, so the real speed is about 2.24 times currentSpeed.
                myTrans.position += (myTrans.forward + (Vector3.up * 2)) * currentSpeed * Time.deltaTime;
                if (Vector3.Distance (myTrans.position, playerTransform.position) >= destructionDistance)
                {
                    Destroy ();
                }
                break;
        }
    }

    private IEnumerator WaitTakeOfCoroutine ()
    {
        currentState = FlyAwayState.WaitTakeOff;
        // The float overload of Random.Range gives a delay between minTakeOffDelay and the fixed 1
        // second.
        yield return new WaitForSeconds (Random.Range (minTakeOffDelay, maxTakeOffDelay));
        StartMoving ();
    }

    private void StartMoving ()
    {
        currentState = FlyAwayState.TakeOff;
        currentSpeed = initialSpeed;
        if (OnStartMoving != null)
        {
            OnStartMoving ();
        }
    }

    private void Destroy ()
    {
        if (OnEndMoving != null)
        {
            OnEndMoving ();
        }
        // Listeners run before the GameObject is destroyed.
        Destroy (gameObject);
    }
}
