/*
 * Works out which grid squares an enemy sees on a Board and shows that sight to the player. Vision
 * structs hold ranges relative to the enemy's facing, and GetFieldOfView turns them into fixed
 * board directions for the current facing. UpdateSight rebuilds watchedSquaresList for game logic,
 * which IsPlayerInSight reads. UpdateSightVisual instead compares the new sight with the squares
 * and links it kept from the last call, tells the ones that leave or enter sight, and then calls
 * DrawSight and DrawArrow. Glow and arrow changes are animated by coroutines.
 */
using System.Collections.Generic;
using UnityEngine;

public class SightDetect : MonoBehaviour
{
    /// <summary>
    /// Listed clockwise. GetAngleFromRotation maps them to 0, 90, 180 and 270 degrees.
    /// </summary>
    public enum Rotation { Top, Right, Bottom, Left }
    [System.Serializable]
    public struct Vision
    {
        public int forwardVision;
        public int rightVision;
        public int backwardVision;
        public int leftVision;
    }
    /// <summary>
    /// Disrupted has no Vision field, so GetFieldOfView returns an all-zero range for it.
    /// </summary>
    public enum VisionType { Sleeping, Normal, Far, Chase, Disrupted }

    private Enemy enemy;

    [Header("Vision range")]
    public Vision sleepingVision;
    public Vision normalVision;
    public Vision farVision;
    public Vision chaseVision;

    [Header("Arrows")]
    public Transform prefabArrowSight;
    public Transform prefabArrowFoot;
    private Transform arrowSight;
    private Transform arrowFoot;
    public Transform prefabGlow;
    private Transform glow;
    public float disruptedGlowPower;
    private Material arrowSightMaterial;
    private Material arrowFootMaterial;
    private bool arrowActivated;
    /// <summary>
    /// Set by DrawSight to the largest whole-unit distance to a watched square. It is never below
    /// 1.
    /// </summary>
    private int maxSightDistance;

    [Header("Glow")]
    VisionType currentVisionType = VisionType.Normal;
    public float glowChangeDuration = 1;
    public float normalGlowScale = 1;
    public float alertedGlowScale = 2;
    public float lowGlowPower = 0.5f;
    public float highGlowPower = 1;


    /// <summary>
    /// The visual square and link lists are kept between UpdateSightVisual calls so that changes
    /// can be found. The getters hand out these live lists, not copies.
    /// </summary>
    private List<Square> visualWatchedSquaresList = new List<Square>();
    public List<Square> VisualWatchedSquaresList { get { return visualWatchedSquaresList; } }
    private List<SquareLink> visualWatchedSquareLinksList = new List<SquareLink>();
    public List<SquareLink> VisualWatchedSquareLinksList { get { return visualWatchedSquareLinksList; } }
    /// <summary>
    /// Emptied and rebuilt on every UpdateSight call.
    /// </summary>
    private List<Square> watchedSquaresList = new List<Square>();
    public List<Square> WatchedSquaresList { get { return watchedSquaresList; } }

    [HideInInspector]
    public List<Vector2> FoV = new List<Vector2>();

    /// <summary>
    /// Hold the running arrow coroutines so that DrawArrow can stop one before starting the next.
    /// </summary>
    Coroutine rotate;
    Coroutine translate;

    #region Getters /setters
    public bool ArrowActivated
    {
        get
        {
            return arrowActivated;
        }

        set
        {
            // Shows or hides the arrow at once. DrawArrow applies this flag again on every draw.
            arrowActivated = value;
            if (arrowActivated) ShowArrow();
            else HideArrow();
        }
    }

    public int MaxSightDistance { get { return maxSightDistance; } }
    #endregion

