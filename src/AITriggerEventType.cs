/*
 * The trigger callback an HDK_AISensor relays to its state machine.
 */
public enum AITriggerEventType
{
    Enter,
    Stay,
    Exit
}
