using UnityEngine;

/// <summary>
/// The bottle under the player: it sits in the hand while the player aims, then flies in an arc to
/// the target square and raises OnHitGround when it lands.
/// </summary>
public class LureVisual : MonoBehaviour
{
    public delegate void VoidDelegate();

    private enum LureVisualState
    {
        Hidden,
        InHand,
        Thrown
    }

    [SerializeField]
    private Transform hand;                 // followed while aiming
    [SerializeField]
    private GameObject bottle;              // a child, shown while in hand or in the air

    [Header("Throw")]
    [SerializeField]
    private float throwDuration = 0.6f;
    [SerializeField]
    private float throwHeight = 1f;         // top of the arc above the straight line

    public VoidDelegate OnHitGround;

    private LureVisualState state = LureVisualState.Hidden;
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private float throwStartTime;

    void Awake()
    {
        Stop();
    }

    void Update()
    {
        if (state == LureVisualState.InHand)
        {
            transform.position = hand.position;
            transform.rotation = hand.rotation;
        }
        else if (state == LureVisualState.Thrown)
        {
            float percentElapsed = Mathf.Clamp01((Time.time - throwStartTime) / throwDuration);

            // Parabola over the straight line: 0 at both ends, throwHeight halfway.
            Vector3 position = Vector3.Lerp(startPosition, targetPosition, percentElapsed);
            position.y += throwHeight * 4f * percentElapsed * (1f - percentElapsed);
            transform.position = position;

            if (percentElapsed >= 1f)
            {
                Stop();

                if (OnHitGround != null)
                {
                    OnHitGround();
                }
            }
        }
    }

    public void FollowHand()
    {
        state = LureVisualState.InHand;
        bottle.SetActive(true);
    }

    public void Stop()
    {
        state = LureVisualState.Hidden;
        bottle.SetActive(false);
    }

    public void Throw(Vector3 _target)
    {
        startPosition = transform.position;
        targetPosition = _target;
        throwStartTime = Time.time;
        state = LureVisualState.Thrown;
        bottle.SetActive(true);
    }
}
