/*
 * Turns EasyTouch gesture events into game-level delegate calls. OnEnable subscribes the private
 * handlers and OnDisable removes them. Each handler filters the gesture before invoking its
 * delegate, and only if that delegate has subscribers. The filters include being over a HUD UI
 * object, the finger count, the swipe length, how long the touch has been held, and the drift from
 * its start point. The public Press methods ask for an action through OnActionWanted, while
 * ThrowActionEvent sends a chosen action to its own delegate. Awake stores the instance that the
 * static Instance accessor returns.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class InputManager : MonoBehaviour {
       
	#region Vars

	/// <summary>
	/// Overwritten by every Awake, so with two managers in a scene the last one to wake is the one
	/// Instance returns.
	/// </summary>
	private static InputManager instance;

	public bool debugModeOn = false;

	public delegate void ActionTypeDelegate(ActionsPool.Action.ActionType _actionType);
	public ActionTypeDelegate OnActionWanted;

	public delegate void BooleanDelegate(bool _boolean);

	public delegate void Vector2Delegate(Vector2 _vector2);
	public Vector2Delegate OnTouchStart;
	public Vector2Delegate OnTouchStay;
	public Vector2Delegate OnSwipe;
	public Vector2Delegate OnSelect;
	public Vector2Delegate OnShowInfosLayer;
	public Vector2Delegate OnHideInfosLayer;

    public delegate void Vector2NFloatDelegate(Vector2 _vector2, float _float);
	public Vector2NFloatDelegate OnSwipeEnd;

	public delegate void FloatDelegate(float _pinchIntensity);
	public FloatDelegate OnPinch;
	public VoidDelegate OnPinchEnd;

    public delegate void VoidDelegate();
	public VoidDelegate OnTouchEnd;

	public VoidDelegate OnWhistle;
	public VoidDelegate OnSkipTurn;
    public VoidDelegate OnPaint;
    public VoidDelegate OnCutGrilling;
    public VoidDelegate OnPendingActionCancel;

	/// <summary>
	/// Seconds a single finger must be held before Touch raises OnTouchStay; a shorter press raises
	/// nothing.
	/// </summary>
	public float throwLureDelay = 0.2f;
	/// <summary>
	/// Compared with the swipe vector's magnitude divided by Screen.dpi: at 400 dpi, a swipe vector
	/// of magnitude 2000 gives 5, which just reaches the default.
	/// </summary>
	public float minSwipeDelta = 5f;
	/// <summary>
	/// Scaled by Screen.dpi in Awake: at 400 dpi, 400 × 0.002 = 0.8 is handed to EasyTouch as the
	/// swipe tolerance.
	/// </summary>
	public float swipeToleranceDPIRatio = 0.002f;
	/// <summary>
	/// Stays -1 until Awake runs and sets it to 0, so reads made before Awake see -1.
	/// </summary>
	int defaultFingerId = -1;

	#endregion

	void Awake() {
		// Init the singleton
		instance = this;

		// Set up the swipe tolerance relative to the screen dpi
		EasyTouch.SetSwipeTolerance(Screen.dpi * swipeToleranceDPIRatio);

		defaultFingerId = 0;
	}

	void OnEnable() {
		// Every handler added here is removed in OnDisable; the two lists must stay matched or a
		// disabled manager keeps receiving gestures.
		EasyTouch.On_SwipeEnd += SwipeEnd;

		EasyTouch.On_Pinch += Pinch;
		EasyTouch.On_PinchEnd += PinchEnd;
		EasyTouch.On_LongTapStart += LongTapStart;
		EasyTouch.On_LongTapEnd += LongTapEnd;

		EasyTouch.On_TouchStart += TouchStart;
		EasyTouch.On_TouchDown += Touch;
		EasyTouch.On_TouchUp += TouchEnd;
	}

	void OnDisable() {
		EasyTouch.On_SwipeEnd -= SwipeEnd;

		EasyTouch.On_Pinch -= Pinch;
		EasyTouch.On_PinchEnd -= PinchEnd;
		EasyTouch.On_LongTapStart -= LongTapStart;
		EasyTouch.On_LongTapEnd -= LongTapEnd;

		EasyTouch.On_TouchStart -= TouchStart;
		EasyTouch.On_TouchDown -= Touch;
		EasyTouch.On_TouchUp -= TouchEnd;
	}

	void SwipeEnd(Gesture _gesture) {
		DebugLog ("SwipeEnd => " + _gesture.swipeVector + " / " + Screen.dpi + " => " + (_gesture.swipeVector.magnitude / Screen.dpi));

		// A swipe that ends over a HUD UI element is dropped before any length check.
		if (HUDInGameManager.Instance.IsPositionOverUIObject(_gesture.position))
		{
			DebugLog("UI Canceled the touch !");
			return;
		}

		// Check is we are swiping (if the finger drags a long enough distance)
		if( _gesture.touchCount == 1
		&& (_gesture.swipeVector.magnitude / Screen.dpi) >= minSwipeDelta
		&& OnSwipeEnd != null ) {
			// The gesture's actionTime travels along as the second argument, so listeners get the
			// swipe's duration together with its vector.
			OnSwipeEnd(_gesture.swipeVector, _gesture.actionTime);
		}
	}

	void Pinch(Gesture _gesture) {
		if( OnPinch != null ) {
			OnPinch( _gesture.deltaPinch );
		}
	}

	void PinchEnd(Gesture _gesture) {
		DebugLog( "Pinch end" );
		if( OnPinchEnd != null ) {
			OnPinchEnd();
		}
	}

	void LongTapStart(Gesture _gesture) {
		if( OnShowInfosLayer != null ) {
			OnShowInfosLayer( _gesture.position );
		}
	}

	void LongTapEnd(Gesture _gesture) {
		if( OnHideInfosLayer != null ) {
			OnHideInfosLayer( _gesture.position );
		}
	}

	void TouchStart(Gesture _gesture) {
		DebugLog("TouchStart");
		if (HUDInGameManager.Instance.IsPositionOverUIObject(_gesture.position))
		{
			DebugLog("UI Canceled the touch !");
			return;
		}
		// Touches with two or more fingers never start a single touch, leaving them to the pinch
		// handlers.
		if ( _gesture.touchCount == 1 //no multi touch
		&& OnTouchStart != null )
		{
			OnTouchStart( _gesture.position );
		}
	}

	void Touch(Gesture _gesture) {
		DebugLog ("Touch Stay");
		// actionTime must strictly exceed throwLureDelay, so the first frames of a press raise
		// nothing.
		if( _gesture.touchCount == 1 //no multi touch
		 && _gesture.actionTime > throwLureDelay  
        && OnTouchStay != null )
		{
            OnTouchStay(_gesture.position);
		}
		
	}

	void TouchEnd(Gesture _gesture) {
        // OnTouchEnd fires before the UI check, so listeners see the finger lift even when it ends
        // over a HUD element; only OnSelect is suppressed there.
        if (_gesture.touchCount <= 1)
        {
            DebugLog("OnTouchEnd");
            if (OnTouchEnd != null)
            {
                OnTouchEnd();
            }
        }

        if (HUDInGameManager.Instance.IsPositionOverUIObject(_gesture.position))
        {
            DebugLog("UI Canceled the touch end!");
            return;
        }

        if (_gesture.touchCount <= 1) 
        {
            DebugLog("OnSelect");

            if (OnSelect != null)
            {
                // Selection needs the finger to end under 30 pixels from where it started: from
                // (100,100) to (120,110) is about 22.4, so it selects, while a longer drag does
                // not.
                if ((_gesture.position - _gesture.startPosition).magnitude < 30f)
                {
                    OnSelect(_gesture.position);
                }
            }
        }
		
	}

	#region Actions

	/// <summary>
	/// Each Press method only requests an action by type through OnActionWanted; the effect
	/// delegates such as OnWhistle are raised later through ThrowActionEvent.
	/// </summary>
	public void PressWhistle() {
		OnActionWanted (ActionsPool.Action.ActionType.Whistle);
	}

	public void PressSkipTurn() {
		OnActionWanted (ActionsPool.Action.ActionType.Wait);
	}

	public void PressPaint() {
		OnActionWanted (ActionsPool.Action.ActionType.Paint);
	}

	public void PressDisruptCamera() {
		OnActionWanted (ActionsPool.Action.ActionType.DisruptCameras);
	}

	public void PressDoorSwitch() {
		OnActionWanted (ActionsPool.Action.ActionType.UseDoorSwitch);
	}

	public void PressActivateAlarm() {
		OnActionWanted (ActionsPool.Action.ActionType.ActivateAlarm);
	}

	public void PressOpenManhole() {
		OnActionWanted (ActionsPool.Action.ActionType.UseManhole);
	}

    public void PressCutGrilling()
    {
		OnActionWanted (ActionsPool.Action.ActionType.CutGrilling);
    }

	public void PressHide() {
		OnActionWanted (ActionsPool.Action.ActionType.Hide);
	}

	/// <summary>
	/// Only Wait, Whistle, CutGrilling and Paint map to a delegate here; any other action type
	/// passes through the switch without raising anything.
	/// </summary>
	public void ThrowActionEvent( ActionsPool.Action _action ) {
		switch (_action.action) {
		case ActionsPool.Action.ActionType.Wait:
			if (OnSkipTurn != null) {
				OnSkipTurn ();
			}
			break;
		case ActionsPool.Action.ActionType.Whistle:
			if (OnWhistle != null) {
				OnWhistle ();
			}
			break;
        case ActionsPool.Action.ActionType.CutGrilling:
            if (OnCutGrilling != null)
            {
                OnCutGrilling();
            }
            break;
        case ActionsPool.Action.ActionType.Paint:
            if (OnPaint != null)
            {
                OnPaint();
            }
            break;
        }
	}

	#endregion

	#region Accessors

	// return the instance
	public static InputManager Instance {
		get {
			// A missing manager is logged as an error, but null is still returned to the caller.
			if( instance == null ) {
				Debug.LogError("No InputManager in this scene.");
			}
			return instance;
		}
	}

	public int DefaultFingerId {
		get { return defaultFingerId; }
	}

	#endregion

	#region Sub methods

	/// <summary>
	/// Messages print only while debugModeOn is set; callers still build their strings either way.
	/// </summary>
	private void DebugLog(string _log) {
		if (debugModeOn) {
			Debug.Log(_log);
		}
	}

	#endregion


}