    private void Awake()
    {
        enemy = GetComponent<Enemy>();

        // Glow is parented to the enemy at its origin. ChangeGlowPower needs it, so a prefab must
        // be set for vision-type changes to animate.
        if (prefabGlow != null)
        {
            glow = Instantiate(prefabGlow);
            glow.transform.SetParent(transform);
            glow.transform.localPosition = new Vector3(0, 0, 0);
        }

        if (prefabArrowSight != null)
        {
            // The sight arrow is not parented, so DrawArrow places it in world space. It stays
            // hidden until it is activated.
            arrowSight = Instantiate(prefabArrowSight);
            arrowSightMaterial = arrowSight.GetComponentInChildren<Renderer>().material;
            HideArrow();
        }

        if (prefabArrowFoot != null)
        {
            // The foot arrow is parented to the enemy, offset 0.1 along local Z and turned 90°
            // about X.
            arrowFoot = Instantiate(prefabArrowFoot);
            arrowFoot.transform.SetParent(transform);
            arrowFoot.transform.localPosition = new Vector3(0, 0, 0.1f);
            arrowFoot.transform.localRotation = Quaternion.Euler(90, 0, 0);
            arrowFootMaterial = arrowFoot.GetComponentInChildren<Renderer>().material;
        }
    }


    #region Sight functions
    // Get current rotation according to enemy
    public Rotation GetCurrentRotation()
    {
        // Uses the movement's destination angle, so the facing reflects where the enemy is turning
        // to rather than its current pose.
        return GetRotationFromAngle(enemy.Mov.RotationManager.DestAngle);
    }

    // Get rotation direction according to an angle
    public Rotation GetRotationFromAngle(float eulerAngle)
    {
        // The angle is rounded before the checks. Boundaries fall as follows: 45 and 315 go to
        // Top, 225 to Left and 135 to Bottom. For example, 100 gives Right and 44.6 rounds to 45,
        // which gives Top.
        eulerAngle = Mathf.RoundToInt(ToolsPersos.ClampAngle360(eulerAngle));
        if (eulerAngle <= 45 || eulerAngle >= 315)
        {
            return Rotation.Top;
        }
        else if (eulerAngle >= 225)
        {
            return Rotation.Left;
        }
        else if (eulerAngle >= 135)
        {
            return Rotation.Bottom;
        }
        else
        {
            return Rotation.Right;
        }
    }

    // Get angle according to a rotation
    public float GetAngleFromRotation(Rotation rotation)
    {
        switch (rotation)
        {
            case Rotation.Top:
                return 0;
            case Rotation.Right:
                return 90;
            case Rotation.Bottom:
                return 180;
            case Rotation.Left:
                return 270;
        }
        // Reached only for a value outside the four named rotations.
        return 0;
    }

    // Get direction according to a rotation
    public Vector3 GetDirectionFromRotation(Rotation rotation)
    {
        switch (rotation)
        {
            case Rotation.Top:
                return Vector3.forward;
            case Rotation.Right:
                return Vector3.right;
            case Rotation.Bottom:
                // Bottom is -Z and Left is -X. This matches DrawSight's Atan2(x, z) angle, where
                // 0° is +Z and 90° is +X.
                return -Vector3.forward;
            case Rotation.Left:
                return -Vector3.right;
        }
        return Vector3.zero;
    }

    // Get a new FoV according to a forwardVision
    public Vector4 GetFieldOfView(VisionType _visionType)
    {
        // Stays zero for Disrupted.
        Vector4 visionList = new Vector4();
        if (_visionType == VisionType.Sleeping) visionList = new Vector4(sleepingVision.forwardVision, sleepingVision.rightVision, sleepingVision.backwardVision, sleepingVision.leftVision);
        else if (_visionType == VisionType.Normal) visionList = new Vector4(normalVision.forwardVision, normalVision.rightVision, normalVision.backwardVision, normalVision.leftVision);
        else if (_visionType == VisionType.Far) visionList = new Vector4(farVision.forwardVision, farVision.rightVision, farVision.backwardVision, farVision.leftVision);
        else if (_visionType == VisionType.Chase) visionList = new Vector4(chaseVision.forwardVision, chaseVision.rightVision, chaseVision.backwardVision, chaseVision.leftVision);

        // The input is (forward, right, back, left) relative to the enemy. The output is (Top,
        // Right, Bottom, Left) on the board, so each case rotates the components. Facing Right,
        // Top receives the enemy's left and Right receives its forward: (3, 1, 0, 1) becomes (1,
        // 3, 1, 0).
        switch (GetCurrentRotation())
        {
            case Rotation.Top:
                return visionList;
            case Rotation.Right:
                return new Vector4(visionList.w, visionList.x, visionList.y, visionList.z);
            case Rotation.Bottom:
                return new Vector4(visionList.z, visionList.w, visionList.x, visionList.y);
            case Rotation.Left:
                return new Vector4(visionList.y, visionList.z, visionList.w, visionList.x);
        }
        return visionList;
    }


