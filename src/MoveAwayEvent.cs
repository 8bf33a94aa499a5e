/*
 * Puts the object at targets[startTarget]. When the player comes within activationDistance while
 * the object is idle, it moves to a randomly chosen different target, facing that target plus
 * rotationOffset. The isMoving flag blocks new moves until the coroutine finishes, and the
 * OnStartMoving and OnEndMoving delegates are called around each move. destPos holds the current
 * target and is excluded from the next pick.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MoveAwayEvent : MonoBehaviour
{
    public delegate void VoidDelegate();

    [Header("Activation")]
    [SerializeField]    
    private float activationDistance = 3;
    [Header("Targets")]
    [SerializeField]
    public List<Vector3> targets = new List<Vector3>();
    private Vector3 destPos;
    [SerializeField]
    private int startTarget;

    [SerializeField]
    private float moveSpeed = 1;
    [Header("Move")]
    [SerializeField]
    private Vector3 rotationOffset;
    [SerializeField]
    private AnimationCurve moveCurve;

    private bool isMoving;
    private Transform playerTransform;
    private Transform myTrans;
    private Coroutine moveCoroutine;

    public VoidDelegate OnStartMoving;
    public VoidDelegate OnEndMoving;

    #region Default Functions
    private void Start()
    {
        playerTransform = Player.Instance.transform;
        myTrans = transform;
        // startTarget must be a valid index into targets.
        destPos = targets[startTarget];
        myTrans.position = destPos;
    }

    private void Update()
    {
        // Checked every frame. If the player is still in range when a move ends, another move
        // starts on the next frame.
        if (!isMoving && Vector3.Distance(myTrans.position, playerTransform.position) <= activationDistance) StartMoving();
    }
    #endregion

    private void StartMoving()
    {
        if (OnStartMoving != null) OnStartMoving.Invoke();
        isMoving = true;

        if (moveCoroutine != null) StopCoroutine(moveCoroutine);
        moveCoroutine = StartCoroutine(MoveToDest());
    }

    private IEnumerator MoveToDest()
    {
        destPos = GetRandomDestination();
        transform.LookAt(destPos);
        transform.Rotate(rotationOffset);

        Vector3 startPos = myTrans.position;
        float distance = Vector3.Distance(myTrans.position, destPos);
        float startTime = Time.time;
        // Duration grows with distance, for example 6 units at moveSpeed 2 takes 3 seconds.
        float totalDuration = distance / moveSpeed;
        float percent = 0;
        while (percent < 1)
        {
            // Progress is elapsed time divided by totalDuration and can pass 1 on the last frame.
            // The final position is therefore whatever moveCurve gives at that progress.
            percent = (Time.time - startTime) / totalDuration;
            myTrans.position = Vector3.Lerp(startPos, destPos, moveCurve.Evaluate(percent));
            yield return null;
        }

        if (OnEndMoving != null) OnEndMoving.Invoke();

        isMoving = false;
    }

    private Vector3 GetRandomDestination()
    {
        // Every entry equal to the current destPos is dropped by exact vector comparison. At least
        // one other distinct target must remain for the indexing below.
        Vector3[] possibleDest = targets.Where(v => v != destPos).ToArray();
        return possibleDest[Random.Range(0, possibleDest.Length)];

    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        foreach (Vector3 t in targets)
        {
            foreach (Vector3 t2 in targets)
            {
                // Draws a line between every pair of different targets, so each edge is drawn
                // twice.
                if (t != t2) Gizmos.DrawLine(t2, t);
            }
        }
    }
}
