/*
 * Holds one perceived threat: its kind, collider, position, distance and the time it was recorded.
 * Set stamps the current game time; Clear resets it to the empty kind with infinite distance;
 * SetPosition moves it without touching the time. Being a struct, it is copied on assignment.
 */
using UnityEngine;

namespace AI.Utilities
{
    public struct AITarget
    {
        AITargetType    _type;
        Collider        _collider;
        Vector3         _position;
        float           _distance;       // current distance to agent                (for visual threats this will equal mag (position - sensorpos))
        float           _time;          // time target set

        public AITargetType type                { get { return _type; } }
        public Collider collider                { get { return _collider; } }
        public Vector3 position                 { get { return _position; } }
        /// <summary>
        /// Distance is the only field writable outside the methods, so callers can refresh it
        /// without re-stamping the time.
        /// </summary>
        public float distance                   { get { return _distance; } set { _distance = value; } }
        public float time                       { get { return _time; } }

        // FUNCS
        public void Set(AITargetType type, Collider collider, Vector3 position, float distance)
        {
            _type           = type;
            _collider       = collider;
            _position       = position;
            _distance       = distance;
            _time           = Time.time;
        }
        public void Clear()
        {
            _type           = AITargetType.None;
            _collider       = null;
            _position       = Vector3.zero;
            _time           = 0.0f;
            // Infinite distance makes a cleared record read as farther than any finite distance.
            _distance       = Mathf.Infinity;
        }
        public void SetPosition(Vector3 position)
        {
            _position       = position;
        }
    }
}