    // Update watched squares for game logic
    public void UpdateSight(VisionType _visionType, Board _currentBoard, Square _currentSquare, bool _ignoreCurrentSquare, bool _isDisrupted)
    {
        // Cleared first, so when disrupted the list stays empty and IsPlayerInSight returns false.
        watchedSquaresList.Clear();

        if (!_isDisrupted)
        {
            Vector4 fieldOfView = GetFieldOfView(_visionType);
            // Each board direction is queried separately with its own range truncated to int.
            List<Square> forwardSquares = _currentBoard.GetVisibleSquares(_currentSquare, Rotation.Top, (int)fieldOfView.x);
            List<Square> rightSquares = _currentBoard.GetVisibleSquares(_currentSquare, Rotation.Right, (int)fieldOfView.y);
            List<Square> backwardSquares = _currentBoard.GetVisibleSquares(_currentSquare, Rotation.Bottom, (int)fieldOfView.z);
            List<Square> leftSquares = _currentBoard.GetVisibleSquares(_currentSquare, Rotation.Left, (int)fieldOfView.w);

            watchedSquaresList.AddRange(forwardSquares);
            watchedSquaresList.AddRange(rightSquares);
            watchedSquaresList.AddRange(backwardSquares);
            watchedSquaresList.AddRange(leftSquares);

            // The standing square counts as watched unless told to ignore it.
            if (!_ignoreCurrentSquare) watchedSquaresList.Add(_currentSquare);
        }
    }

