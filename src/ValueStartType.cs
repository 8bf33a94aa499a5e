/// <summary>
/// Where a ValueMovement starts from when it is moved.
/// </summary>
public enum ValueStartType
{
    START_W_A,      // snaps to _valueA first
    START_W_B,      // snaps to _valueB first
    START_W_CURRENT // keeps the current value and ratio
}
