/*
 * A serializable value named by _cursor that UpdateValue moves toward _targetValue at a constant
 * rate after an optional reaction delay; SetTarget sets the goal, and the statics derive durations
 * from sight range.
 */
using UnityEngine;

[System.Serializable]
public class ShaderFOVCursor
{
	public float 	_reactDelay;
	public float 	_duration;
	public float 	_targetValue;
	public float 	_currentValue;
	public string 	_cursor;

	public ShaderFOVCursor(string name, float startValue, float duration)
	{
		_targetValue = startValue;
		_currentValue = startValue;
		_cursor = name;
		_duration = duration;
	}

	public bool UpdateValue()
	{

		if (_reactDelay > 0)
		{
			_reactDelay -= Time.deltaTime;
			return false;
		}
		float delta = _targetValue - _currentValue;
		if (delta != 0)
		{
			// The rate is one unit per _duration seconds: with _duration 0.5, going from 0 to 1
			// takes half a second; an overshoot is clamped to the target.
			_currentValue += Time.deltaTime * (delta < 0 ? -1 : 1) / _duration;
			if ((delta < 0 && _currentValue < _targetValue) ||	// cursor goes to 0
			    (delta >= 0 && _currentValue > _targetValue))	// cursor goes to 1
				_currentValue = _targetValue;
			return true;
		}
		return false;
	}

	public void SetTarget(float target, float duration, float reactionDelay)
	{
		_duration = duration;
		_reactDelay = reactionDelay;
		_targetValue = target;
		if (_duration == 0)
		{
			_currentValue = _targetValue - 0.01f;
		}
	}

	public const float PROPAGATION_LENGHT = 0.3f;
	public const float CURSOR_LOWEST_VALUE = 0f;
	public const float CURSOR_HIGHEST_VALUE = 1f;

	public static float GetSquarePropagationDuration(SightDetect sight)
	{
		// With MaxSightDistance 10 this gives 0.006.
		return (PROPAGATION_LENGHT / sight.MaxSightDistance) * 0.2f;
	}

	public static float GetLinkPropagationDuration(SightDetect sight)
	{
		return (PROPAGATION_LENGHT / sight.MaxSightDistance) * 0.4f;
	}
}
