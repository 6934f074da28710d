/*
 * Relays its collider's trigger enter, stay and exit callbacks to the state machine set through
 * the write-only property, tagged with the matching event type; any events before a machine is
 * assigned are dropped.
 */
using AI.Utilities;
using UnityEngine;

public class HDK_AISensor : MonoBehaviour
{
    private HDK_AIStateMachine _parentStateMachine;

    public HDK_AIStateMachine parentStateMachine
    {
        set
        {
            _parentStateMachine = value;
        }
    }
    
    void OnTriggerEnter(Collider col)
    {
        if (_parentStateMachine != null)
        {
            _parentStateMachine.OnTriggerEvent(AITriggerEventType.Enter, col);
        }
    }
    
    void OnTriggerStay(Collider col)
    {
        if (_parentStateMachine != null)
        {
            _parentStateMachine.OnTriggerEvent(AITriggerEventType.Stay, col);
        }
    }
    
    void OnTriggerExit(Collider col)
    {
        if (_parentStateMachine != null)
        {
            _parentStateMachine.OnTriggerEvent(AITriggerEventType.Exit, col);
        }
    }
}
