/*
 * Runs an alarm square through its states. When the player enters while the alarm is off, the
 * square stores itself as the shared current alarm and asks the input manager to activate it.
 * StartAlarm sends a lure from this square, registers it as the square's enemy action and starts
 * the countdown. Each end-of-turn event repeats the lure while the alarm is on. Enemy actions on
 * the square count down until EndAlarm resets everything.
 */
using UnityEngine;

public class AlarmSquare : SquareElement
{

    private bool alarmActivated;
    /// <summary>
    /// With 3, the third enemy action ends the alarm.
    /// </summary>
    public int turnOffDuration = 3;
    private int turnOffRemainingTurns;
    private bool alarmTurningOff;
    /// <summary>
    /// Static, so it holds only the alarm square entered most recently.
    /// </summary>
    public static AlarmSquare CurrentAlarmSquare;

    void Start()
    {
        GameManager.Instance.OnEndOfTurn += AlarmLure;
    }

    public override void DoActionEnter()
    {

        if (!alarmActivated)
        {
            CurrentAlarmSquare = this;
            InputManager.Instance.PressActivateAlarm();
        }
    }

    public void StartAlarm()
    {
        Debug.Log("StartAlarm");
        alarmActivated = true;
        LureManager.Instance.Alarm(parentSquare);
        // This lets enemies call DoStartEnemyAction here; EndAlarm clears it again.
        parentSquare.squareEnemiesAction = this;
        turnOffRemainingTurns = turnOffDuration;
    }

    public void AlarmLure()
    {
        if (alarmActivated)
        {
            Debug.Log("AlarmLure => " + parentSquare.name);
            LureManager.Instance.Alarm(parentSquare);
        }
    }

    public void EndAlarm()
    {
        Debug.Log("EndAlarm");
        alarmActivated = false;
        alarmTurningOff = false;
        turnOffRemainingTurns = 0;
        parentSquare.squareEnemiesAction = null;
    }

    public override void DoStartEnemyAction(Enemy _enemy)
    {
        alarmTurningOff = true;
        Debug.Log("DoEnemyAction");
        // Countdown from 3 goes 2, 1, 0, and the call that reaches 0 ends the alarm. Using <= also
        // ends it at once for a duration of zero or less.
        turnOffRemainingTurns--;
        if (turnOffRemainingTurns <= 0)
        {
            EndAlarm();
        }
        // No animation ends this guard's turn, unlike the laser's switch: it ends here.
        GameManager.Instance.currentBoard.EnemyActionEnd(_enemy);
    }

    void OnGUI()
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);

        float width = Screen.width * 0.07f;
        float height = Screen.height * 0.05f;
        if (alarmActivated)
        {
            string text = "ALARM";
            if (alarmTurningOff)
            {
                // After an enemy starts switching it off, the label shows the remaining turns
                // instead.
                text = turnOffRemainingTurns.ToString();
            }
            // GUI y runs top-down but screen points run bottom-up, so y is flipped and raised by
            // 5% of the screen height.
            GUI.Label(new Rect(pos.x - width / 2, Screen.height - (pos.y + Screen.height * 0.05f), width, height), text);
        }
    }
}
