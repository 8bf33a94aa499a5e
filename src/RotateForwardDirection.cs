/*
 * Turns the object about its Y axis toward a requested horizontal direction over a fixed duration.
 * RotateForwardVector works out the signed angle and the target yaw, Update interpolates toward it
 * with Mathf.LerpAngle each frame, and EndRotate snaps to the target and raises OnEndRotate, which
 * MoveOnBoard uses to chain movement. IsFacingDirection repeats the angle test with a one-degree
 * tolerance.
 */
using UnityEngine;

public class RotateForwardDirection : MonoBehaviour 
{
	public bool debug ;

	public delegate void VoidDelegate ();
	public VoidDelegate OnStartRotate ;
	public VoidDelegate OnEndRotate ;

	public float moveRotationDuration	 = 0.15f;
	public float actionsRotationDuration = 0.15f;

	Transform trans ;

	bool rotate = false ;

	public float startRotation ;
	public float startRotationTime ;
	private float rotationDuration  ;
	private float destAngle ;
	public float DestAngle
	{
		get { return destAngle ; }
	}
		
	void Awake()
	{
		trans = transform ;
		startRotation = trans.localEulerAngles.y ;
		destAngle = startRotation ; 
	}

	/// <summary>
	/// The sign comes from the cross product. With forward (0,0,1) and target (1,0,0), Cross(...).y
	/// is -1, so +90 is kept and the yaw grows, turning right; for (-1,0,0) it is +1 and the angle
	/// is negated. A zero result ends at once through EndRotate, firing OnEndRotate before
	/// returning false.
	/// </summary>
	public bool RotateForwardVector(Vector3 _direction , bool _moveRotation)
	{	
		startRotation = trans.localEulerAngles.y;
		startRotationTime = Time.time;

		if(_moveRotation)
		{
			rotationDuration = moveRotationDuration ;
		}
		else
		{
			rotationDuration = actionsRotationDuration ;
		}

		// Compute orientation rotation
		float toAngle = Vector3.Angle(_direction , trans.forward);

		// Is right or left?
		if(Vector3.Cross(_direction , trans.forward).y > 0)
		{
			toAngle = - toAngle ;
		}

		toAngle = ToolsPersos.ClampAngle360(toAngle);

		if(toAngle != 0.0f)
		{
			destAngle = startRotation + toAngle;

			rotate = true ;
			
			if(OnStartRotate != null)
				OnStartRotate();

			return true;
		}
		else
		{
			EndRotate() ;
		}
		return false;
	}

	/// <summary>
	/// Percent is measured from startRotationTime. At 1 or more, EndRotate sets the yaw exactly to
	/// destAngle, so no interpolation remainder is left.
	/// </summary>
	void Update () 
	{
		if(rotate)
		{
			Vector3 newLocalRotation = trans.localEulerAngles;

			float percent = (Time.time - startRotationTime)/rotationDuration ;
			
			if(percent < 1.0f)
			{
				newLocalRotation.y = Mathf.LerpAngle(startRotation , destAngle , percent);
				trans.localEulerAngles = newLocalRotation;
			}
			else
			{
				EndRotate() ;
			}
		}
	}

	void EndRotate()
	{
		Vector3 newLocalRotation = trans.localEulerAngles;
		newLocalRotation.y = destAngle;
		trans.localEulerAngles = newLocalRotation;

		rotate = false ;
		
		if(OnEndRotate != null)
			OnEndRotate();
	}

	public bool IsRotationDone()
	{
		return !rotate ;
	}

	public bool IsFacingDirection(Vector3 _direction)
	{
		float toAngle = Vector3.Angle(_direction , trans.forward);
		
		// Is right or left?
		if(Vector3.Cross(_direction , trans.forward).y > 0)
		{
			toAngle = - toAngle ;
		}
		
		toAngle = ToolsPersos.ClampAngle360(toAngle);

		if(toAngle > 359.0f || toAngle < 1.0f )
		{
			return true ;
		}
				
		return false ;
	}

	private void DebugLog(string _log)
	{
		if(debug)
		{
			Debug.Log(_log);
		}
	}
}