    // Update visual & arrow for players
    public void UpdateSightVisual(VisionType _visionType, Board _currentBoard, Square _destSquare, bool _isAlerted, bool _ignoreCurrentSquare, bool _isDisrupted)
    {
        // The glow follows the vision type even when sight is disrupted.
        UpdateGlow(_visionType);
        Vector4 fieldOfView = GetFieldOfView(_visionType);

        List<Square> newSightSquaresList = new List<Square>();
        // Stays null when disrupted, which makes DrawArrow hide the arrow.
        Square lastForwardSquare = null;

        if (!_isDisrupted)
        {
            List<Square> forwardSquares = _currentBoard.GetVisibleSquares(_destSquare, Rotation.Top, (int)fieldOfView.x);
            List<Square> rightSquares = _currentBoard.GetVisibleSquares(_destSquare, Rotation.Right, (int)fieldOfView.y);
            List<Square> backwardSquares = _currentBoard.GetVisibleSquares(_destSquare, Rotation.Bottom, (int)fieldOfView.z);
            List<Square> leftSquares = _currentBoard.GetVisibleSquares(_destSquare, Rotation.Left, (int)fieldOfView.w);

            newSightSquaresList.AddRange(forwardSquares);
            newSightSquaresList.AddRange(rightSquares);
            newSightSquaresList.AddRange(backwardSquares);
            newSightSquaresList.AddRange(leftSquares);

            if (!_ignoreCurrentSquare) newSightSquaresList.Add(_destSquare);

            Rotation currentRotation = GetCurrentRotation();
            List<Square> lastForwardSquares = new List<Square>();
            // Picks the board-direction list that matches the facing. Its last element becomes the
            // arrow's end, and an empty list falls back to the enemy's own square.
            switch (currentRotation)
            {
                case Rotation.Top:
                    lastForwardSquares = forwardSquares;
                    break;
                case Rotation.Right:
                    lastForwardSquares = rightSquares;
                    break;
                case Rotation.Bottom:
                    lastForwardSquares = backwardSquares;
                    break;
                case Rotation.Left:
                    lastForwardSquares = leftSquares;
                    break;
            }

            if (lastForwardSquares.Count > 0) lastForwardSquare = lastForwardSquares[lastForwardSquares.Count - 1];
            else lastForwardSquare = _destSquare;
        }

        // Loops over a copy because squares are removed from visualWatchedSquaresList inside the
        // loop.
        List<Square> copyOfVisualWatchedSquaresList = new List<Square>(visualWatchedSquaresList);
        foreach (Square square in copyOfVisualWatchedSquaresList)
        {
            if (!newSightSquaresList.Contains(square))
            {
                square.NoMoreWatchedByEnemy(enemy);
                visualWatchedSquaresList.Remove(square);
            }
            // Links are checked for every previously watched square, including squares still in
            // sight, because a link leaves sight when either of its ends does.
            foreach (SquareLink link in square.neighbours)
            {
                if (!visualWatchedSquareLinksList.Contains(link)) continue;
                if (!newSightSquaresList.Contains(link.startSquare) || !newSightSquaresList.Contains(link.endSquare))
                {
                    // While the enemy is between squares, a link touching its destination that
                    // leaves sight gets WalkOver. The direction passed is opposite the enemy's
                    // current yaw.
                    if (enemy.Mov.destSquare != enemy.Mov.currentSquare)
                    {
                        if (link.startSquare == enemy.Mov.destSquare || link.endSquare == enemy.Mov.destSquare)
                        {
                            link.WalkOver(enemy, GetRotationFromAngle(transform.localEulerAngles.y + 180));
                        }
                    }
                    visualWatchedSquareLinksList.Remove(link);
                    link.NoMoreWatchedByEnemy(enemy);
                }
            }
        }
        // Add new new watched squares and links
        foreach (Square square in newSightSquaresList)
        {
            // Only squares new to the visual set add links. A link is added only when both of its
            // ends are in the new sight and it is not already listed.
            if (!visualWatchedSquaresList.Contains(square))
            {
                visualWatchedSquaresList.Add(square);

                foreach (SquareLink link in square.neighbours)
                {
                    if (newSightSquaresList.Contains(link.startSquare) && newSightSquaresList.Contains(link.endSquare) && !visualWatchedSquareLinksList.Contains(link))
                    {
                        visualWatchedSquareLinksList.Add(link);
                    }
                }
            }
        }

        enemy.DebugLog("Update SIGHT");
        // Both draws measure from _destSquare, so the visuals show sight from where the enemy is
        // heading.
        DrawSight(_isAlerted, _destSquare);
        DrawArrow(GetCurrentRotation(), _destSquare, lastForwardSquare, _isAlerted);
    }

    private void UpdateGlow(VisionType _visionType)
    {
        // Returning early when the type is unchanged means a repeated call does not restart the
        // transition.
        if (currentVisionType == _visionType) return;
        else currentVisionType = _visionType;

        // Chase uses the alerted scale with high power, and Disrupted uses the normal scale with
        // disruptedGlowPower. Sleeping, Normal and Far share the normal scale with low power.
        switch (currentVisionType)
        {
            case VisionType.Sleeping:
                StartCoroutine(ChangeGlowPower(normalGlowScale, lowGlowPower));
                break;
            case VisionType.Chase:
                StartCoroutine(ChangeGlowPower(alertedGlowScale, highGlowPower));
                break;
            case VisionType.Normal:
                StartCoroutine(ChangeGlowPower(normalGlowScale, lowGlowPower));
                break;
            case VisionType.Far:
                StartCoroutine(ChangeGlowPower(normalGlowScale, lowGlowPower));
                break;
            case VisionType.Disrupted:
                StartCoroutine(ChangeGlowPower(normalGlowScale, disruptedGlowPower));
                break;
        }
    }

