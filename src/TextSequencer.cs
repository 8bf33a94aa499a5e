/*
 * Runs its TextSequence on the given localizer, optionally looping and starting automatically
 * whenever the component is enabled.
 */
using UnityEngine;

public class TextSequencer : MonoBehaviour
{
    public TextSequence _sequence;
    public TextLocalize _localizer;
    public bool _loopSequence;
    public bool _activateOnEnable = true;

    void OnEnable()
    {
        if(_activateOnEnable)
        {
            Play();
        }
    }

    public void Play()
    {
        // Each call starts another coroutine. Disabling the object stops it before the text is
        // cleared.
        StartCoroutine(_sequence.RunSequence(_localizer, _loopSequence));
    }

    public void Stop()
    {
        _sequence.StopSequence();
    }
}
