/*
 * Runs the lure item's state machine and the noise distractions that pull enemies toward a square.
 * The LureCurrentState setter clears targets, hides the area preview and raises events as the
 * state changes. ComputeLureTarget collects candidate squares and shows pooled marker circles over
 * them. SquareSelect accepts a tap on one of those candidates while TARGETING and moves the state
 * to THROWING. Whistle, Graf, CutFence, Alarm, DogBark and LureBreak each place and play an
 * effect, then call Lure, which alerts every non-camera enemy in range and updates achievement
 * counters. A projector shows the area of effect, resized smoothly by a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LureManager : MonoBehaviour {
	#region Vars
	private static LureManager _instance;

	public delegate void VoidDelegate();

	public VoidDelegate OnGotLure;
	public VoidDelegate OnLureTargeting;
	public VoidDelegate OnLureConsumed;
	public VoidDelegate OnLureThrown;

	List<Square> _lureTargets;
	LureState _lureCurrentState;

    [Header("Whistle")]
    public int whistleAOE = 2;
	public WhistleFx whistleFx;
    public float whistleFxVOffset = 0.2f;

	[Header("Lure")]
	public int lureRange = 2;
	public int lureAOE = 2;
	public GameObject lureTargetCircle;
	public GameObject lureAreaEffect;
    public float lurePreviewGrowSpeed = 0.5f;
    public float lureFeedbackGrowSpeed = 0.25f;
	Projector lureAreaEffectProjector;
	/// <summary>
	/// Candidate target squares found by ComputeLureTarget; emptied by ClearLureTargets and
	/// consulted by SquareSelect and HandleHoldSquare.
	/// </summary>
	List<Square> m_lureSquareTargets = new List<Square>();

    [Header("Graf")]
    public int grafAOE = 2;

    [Header("Cut fence")]
    public int cutFenceAOE = 2;

    [Header("Alarm")]
    public int alarmAOE = 2;
    public WhistleFx alarmFx;
    public float alarmFxVOffset = 0.2f;

    [Header("Dog")]
    public int dogAOE = 2;
    public WhistleFx dogFx;
    public float dogFxVOffset = 0.2f;

    [Header("General settings")]
    public float distractReactionDelay = 0.3f;

	/// <summary>
	/// Pool of marker Animators reused across calls: it grows when more targets exist than markers,
	/// and clearing deactivates the markers instead of removing them.
	/// </summary>
	List<Animator> m_lureTargets = new List<Animator>();
	Square m_lureTarget;
	/// <summary>
	/// Set while a square is being held and reset by HideLureAreaEffect; with unableToThrowWhenArea
	/// on, a tap while this is set hides the preview instead of throwing.
	/// </summary>
	bool showAreaEffect = false;
	Coroutine lureProjectorCoroutine;

	/// <summary>
	/// Size the projector was last asked to reach; starts at 0, which matches a hidden projector,
	/// so an early hide does not start a coroutine.
	/// </summary>
	float lureProjectorCoroutineDestValue;
    public float areaEffectVOffset = 0.005f;
    /// <summary>
    /// Both static offsets are replaced in Awake by the inspector values areaEffectVOffset and
    /// whistleFxVOffset.
    /// </summary>
    public static Vector3 AREA_POSITION_OFFSET = new Vector3(0f, 0.005f, 0f);
    public static Vector3 WHISTLE_POSITION_OFFSET = new Vector3(0f, 0.005f, 0f);

    public bool unableToThrowWhenArea = true;

	#region Accessors

	// returns the instance
	public static LureManager Instance {
		get {
			return _instance;
		}
	}

	// Current Lure state of the lure
	public LureState LureCurrentState {
		get {
			return _lureCurrentState;
		}
		set {
			// Setting the state it already holds does nothing, so no event fires twice for the
			// same state.
			if (_lureCurrentState != value)
            {
				_lureCurrentState = value;
				// ClearLureTargets also returns the camera to Normal mode, so leaving targeting by
				// any of these three states resets the view.
				if (_lureCurrentState == LureState.OBTAINED) {
					ClearLureTargets();
					
                    // throw event so the HUD knows we can throw the light
					if(OnGotLure != null) {
						OnGotLure();
					}
				} else if (_lureCurrentState == LureState.OBTAINABLE) {
					ClearLureTargets();
					HideLureAreaEffect();
					if( OnLureConsumed != null ) {
						OnLureConsumed();
					}
				} else if (_lureCurrentState == LureState.ONGROUND) {
					ClearLureTargets();
					HideLureAreaEffect();
					if( OnLureThrown != null ) {
						OnLureThrown();
					}
				} else if (_lureCurrentState == LureState.TARGETING) {
					if( OnLureTargeting != null ) {
						OnLureTargeting();
					}
				}
            }
		}
	}

	public Square LureTarget {
		get { return m_lureTarget; }
	}

	#endregion

	#endregion

	private void Awake() {
		_instance = this;
		// lureAreaEffect must carry a Projector, since every resize works on this component.
		lureAreaEffectProjector = lureAreaEffect.GetComponent<Projector>();
        AREA_POSITION_OFFSET = new Vector3(0f, areaEffectVOffset, 0f);
        WHISTLE_POSITION_OFFSET = new Vector3(0f, whistleFxVOffset, 0f);
    }

	public ActionsPool.Action.ActionType SquareSelect(Square target) {
		if (LureCurrentState == LureState.TARGETING)
        {
            // Equivalent to !unableToThrowWhenArea || !showAreaEffect: the throw is allowed unless
            // the setting is on and a preview is showing.
            if (!unableToThrowWhenArea || (unableToThrowWhenArea && !showAreaEffect))
            {
                // A tap on a square outside the candidates leaves the state at TARGETING and falls
                // through to return None.
                if (IsSquareInLureTargets(target))
                {
                    m_lureTarget = target;
                    LureCurrentState = LureState.THROWING;
                    return ActionsPool.Action.ActionType.ThrowLure;
                }
            }
            else
            {
                HideLureAreaEffect();
                return ActionsPool.Action.ActionType.None;
            }
		}

		return ActionsPool.Action.ActionType.None;
	}

	public bool IsSquareInLureTargets(Square square) {
		foreach (Square s in m_lureSquareTargets) {
			if (s == square) {
				return true;
			}
		}

		return false;
	}

	public bool CanWhistle(Board board, Square origin)
	{
		short[] blockingZoneIds = board.GetOccupedZonesIds();
        // Whistling is allowed as soon as GetSquaresAround finds at least one square within
        // whistleAOE around the origin.
        List<Square> squaresAround = board.GetSquaresAround(origin, whistleAOE, true, false, true, true, blockingZoneIds);
		if (squaresAround.Count > 0) return true;
		return false;
	}


	public void ComputeLureTarget(Board board, Square origin) {
		// Earlier candidates are cleared first, so repeated calls do not stack targets; this
		// resets the camera to Normal just before it is switched to Lure.
		ClearLureTargets();

        CameraManager.Instance.MainCamera.ChangeCameraMode(InfiltrationCamera.CameraModeParameters.CameraMode.Lure);
		
        short[] blockingZoneIds = board.GetOccupedZonesIds();
		List<Square> squaresAround = board.GetSquaresAround(origin, lureRange, true, true, true, false, blockingZoneIds);
		List<Square> squaresAroundEnemies = board.GetSquaresAroundEnemies(lureAOE);

		// Only keep the targets that are near an enemy or hold a laser
		foreach ( Square square in squaresAround ) {
			// A square within lureRange is kept if it is also within lureAOE of an enemy, or if
			// its first square action is exactly a LaserSquare; the GetType comparison does not
			// match subclasses.
			if (squaresAroundEnemies.IndexOf(square) != -1 
				|| (square.squareActions.Length > 0 && square.squareActions[0].GetType() == typeof(LaserSquare))) {
				m_lureSquareTargets.Add(square);
			}
		}

		int idx = 0;
		foreach ( Square square in m_lureSquareTargets ) {
			// With 3 pooled markers and 5 targets, indices 3 and 4 instantiate new circles
			// parented to this manager; the three existing ones are moved and reused.
			if (idx >= m_lureTargets.Count) {
				m_lureTargets.Add(Instantiate(lureTargetCircle).GetComponent<Animator>());
				m_lureTargets[idx].transform.parent = this.transform;
			}
			// The prefab's own local position is added as an offset above the square.
			m_lureTargets[idx].transform.position = square.transform.position + lureTargetCircle.transform.localPosition;
			m_lureTargets[idx].gameObject.SetActive(true);
			m_lureTargets[idx].SetTrigger("show");
			idx++;
		}
	}

	public void HandleHoldSquare( Vector2 _screenPos ) {
		// The flag is raised even when the held square is not a valid target, which still blocks a
		// throw in SquareSelect.
		showAreaEffect = true;
		Square square = GameManager.GetSquareFromScreenPosition( _screenPos );
		if( square != null && LureCurrentState == LureState.TARGETING && m_lureSquareTargets.IndexOf(square) != -1) {
			ShowLureAreaEffect(square.transform.position, lureAOE, true);
		}
	}

	public void HandleHoldEndSquare( Vector2 _vector, float _actionLenght ) {
		HideLureAreaEffect();
	}

	public void ClearLureTargets() {
        CameraManager.Instance.MainCamera.ChangeCameraMode(InfiltrationCamera.CameraModeParameters.CameraMode.Normal);

		foreach (Animator squareTarget in m_lureTargets) {
			squareTarget.gameObject.SetActive(false);
		}

		m_lureSquareTargets.Clear();
	}

	public void ShowLureAreaEffect(Vector3 squarePosition, int range, bool preview)
    {
		// The projector size is 1.2 per unit of range, so range 2 gives an orthographicSize of
		// 2.4; a preview grows at lurePreviewGrowSpeed, real feedback at lureFeedbackGrowSpeed.
		ChangeProjectorSize(1.2f * range , preview ? lurePreviewGrowSpeed : lureFeedbackGrowSpeed);
        lureAreaEffect.transform.position = squarePosition + AREA_POSITION_OFFSET;
	}

	public void HideLureAreaEffect() {
		showAreaEffect = false;
		ChangeProjectorSize(0f , lureFeedbackGrowSpeed);
	}

	private void ChangeProjectorSize(float _destValue, float _duration) {
		// A request for the size already being targeted is ignored, so repeated hold events do not
		// restart the animation; a new size stops the running coroutine first.
		if (lureProjectorCoroutineDestValue != _destValue) {
			lureProjectorCoroutineDestValue = _destValue;
			if (lureProjectorCoroutine != null) {
				StopCoroutine(lureProjectorCoroutine);
			}
			lureProjectorCoroutine = StartCoroutine(ChangeProjectorSizeCoroutine(_destValue, _duration));
		}
	}

	private IEnumerator ChangeProjectorSizeCoroutine(float _destValue, float _duration) {
		float progress = 0f;
		float startTime = Time.time;
		float startValue = lureAreaEffectProjector.orthographicSize;
		while (progress < 1f) {
			// Progress is elapsed time over _duration: with 0.25, after 0.1 s it is 0.4;
			// Mathf.Lerp clamps past 1, so the last frame lands exactly on _destValue.
			progress = (Time.time - startTime)/_duration;
			lureAreaEffectProjector.orthographicSize = Mathf.Lerp(startValue, _destValue, progress);
			yield return null;
		}
	}

    public void Graf(Square _target)
    {
        whistleFx.transform.position = _target.transform.position + WHISTLE_POSITION_OFFSET;
        whistleFx.Play(grafAOE);
        Lure(_target, grafAOE, LureType.Normal, LureAchievementType.Graf);
    }

    public void CutFence(Square _target)
    {
        whistleFx.transform.position = _target.transform.position + WHISTLE_POSITION_OFFSET;
        whistleFx.Play(cutFenceAOE);
        Lure(_target, cutFenceAOE, LureType.Normal, LureAchievementType.CutFence);
    }

    public void Whistle(Square _target)
    {
        whistleFx.transform.position = _target.transform.position + WHISTLE_POSITION_OFFSET;
        whistleFx.Play(whistleAOE);
        Lure(_target, whistleAOE, LureType.Normal, LureAchievementType.Whistle);
    }

    public void Alarm(Square _target)
    {
        alarmFx.transform.position = _target.transform.position + WHISTLE_POSITION_OFFSET;
        alarmFx.Play(alarmAOE);
        Lure(_target, alarmAOE, LureType.Alarm, LureAchievementType.Other);
    }

    public void DogBark(Square _target)
    {
        dogFx.transform.position = _target.transform.position + WHISTLE_POSITION_OFFSET;
        dogFx.Play(dogAOE);
        Lure(_target, dogAOE, LureType.Dog, LureAchievementType.Other);
    }

	public void LureThrow() {
		LureCurrentState = LureState.OBTAINABLE;
	}

	public void LureBreak() {
        // Uses m_lureTarget, which SquareSelect stored when the throw was chosen.
        AudioManager.Instance.PlaySound3D("lure_break", m_lureTarget.transform.position);
        whistleFx.transform.position = m_lureTarget.transform.position + WHISTLE_POSITION_OFFSET;
        whistleFx.Play(lureAOE);
        Lure(m_lureTarget, lureAOE, LureType.Normal, LureAchievementType.Lure);
        FxsManager.instance.PlayFx("BreakingBottle", m_lureTarget.transform.position);
    }

    public void Lure( Square _centralSquare, int _range, LureType _lureType, LureAchievementType _AchievementType ) {
		HideLureAreaEffect();
        
        // Range 1 plays the small noise effect; any other range plays the big one.
        if (_range == 1)
        {
            FxsManager.instance.PlayFx("Noise_Small", _centralSquare.transform.position);
        }
        else
        {
            FxsManager.instance.PlayFx("Noise_Big", _centralSquare.transform.position);
        }

        // Only an actual lure triggers the square's own lure actions and the laser achievement;
        // whistles, graffiti, fences, alarms and dogs skip this.
        if ( _AchievementType == LureAchievementType.Lure ) {
            if ( _centralSquare.ContainsLaser() ) {
                AchievementsManager.GetInstance().IncrementAchievement13();
            }
            _centralSquare.DoLureActions();
        }

        // An empty blocking-zone array is passed here, unlike CanWhistle and ComputeLureTarget,
        // which pass the board's occupied zone ids.
        List<Square> squaresAround = Player.Instance.Mov.currentBoard.GetSquaresAround(_centralSquare, _range, false,false, true, false, new short[]{});

        int enemiesAttracted = 0;
        int enemiesInRangeWithoutCameras = 0;


        foreach (Square squareAround in squaresAround)
        {
            foreach(Enemy enemy in squareAround.EnemiesOnList)
            {
                // Camera enemies are neither alerted nor counted.
                if (enemy.enemyType != Enemy.EnemyType.Camera)
                {
                    // Alarm and Dog noises use type Other, so they alert enemies without adding to
                    // this achievement count.
                    if( _AchievementType != LureAchievementType.Other ) enemiesInRangeWithoutCameras++;
                    enemy.ImpactedByLure(_centralSquare, _lureType);
                    enemiesAttracted++;
                }
            }
        }

        if (enemiesInRangeWithoutCameras > 0) { AchievementsManager.GetInstance().IncrementAchievement08(enemiesInRangeWithoutCameras); }

        // A whistle reaching 3 non-camera enemies completes achievement 10; a lure needs 5 for
        // achievement 11.
        if (_AchievementType == LureAchievementType.Whistle && enemiesAttracted >= 3) { AchievementsManager.GetInstance().CompleteAchievement10(); }
        if (_AchievementType == LureAchievementType.Lure && enemiesAttracted >= 5) { AchievementsManager.GetInstance().CompleteAchievement11(); }
    }

	IEnumerator ShowLureAreaEffectThenHide( Square _centralSquare, int _range ) {
		ShowLureAreaEffect( _centralSquare.transform.position, _range, false);
		yield return new WaitForSeconds(1f);
		HideLureAreaEffect();
	}

	public void CancelTargetingAction() {
		// Returning to OBTAINED goes through the setter, so the markers are cleared, the camera is
		// reset and OnGotLure fires again.
		if( LureCurrentState == LureState.TARGETING ) {
			LureCurrentState = LureState.OBTAINED;
		}
	}

	public enum LureState { OBTAINABLE, OBTAINED, ONGROUND, TARGETING, THROWING }
	public enum LureType { None, Normal, Alarm, Dog, Camera }
	public enum LureAchievementType { Whistle, Lure, Graf, CutFence, Other }

}
