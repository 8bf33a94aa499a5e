/*
 * Drives the player's Animator from gameplay calls: each public action sets a trigger or
 * parameter, and many also record a root target and start a wait on a named state. Each frame,
 * Update blends the panic weight toward the current layer and pins the root onto rootTarget during
 * movement states through the guarded MatchTarget wrapper. It also tracks the awaited state in two
 * phases, entering it and then reaching a ReadyForAction state, before raising OnPassiveAnimReach;
 * while nothing is awaited it plays random idle events at intervals.
 */
using UnityEngine;
using System.Collections;

public class PlayerAnimator : MonoBehaviour
{
	/***** Attributs *****/

	public Animator animator;


	public float layerTransitionSpeed = 10;

	[Header("Layers")]
	float spottedWeight;
	public AnimLayer currentLayer = AnimLayer.Safe;



	public float idleEventInterval = 10;
	/// <summary>
	/// Exclusive upper bound for the integer Random.Range in Update, so ids 0, 1 and 2 can come
	/// out; the debug keys use the same three ids.
	/// </summary>
	private int idleEventMax = 3; // random events
	[Header("Idle events")]
	private float idleStartTime;



	[Header("Runtime events")]

	public string waitingForAnim;
	public bool waitingAnimDone = false;
	bool waitForPassiveAnim = false;
	bool endAction = false;

	public AnimEndDelegate OnPassiveAnimReach;



	Vector3 rootTarget;

	/// <summary>
	/// Latch so OnReachManholeDeep fires once per jump; JumpInManhole clears it.
	/// </summary>
	bool jumpInManholeEnd;

	public VoidDelegate OnReachManholeDeep;



	[Header("Defeat event")]

	private int defeatEventMax = 3; // random defeat events



	[Header("Speed up anim")]
	public float baseSpeed = 1;
	public float speedUpValue = 2;




	/***** Functions *****/

	/*** Unity system ***/

	void Awake()
	{
		// The idle timer starts at load, so the first idle event comes idleEventInterval seconds
		// later unless a finished awaited action resets the timer first.
		idleStartTime = Time.time;
		StopSpeedUpAnim();
	}
	// Use this for initialization
	void Start ()
	{
		animator.SetTrigger("startLevel");
	}

