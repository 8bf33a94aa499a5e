/// <summary>
/// How a ValueMovement travels between _valueA and _valueB.
/// </summary>
public enum ValueMovementType
{
    GO_TO_VALUEA,   // heads to A and stops
    GO_TO_VALUEB,   // heads to B and stops
    GO_N_BACK,      // one leg away from the end it rests at, then back
    PING_PONG,      // goes back and forth until stopped
    REVERSIBLE      // one leg, the next Move (or a Stop) turns it around
}