    System.Collections.IEnumerator ChangeGlowPower(float _scaleValue, float _powerValue)
    {
        float startTime = Time.time;

        float progress = 0;

        // Start values are read from the glow's current state, so a new transition continues from
        // wherever the glow is.
        Material currentMaterial = glow.GetComponent<Renderer>().material;
        float startPowerValue = currentMaterial.GetFloat("_Power");

        float startScaleValue = glow.localScale.x;

        while (progress < 1)
        {
            // Progress is time-based, so with glowChangeDuration 1 the change is linear over one
            // second. Mathf.Lerp clamps progress, so an overshoot on the last frame lands exactly
            // on the target values.
            progress = (Time.time - startTime) / glowChangeDuration;

            float currentPowerValue = Mathf.Lerp(startPowerValue, _powerValue, progress);

            currentMaterial.SetFloat("_Power", currentPowerValue);

            float currentScaleValue = Mathf.Lerp(startScaleValue, _scaleValue, progress);
            // Only X and Y are scaled, and Z is kept at 1.
            glow.localScale = new Vector3(currentScaleValue, currentScaleValue, 1);
            yield return 0;
        }
    }

    public void DrawSight(bool _alerted, Square _currentSquare)
    {
        // Starting at 1 keeps the value at least 1 when no squares are watched or all of them are
        // near.
        maxSightDistance = 1;
        int squareDistance;
        

        // Update square distance value
        foreach (Square square in visualWatchedSquaresList)
        {
            // Distance in world units, truncated, so 2.9 gives 2.
            squareDistance = (int)(square.transform.position - _currentSquare.transform.position).magnitude;
            if (squareDistance > maxSightDistance) maxSightDistance = squareDistance;
        }

        foreach (Square square in visualWatchedSquaresList)
        {
            Vector3 directionVector = square.transform.position - _currentSquare.transform.position;
            squareDistance = (int)directionVector.magnitude;

            // The direction from the origin square to this square in degrees, with 0 at +Z and 90
            // at +X. A square 2 units along +X gives 90, which is Right.
            Rotation direction = GetRotationFromAngle(Mathf.Atan2(directionVector.x, directionVector.z) / Mathf.PI * 180);
            // Within 0.8 units, which is in practice the origin square itself, the offset gives no
            // usable angle. The direction opposite the enemy's yaw is used instead.
            if (directionVector.magnitude < 0.8f) direction = GetRotationFromAngle(transform.localEulerAngles.y + 180);

            square.WatchedByEnemy(enemy, _alerted, direction, squareDistance);
        }


        foreach (SquareLink link in visualWatchedSquareLinksList)
        {
            Vector3 directionVector = link.transform.position - _currentSquare.transform.position;

            Rotation direction = GetRotationFromAngle(Mathf.Atan2(directionVector.x, directionVector.z) / Mathf.PI * 180);
            // Links get their truncated distance plus one.
            link.WatchedByEnemy(enemy, _alerted, direction, (int)directionVector.magnitude + 1);
        }
    }

    public void DrawArrow(Rotation orientation, Square _startSquare, Square _lastForwardSquare, bool _alerted)
    {
        // Without an arrow instance, the method logs an error and draws nothing.
        if (arrowSight == null)
        {
            Debug.LogError("No arrow for enemy : " + name);
            return;
        }

        if (_lastForwardSquare == null)
        {
            HideArrow();
            return;
        }

        if (arrowActivated) ShowArrow();
        else HideArrow();

        Vector3 targetPosition = Vector3.zero;

        // With no square ahead, the arrow sits 0.3 past the own square in the facing direction.
        // Otherwise it sits 0.05 short of the farthest forward square. In both cases it is lifted
        // 0.02 above the board.
        if (_startSquare == _lastForwardSquare)
        {
            targetPosition = _lastForwardSquare.transform.position + GetDirectionFromRotation(orientation) * 0.3f;
        }
        else
        {
            targetPosition = _lastForwardSquare.transform.position - GetDirectionFromRotation(orientation) * 0.05f;
        }
        targetPosition += Vector3.up * 0.02f;

        // Any translation in progress is always stopped. A change of facing runs the flip
        // animation, which moves the arrow to its new spot halfway through, while an unchanged
        // facing only slides it.
        if (translate != null) StopCoroutine(translate);

        // Compares the arrow's current world yaw, bucketed into a rotation, with the new facing.
        if (GetRotationFromAngle(arrowSight.transform.eulerAngles.y) != orientation)
        {
            if (rotate != null) StopCoroutine(rotate);
            rotate = StartCoroutine(ArrowRotate(orientation, targetPosition));
        }
        else
        {
            translate = StartCoroutine(ArrowTranslate(targetPosition));
        }


        if (!_alerted)
        {
            // Arrow colours come from the shared passive and alerted colours on
            // BoardVisualsManager.
            arrowSightMaterial.color = BoardVisualsManager.Instance.passiveColor;
            if (arrowFootMaterial != null) arrowFootMaterial.color = BoardVisualsManager.Instance.passiveColor;
        }
        else
        {
            arrowSightMaterial.color = BoardVisualsManager.Instance.alertedColor;
            if (arrowFootMaterial != null) arrowFootMaterial.color = BoardVisualsManager.Instance.alertedColor;
        }
    }

