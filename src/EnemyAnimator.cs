using UnityEngine;
using System.Collections;

/// <summary>
/// Drives a guard's or a dog's Animator. The Animator sits on the enemy's own object, so the
/// animation events reach Enemy (UseTurnOffLaserAlarmAnimEvent...). The enemy's MoveOnBoard uses
/// root motion: a walk or stairs step ends when its state has played, through OnPassiveAnimReach.
/// </summary>
[RequireComponent(typeof(Animator))]
public class EnemyAnimator : MonoBehaviour
{
	/***** Attributs *****/

	private Animator animator;


	[Header("Runtime events")]

	public string waitingForAnim;
	public bool waitingAnimDone = false;
	bool waitForPassiveAnim = false;
	bool endAction = false;

	public AnimEndDelegate OnPassiveAnimReach;



	Vector3 rootTarget;



	[Header("Speed up anim")]
	public float baseSpeed = 1;
	public float speedUpValue = 2;




	/***** Functions *****/

	/*** Unity system ***/

	void Awake()
	{
		animator = GetComponent<Animator>();
		// Sets animator.speed to baseSpeed so a run always starts at normal speed.
		StopSpeedAnim();
	}

	// Update is called once per frame
	void Update()
	{
		AnimatorStateInfo ainfo = animator.GetCurrentAnimatorStateInfo(0);
		// The walk eases the root onto rootTarget over 10%-95% of its length.
		if (ainfo.IsName("Walk") && !animator.IsInTransition(0))
		{
			MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(new Vector3(1.0f, 1.0f, 1.0f), 0.0f), 0.10f, 0.95f);
		}
		// if climbing stairs
		else if (ainfo.IsName("ClimbStairs") && !animator.IsInTransition(0))
		{
			// Up to 90% the root is matched over 65%-90%; after that the last 10% snaps it the
			// rest of the way, so the enemy ends exactly on the target.
			if (ainfo.normalizedTime <= 0.90f)
			{
				MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 0.0f), 0.65f, 0.9f);
			}
			else
			{
				MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(new Vector3(1.0f, 1.0f, 1.0f), 0.0f), 0.90f, 1f);
			}
		}
		// if down stairs
		else if (ainfo.IsName("DownStairs") && !animator.IsInTransition(0))
		{
			if (ainfo.normalizedTime <= 0.95f)
			{
				MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 0.0f), 0.60f, 0.95f);
			}
			else
			{
				MatchTarget(rootTarget, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(new Vector3(1.0f, 1.0f, 1.0f), 0.0f), 0.95f, 1f);
			}
		}

		// if waiting for the end of a move
		if (waitForPassiveAnim)
		{
			if (waitingAnimDone)
			{
				// back in a state ready for the next action: the move is over
				if (ainfo.IsTag("ReadyForAction") && !animator.IsInTransition(0))
				{
					waitForPassiveAnim = false;

					if (OnPassiveAnimReach != null)
					{
						OnPassiveAnimReach(waitingForAnim, endAction);
					}
				}
			}
			else
			{
				// if starting the animation
				if (ainfo.IsName(waitingForAnim))
				{
					waitingAnimDone = true;
				}
			}
		}
	}


	/*** Enumerator ***/
	IEnumerator WaitEndAnim(string _animName, bool _endAction)
	{
		// Waits one frame before arming the wait, so the Update of this frame does not test the
		// new state name before the trigger has been seen by the animator.
		yield return null;
		waitingForAnim = _animName;
		waitingAnimDone = false;
		waitForPassiveAnim = true;
		endAction = _endAction;
	}

	/*** API ***/
	public void SetStateMode(AnimStateMode _mode)
	{
		// Blends the idle and walk poses: patrolling, standing guard or chasing.
		animator.SetFloat("stateMode", (float)_mode);
	}

	public void StartWalking(Vector3 _matchPosition)
	{
		// rootTarget must be set before the trigger; Update uses it as soon as the state is
		// entered.
		rootTarget = _matchPosition;
		animator.SetTrigger("walk");
		StartCoroutine(WaitEndAnim("Walk", true));
	}

	/// <summary>
	/// Follows the destination while the enemy walks, as its slot on the square may move.
	/// </summary>
	public void UpdateRootTarget(Vector3 _matchPosition)
	{
		rootTarget = _matchPosition;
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

	public void Surprised()
	{
		animator.SetTrigger("surprised");
	}

	public void Bark()
	{
		animator.SetTrigger("bark");
	}

	public void Sleep()
	{
		animator.SetTrigger("sleep");
	}

	public void Arrest()
	{
		animator.SetTrigger("arrest");
	}

	/// <summary>
	/// The state's events call Enemy.UseTurnOffLaserAlarmAnimEvent at the switch and
	/// Enemy.UseTurnOffLaserAlarmEndAnimEvent at its end, which ends the enemy's turn.
	/// </summary>
	public void UseTurnOffLaserAlarm()
	{
		animator.SetTrigger("turnOffLaserAlarm");
	}

	/// <summary>
	/// The state's events call Enemy.UseCameraSwitchAnimEvent at the switch and
	/// Enemy.UseCameraSwitchEndAnimEvent at its end, which ends the enemy's turn.
	/// </summary>
	public void UseCameraDisruptorSwitch()
	{
		animator.SetTrigger("useCameraSwitch");
	}


	public void StartSpeedUpAnim()
	{
		animator.speed = speedUpValue;
	}
	public void StopSpeedAnim()
	{
		animator.speed = baseSpeed;
	}

	public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget target, MatchTargetWeightMask weightMask, float normalisedStartTime, float normalisedEndTime)
	{
		// Unity ignores a second MatchTarget while one runs, and warns if the window has already
		// passed; both are checked here.
		if (animator.isMatchingTarget)
			return;

		// Repeat keeps only the fraction, so a looped state at 2.3 is compared as 0.3.
		float normalizeTime = Mathf.Repeat(animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 1f);
		if (normalizeTime > normalisedEndTime)
			return;

		animator.MatchTarget(matchPosition, matchRotation, target, weightMask, normalisedStartTime, normalisedEndTime);
	}


	/*** Utils ***/
	public delegate void AnimEndDelegate(string _stateName, bool _actionDone);

	public enum AnimStateMode
	{
		Walking,
		Waiting,
		Chasing
	}

}