	// Update is called once per frame
	void Update()
	{
		// debug idle anim
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			PlayIdleEvent(0);
		}
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			PlayIdleEvent(1);
		}
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			PlayIdleEvent(2);
		}

		// increment/decrement the panic layer weight
		if (currentLayer == AnimLayer.Spotted)
		{
			if (spottedWeight<1)
			{
				spottedWeight += Time.deltaTime*layerTransitionSpeed;
			}
			
		}
		else
		{
			if (spottedWeight>0)
			{
				if (spottedWeight>=1)
				{
					// Fires only on the first decreasing frame after a full ramp, while the weight
					// is still at or above 1; leaving Spotted mid-ramp lowers the weight without
					// this trigger.
					animator.SetTrigger("toSafe");
				}
				spottedWeight -= Time.deltaTime*layerTransitionSpeed;
			}
			
		}
		// set the panic layer weight
		animator.SetFloat("panicMode", spottedWeight);

		// if playing an looping mouvement
		AnimatorStateInfo ainfo = animator.GetCurrentAnimatorStateInfo(0);
		// Outside transitions, the root is pulled onto rootTarget in position only (rotation
		// weight 0) from 10 to 95 percent of these states.
		if ((ainfo.IsName("Walk") ||
			ainfo.IsName("CrossFence") ||
			ainfo.IsName("Hide") ||
			ainfo.IsName("Unhide")) &&
			!animator.IsInTransition(0))
		{
			MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(new Vector3(1.0f, 1.0f, 1.0f), 0.0f), 0.10f,0.95f);
		}
		// if climbing stairs
		else if(ainfo.IsName("ClimbStairs") && !animator.IsInTransition(0))
		{
			// Two windows: one match runs up to 90 percent, and past that point a second match
			// covers the rest of the state; the branches below split the same way at their own
			// points.
			if (ainfo.normalizedTime<=0.90f)
			{
				MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 0.0f), 0.65f, 0.9f);
			}
			else
			{
				MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(new Vector3(1.0f, 1.0f, 1.0f), 0.0f), 0.90f, 1f);
			}
			
		}
		// if down stairs
		else if(ainfo.IsName("DownStairs") && !animator.IsInTransition(0))
		{
			if (ainfo.normalizedTime<=0.95f)
			{
				MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 0.0f), 0.60f, 0.95f);
			}
			else
			{
				MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(new Vector3(1.0f, 1.0f, 1.0f), 0.0f), 0.95f, 1f);
			}
			
		}
		// if climbing up
		else if(ainfo.IsName("ClimbUp") && !animator.IsInTransition(0))
		{
			if (ainfo.normalizedTime<=0.90f)
			{
				MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 0.0f), 0.7f, 0.90f);
			}
			else
			{
				MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(new Vector3(1.0f, 1.0f, 1.0f), 0.0f), 0.90f, 1f);
			}
			
		}
		// if jumping down
		else if(ainfo.IsName("JumpDown") && !animator.IsInTransition(0))
		{
			if (ainfo.normalizedTime<=0.85f)
			{
				MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 0.0f), 0.7f, 0.85f);
			}
			else
			{
				MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(new Vector3(1.0f, 1.0f, 1.0f), 0.0f), 0.85f, 1f);
			}
			
		}
		// if falling in manhole
		else if(ainfo.IsName("JumpInManhole") && !animator.IsInTransition(0) && !jumpInManholeEnd)
		{
			// normalizedTime reaches 1 when the state's first loop completes; the latch stops the
			// callback repeating on later frames of the same state.
			if (ainfo.normalizedTime>=1f)
			{
				jumpInManholeEnd = true;
				if (OnReachManholeDeep!=null)
				{
					OnReachManholeDeep();
				}
			}
		}

		// if animation of another character
		if (waitForPassiveAnim)
		{
			// if he reach his animation
			if(waitingAnimDone)
			{
				// if the reach its last state
				if (ainfo.IsTag("ReadyForAction") && !animator.IsInTransition(0))
				{
					// he can start kicking
					animator.SetFloat("kickMove", 1f);

					
						
					// no longer waiting
					idleStartTime = Time.time;
					// Clearing the wait here lets idle events resume, counted from this moment.
					waitForPassiveAnim = false;

					// tell the object he's does its animation
					if (OnPassiveAnimReach!=null)
					{
						// endAction carries the flag given by the action method: false for the
						// door switch and the denial animation, true for the others.
						OnPassiveAnimReach(waitingForAnim, endAction);
					}
				}
			}
			else
			{
				// if starting the animation
				if (ainfo.IsName(waitingForAnim))
				{
					// First phase done: the awaited state has been entered, so later frames look
					// for a state tagged ReadyForAction instead.
					waitingAnimDone = true;
				}
			}
		}
		else // if not waiting he check if should play idle anim
		{
			if (Time.time>=(idleStartTime+idleEventInterval))
			{
				// With an interval of 10, an idle event at time 20 sets the timer to 23, so the
				// next one is due at 33.
				idleStartTime = Time.time+3f; // prevent double call
				PlayIdleEvent(Random.Range(0, idleEventMax)); // play idle event
			}
		}
		
	}


	/*** Enumerator ***/
	IEnumerator WaitEndAnim(string _animName, bool _endAction)
	{
		// Arming one frame late means Update in the calling frame still sees the old wait; a new
		// call overwrites any pending wait, since every action shares these fields.
		yield return null;
		waitingForAnim = _animName;
		waitingAnimDone = false;
		waitForPassiveAnim = true;
		endAction = _endAction;
	}

	/*** API ***/
	public void UseSafeLayer()
	{
		currentLayer = AnimLayer.Safe;
	}
	public void UseSpottedLayer()
	{
		currentLayer = AnimLayer.Spotted;
	}

	public void EndLevel()
	{
		animator.SetTrigger("endLevel");
	}

	public void CutGriling()
	{
		animator.SetTrigger("cutGrilling");
		StartCoroutine(WaitEndAnim("CutGrilling", true));
	}

	public void StartGraf()
	{
		// Clears any toSafe trigger still set from leaving the Spotted layer before the graffiti
		// trigger.
		animator.ResetTrigger("toSafe");
		animator.SetTrigger("startGraf");
	}
	public void EndGraf()
	{
		animator.SetTrigger("endGraf");
	}

	public void CancelGraf()
	{
		// Hides the spray through the PlayerAnimationEvents component on the same GameObject
		// before the cancel trigger is set.
		GetComponent<PlayerAnimationEvents>().HideSpray();
		animator.SetTrigger("cancelGraf");
	}

	public void Whistle()
	{
		animator.SetTrigger("whistle");
		StartCoroutine(WaitEndAnim("Whistle", true));
	}

	public void GetLure()
	{
		animator.SetTrigger("getLure");
	}

	public void PrepareLure()
	{
		animator.SetTrigger("prepareLure");
	}
	public void CancelLure()
	{
		animator.SetTrigger("cancelLure");
	}
	public void ThrowLure()
	{
		animator.SetTrigger("throwLure");
	}

	public void DisruptCamera()
	{
		animator.SetTrigger("disruptCameras");
		StartCoroutine(WaitEndAnim("UseCameraSwitch", true));
	}

	public void UseSecurityDoorSwitch()
	{
		animator.SetTrigger("useDoorSwitch");
		StartCoroutine(WaitEndAnim("UseSecurityDoorSwitch", false));
	}

	public void JumpInManhole()
	{
		jumpInManholeEnd = false;
		animator.SetTrigger("inManhole");
	}
	public void JumpOutManhole()
	{
		animator.SetTrigger("outManhole");
		StartCoroutine(WaitEndAnim("JumpOutManhole", true));
	}

	public void ClimbUp(Vector3 _matchPosition)
	{
		// Update's matching branches read rootTarget every frame, so each movement call replaces
		// the target of any previous one.
		rootTarget = _matchPosition;
		animator.SetTrigger("climbUp");
		StartCoroutine(WaitEndAnim("ClimbUp", true));
	}

	public void JumpDown(Vector3 _matchPosition)
	{
		rootTarget = _matchPosition;
		animator.SetTrigger("jumpDown");
		StartCoroutine(WaitEndAnim("JumpDown", true));
	}

	public void StartWalking(Vector3 _matchPosition)
	{
		rootTarget = _matchPosition;
		animator.SetTrigger("walk");
		StartCoroutine(WaitEndAnim("Walk", true));
	}

	public void CrossFence(Vector3 _matchPosition)
	{
		rootTarget = _matchPosition;
		animator.SetTrigger("crossFence");
		StartCoroutine(WaitEndAnim("CrossFence", true));
	}

	public void ClimbStairs(Vector3 _matchPosition)
	{
		rootTarget = _matchPosition;
		animator.SetTrigger("climbStairs");
		StartCoroutine(WaitEndAnim("ClimbStairs", true));
	}
	public void DownStairs(Vector3 _matchPosition)
	{
		rootTarget = _matchPosition;
		animator.SetTrigger("downStairs");
		StartCoroutine(WaitEndAnim("DownStairs", true));
	}

	public void Hide(Vector3 _matchPosition)
	{
		rootTarget = _matchPosition;
		animator.SetTrigger("hide");
		StartCoroutine(WaitEndAnim("Hide", true));
	}
	public void UnHide(Vector3 _matchPosition)
	{
		rootTarget = _matchPosition;
		animator.SetTrigger("unhide");
		StartCoroutine(WaitEndAnim("Unhide", true));
	}
	public void SetHiddenState(bool _state)
	{
		animator.SetBool("isHidden", _state);
	}

	public void ImpossibleAction()
	{
		animator.SetTrigger("impossible");
		StartCoroutine(WaitEndAnim("Deny", false));
	}

	public void Defeated()
	{
		// The integer overload of Random.Range excludes defeatEventMax, so the float gets 0, 1 or
		// 2.
		animator.SetFloat("defeatedAnim", Random.Range(0, defeatEventMax));
		animator.SetTrigger("defeated");
	}

	public void PlayIdleEvent(int _eventId)
	{
		animator.SetFloat("idleEventBlend", _eventId);
		animator.SetTrigger("idleEvent");
	}


	public void StartSpeedUpAnim()
	{
		animator.speed = speedUpValue;
	}
	public void StopSpeedUpAnim()
	{
		animator.speed = baseSpeed;
	}

	public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget target, MatchTargetWeightMask weightMask, float normalisedStartTime, float normalisedEndTime)
	{
		// Skips while a match is already running, so Update's per-frame calls do not restart it.
		if (animator.isMatchingTarget)
			return;
		
		// Repeat wraps looping time into 0 to 1: at 2.3 the check uses 0.3, so a looping state can
		// match again each cycle.
		float normalizeTime = Mathf.Repeat(animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 1f);
		if ( normalizeTime > normalisedEndTime)
			return;
		
		animator.MatchTarget(matchPosition, matchRotation, target, weightMask, normalisedStartTime, normalisedEndTime);
	}


	/*** Utils ***/
	public delegate void AnimEndDelegate(string _stateName, bool _actionDone);
	public delegate void VoidDelegate();
	
	public enum AnimLayer
	{
		Safe,
		Spotted
	}
	
}