    System.Collections.IEnumerator ArrowRotate(Rotation orientation, Vector3 target)
    {
        // Runs two 0.15-second phases. The first shrinks X scale from 1 to 0, then the arrow jumps
        // to its target and yaw, and the second grows it back from 0 to 1.
        for (int idx = 0; idx < 2; idx++)
        {
            float elapsed = 0.0f;
            float ratio = 0.0f;
            while (elapsed < 0.15f)
            {
                elapsed += Time.deltaTime;
                // Clamping to 0.15 makes the last step land exactly on 0 or 1 scale.
                elapsed = Mathf.Min(elapsed, 0.15f);
                ratio = elapsed / 0.15f;

                arrowSight.transform.localScale = new Vector3(idx == 0 ? 1.0f - ratio : ratio, 1, 1);
                yield return new WaitForEndOfFrame();
            }

            if(idx == 0)
            {
                arrowSight.transform.position = target;
                arrowSight.transform.eulerAngles = new Vector3(0.0f, GetAngleFromRotation(orientation), 0.0f);
            }
        }
    }

    System.Collections.IEnumerator ArrowTranslate(Vector3 target)
    {
        float elapsed = 0.0f;
        Vector3 oldPosition = arrowSight.transform.position;
        // Slides from the arrow's position at the start to the target over 0.3 seconds.
        while (elapsed < 0.3f)
        {
            elapsed += Time.deltaTime;
            elapsed = Mathf.Min(elapsed, 0.3f);

            arrowSight.transform.position = Vector3.Lerp(oldPosition, target, elapsed / 0.3f);
            yield return new WaitForEndOfFrame();
        }
    }

    void ShowArrow()
    {
        arrowSight.gameObject.SetActive(true);
    }
    void HideArrow()
    {
        arrowSight.gameObject.SetActive(false);
    }

    // Call when sighted player in logic;
    public bool IsPlayerInSight()
    {
        enemy.DebugLog("IsPlayerInSight");
        foreach (Square square in watchedSquaresList)
        {
            // True as soon as any watched square holds the player, unless the player is hidden. An
            // empty list gives false.
            if (square.IsPlayerOn && !Player.Instance.IsHidden) return true;
        }
        return false;
    }

    [ContextMenu("Reset FoV")]
    public void ResetFoV()
    {
        FoV.Clear();
    }
    #endregion

    #region Get next Action

    public bool IsGoingToTurnRight(Rotation _destRotation)
    {
        Rotation currentRotation = GetCurrentRotation();
        // True only for a clockwise quarter turn from the current facing, such as Top to Right or
        // Left to Top. The same facing, an opposite facing and counter-clockwise turns all give
        // false.
        if (currentRotation == Rotation.Bottom && _destRotation == Rotation.Left
            || currentRotation == Rotation.Left && _destRotation == Rotation.Top
            || currentRotation == Rotation.Top && _destRotation == Rotation.Right
            || currentRotation == Rotation.Right && _destRotation == Rotation.Bottom) return true;
        return false;
    }
    #endregion
}
