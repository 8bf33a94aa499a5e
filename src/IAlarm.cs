/// <summary>
/// An alarm registered on the board; the board runs every ringing alarm at the start of the
/// enemies' phase, and each one reports back with Board.AlarmActionEnd when its action is over.
/// </summary>
public interface IAlarm
{
    void DoAlarmAction();
}
