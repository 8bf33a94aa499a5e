/*
 * Counts elapsed frame time once started. When the count reaches timerDuration, it resets and
 * raises OnTimerEnd; on every other running frame it reports the remaining time through
 * OnTimerChange. StopTimer pauses without clearing the elapsed time, ResumeTimer continues from
 * it, and StartTimer restarts from zero.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    #region Exposed in inspector variables
    public float timerDuration = 3f;
    #endregion

    #region Delegates

    public delegate void VoidDelegate();
    public delegate void FloatDelegate(float _remainingTime);

    public VoidDelegate OnTimerStart;
    public VoidDelegate OnTimerStop;
    public VoidDelegate OnTimerEnd;
    public FloatDelegate OnTimerChange;

    #endregion

    #region Private Variables
    private bool started;
    private float currentDuration;

    #endregion

    #region Properties

    public bool Started
    {
        get
        {
            return started;
        }
    }

    #endregion

    public void StartTimer(float _duration)
    {
        timerDuration = _duration;
        StartTimer();
    }

    public void StartTimer()
    {
        started = true;
        currentDuration = 0f;
        if(OnTimerStart != null)
        {
            OnTimerStart();
        }
    }

    void EndTimer()
    {
        currentDuration = 0f;
        started = false;
        if(OnTimerEnd !=  null)
        {
            OnTimerEnd();
        }
    }

    /// <summary>
    /// Continues from the kept elapsed time and raises no event.
    /// </summary>
    public void ResumeTimer()
    {
        started = true;
    }

    public void StopTimer()
    {
        started = false;
        if(OnTimerStop != null)
        {
            OnTimerStop();
        }
    }

    private void Update()
    {
        if(!started)
            return;

        currentDuration += Time.deltaTime;

        // The frame that reaches the duration raises only OnTimerEnd, not a last OnTimerChange.
        if(currentDuration >= timerDuration)
        {
            EndTimer();
        }
        else
        {
            if(OnTimerChange != null)
            {
                OnTimerChange(GetRemainingTime());
            }
        }
    }

    /// <summary>
    /// Example: duration 3 after 2.5 s gives 0.5; after the timer ends it returns the full
    /// duration, since elapsed time was reset.
    /// </summary>
    public float GetRemainingTime()
    {
        return timerDuration - currentDuration;
    }
}
