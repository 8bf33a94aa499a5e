using UnityEngine;

/// <summary>
/// Drives the screen-edge tint: each state change fades the outline colour from wherever it
/// currently is toward the colour of the new state.
/// </summary>
public class HUDAlertManager : MonoBehaviour
{
    public enum AlertState
    {
        NORMAL,
        CHASED,
        WANTED,
        BUSTED,
        HIDDEN
    }

    // No state until Start's first change, so that change fades the outline in.
    private AlertState? m_currentState;

    public ValueMovementColor _alertScreenOutlineFade;

    public Color _colorNormal = new Color(0, 0, 0, 1);
    public Color _colorChased = new Color(1, 0, 0, 1);
    public Color _colorBusted = new Color(1, 0, 0, 1);
    public Color _colorHidden = new Color(0, 0, 0, 1);

    public float _chasedScreenFadeDuration = 4f;
    public float _bustedScreenFadeDuration = 0.4f;
    public float _hideScreenFadeDuration = 0.4f;

    Vector3 m_jaugeLocalScale = Vector3.one;

    // Use this for initialization
    void Start()
    {
        // The first fade starts from fully transparent black, so the tint appears gradually
        // instead of popping in.
        _alertScreenOutlineFade._valueA = new Color(0, 0, 0, 0); // aucun alpha au depart

        ChangeAlertState(AlertState.NORMAL);
    }

    /// <summary>
    /// Calling again with the current state does nothing, so a running fade is not restarted.
    /// WANTED matches no case, so it replays the previous target colour and duration.
    /// </summary>
    public void ChangeAlertState(AlertState newState)
    {
        // on ne fait rien si c'est le meme etat
        if (m_currentState == newState) return;

        // Starting from the current colour rather than the previous target keeps a fade
        // interrupted halfway from jumping.
        _alertScreenOutlineFade._valueA = _alertScreenOutlineFade._current;

        // on change ce qu'on affiche
        switch (newState)
        {
            case AlertState.NORMAL:
                // NORMAL leaves the duration unchanged, so returning to normal reuses whatever
                // duration the last state set.
                _alertScreenOutlineFade._valueB = _colorNormal;
                break;
            case AlertState.CHASED:
                _alertScreenOutlineFade._valueB = _colorChased;
                _alertScreenOutlineFade._duration = _chasedScreenFadeDuration;
                break;
            case AlertState.BUSTED:
                _alertScreenOutlineFade._valueB = _colorBusted;
                _alertScreenOutlineFade._duration = _bustedScreenFadeDuration;
                break;
            case AlertState.HIDDEN:
                _alertScreenOutlineFade._valueB = _colorHidden;
                _alertScreenOutlineFade._duration = _hideScreenFadeDuration;
                break;
        }

        _alertScreenOutlineFade.Move(ValueStartType.START_W_A, ValueMovementType.GO_TO_VALUEB);

        // on note que c'est le nouveau state
        m_currentState = newState;

    }

}
