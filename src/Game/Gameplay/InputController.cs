using System;
using System.Collections.Generic;
using Game.Settings;
using UnityEngine;

namespace Game.Gameplay
{
    /// <summary>
    /// Reads move and look input for the current control scheme, moves the player's
    /// CharacterController (with gravity), turns the horizontal-look transform and pitches the
    /// player camera. Listeners get the move / look input of every frame that has some.
    /// </summary>
    public class InputController : MonoBehaviour
    {
        #region Fields

        private const string AXIS_MOVE_X        = "Horizontal";
        private const string AXIS_MOVE_Y        = "Vertical";
        private const string AXIS_MOUSE_X       = "Mouse X";
        private const string AXIS_MOUSE_Y       = "Mouse Y";
        private const string AXIS_GAMEPAD_X     = "LookX";
        private const string AXIS_GAMEPAD_Y     = "LookY";

        /// <summary>
        /// Degrees per second per unit of sensitivity at full stick.
        /// </summary>
        private const float GAMEPAD_LOOK_SCALE  = 10.0f;
        /// <summary>
        /// Degrees per dragged pixel per unit of sensitivity.
        /// </summary>
        private const float TOUCH_LOOK_SCALE    = 0.02f;
        /// <summary>
        /// Small downward speed that keeps a grounded controller on the ground.
        /// </summary>
        private const float GROUNDED_SPEED      = -1.0f;

        [SerializeField]
        private float m_MovementSpeed   = 4.0f;
        [SerializeField]
        private float m_Gravity         = 9.81f;
        [SerializeField]
        private float m_MinPitch        = -80.0f;
        [SerializeField]
        private float m_MaxPitch        = 80.0f;

        private bool m_IsInitialized;
        private bool m_IsLookEnabled        = true;
        private bool m_IsMovementEnabled    = true;

        private Player              m_Player;
        private CharacterController m_CharacterController;
        private Transform           m_HorizontalLookTransform;
        private float               m_VerticalSpeed;

        private Vector2 m_LookSensitivity       = new Vector2( 15, 15 );
        private Vector2 m_SensitivityBoost;
        private Vector2 m_SensitivityBoostAfter;
        private Vector2 m_BoostTime;

        private readonly List< Action< Vector2 > > m_MoveListeners = new List< Action< Vector2 > >( 4 );
        private readonly List< Action< Vector2 > > m_LookListeners = new List< Action< Vector2 > >( 4 );

        #endregion //Fields

        #region Properties

        public EControllerType Type
        {
            get { return GetControllerType(); }
        }

        #endregion //Properties

        #region Public

        public void Initialize()
        {
            m_IsInitialized = true;
            FindPlayer();
        }

        public void EnableLookControl( bool enable )
        {
            m_IsLookEnabled = enable;
            m_BoostTime = Vector2.zero;
        }

        /// <summary>
        /// affectControlVisibility is for on-screen movement controls, which this HUD does not have.
        /// </summary>
        public void EnableMovementControl( bool enable, bool affectControlVisibility = false )
        {
            m_IsMovementEnabled = enable;
        }

        public void SetMovementSpeed( float speed )
        {
            m_MovementSpeed = speed;
        }

        public void SetLookSensitivity( Vector2 sensitivity )
        {
            m_LookSensitivity = sensitivity;
        }

        /// <summary>
        /// Gamepad look assistant: how fast sensitivity grows (x horizontal, y vertical).
        /// </summary>
        public void SetSensitivityBoost( Vector2 boost )
        {
            m_SensitivityBoost = boost;
        }

        /// <summary>
        /// Gamepad look assistant: seconds of strong stick input before the boost starts.
        /// </summary>
        public void SetSensitivityBoostAfter( Vector2 boostAfter )
        {
            m_SensitivityBoostAfter = boostAfter;
        }

        /// <summary>
        /// Transform turned by horizontal look: the player body, or a hiding place's camera holder.
        /// </summary>
        public void SetHorizontalLookTransform( Transform lookTransform )
        {
            m_HorizontalLookTransform = lookTransform;
        }

        public void RegisterMoveListener( Action< Vector2 > listener )
        {
            m_MoveListeners.Add( listener );
        }

        public void UnregisterMoveListener( Action< Vector2 > listener )
        {
            m_MoveListeners.Remove( listener );
        }

        public void RegisterLookListener( Action< Vector2 > listener )
        {
            m_LookListeners.Add( listener );
        }

        public void UnregisterLookListener( Action< Vector2 > listener )
        {
            m_LookListeners.Remove( listener );
        }

        #endregion //Public

        #region Messages

        private void Update()
        {
            if( !m_IsInitialized ) {
                return;
            }

            if( m_Player == null ) {
                FindPlayer();
                if( m_Player == null ) {
                    return;
                }
            }

            // Mouse deltas do not scale with time, so nothing turns while the game is paused.
            if( InputUtils.IsGamePaused() ) {
                return;
            }

            UpdateMovement();
            UpdateLook();
        }

        #endregion //Messages

        #region Private

        private void FindPlayer()
        {
            m_Player = transform.root.GetComponentInChildren< Player >( true );
            if( m_Player == null ) {
                m_Player = FindObjectOfType< Player >();
            }

            if( m_Player == null ) {
                return;
            }

            m_CharacterController = m_Player.GetComponent< CharacterController >();

            if( m_HorizontalLookTransform == null ) {
                m_HorizontalLookTransform = m_Player.transform;
            }
        }

        private EControllerType GetControllerType()
        {
            if( InputUtils.IsJoystickConencted() ) {
                return EControllerType.Gamepad;
            }

            if( InputUtils.IsKeyboardMouseControl() ) {
                return EControllerType.KeyboardMouse;
            }

            return EControllerType.Touch;
        }

        private void UpdateMovement()
        {
            var controller = m_CharacterController;
            if( controller == null || !controller.enabled || !controller.gameObject.activeInHierarchy ) {
                return;
            }

            var deltaTime = Time.deltaTime;
            if( deltaTime <= 0.0f ) {
                return;
            }

            var move = m_IsMovementEnabled ? ReadMoveInput() : Vector2.zero;

            var body = m_Player.transform;
            var direction = body.right * move.x + body.forward * move.y;
            direction.y = 0.0f;
            var velocity = direction * m_MovementSpeed;

            if( controller.isGrounded && m_VerticalSpeed <= 0.0f ) {
                m_VerticalSpeed = GROUNDED_SPEED;
            } else {
                m_VerticalSpeed -= m_Gravity * deltaTime;
            }

            velocity.y = m_VerticalSpeed;
            controller.Move( velocity * deltaTime );

            if( move != Vector2.zero ) {
                Notify( m_MoveListeners, move );
            }
        }

        private Vector2 ReadMoveInput()
        {
            // Touch has no on-screen stick in this HUD, so every scheme moves by the same axes.
            var move = new Vector2( Input.GetAxis( AXIS_MOVE_X ), Input.GetAxis( AXIS_MOVE_Y ) );
            if( move.sqrMagnitude > 1.0f ) {
                move = move.normalized;
            }

            return move;
        }

        private void UpdateLook()
        {
            if( !m_IsLookEnabled ) {
                return;
            }

            Vector2 input;
            var degrees = ReadLook( out input );
            if( degrees == Vector2.zero ) {
                return;
            }

            var yawTransform = m_HorizontalLookTransform != null ? m_HorizontalLookTransform : m_Player.transform;
            yawTransform.rotation = Quaternion.Euler( 0.0f, degrees.x, 0.0f ) * yawTransform.rotation;

            ApplyPitch( degrees.y );

            Notify( m_LookListeners, input );
        }

        /// <summary>
        /// Returns the turn of this frame in degrees (x yaw right, y pitch up); input gets the raw
        /// look input.
        /// </summary>
        private Vector2 ReadLook( out Vector2 input )
        {
            switch( GetControllerType() )
            {
                case EControllerType.KeyboardMouse:
                    input = new Vector2( Input.GetAxis( AXIS_MOUSE_X ), Input.GetAxis( AXIS_MOUSE_Y ) );
                    return new Vector2( input.x * m_LookSensitivity.x, input.y * m_LookSensitivity.y );

                case EControllerType.Gamepad:
                    input = new Vector2( Input.GetAxis( AXIS_GAMEPAD_X ), Input.GetAxis( AXIS_GAMEPAD_Y ) );
                    return ReadGamepadLook( input );

                default:
                    input = ReadTouchLook();
                    return new Vector2( input.x * m_LookSensitivity.x, input.y * m_LookSensitivity.y ) * TOUCH_LOOK_SCALE;
            }
        }

        /// <summary>
        /// Stick look in degrees per second. Holding an axis at or past SpeedBoostAt for longer
        /// than the boost delay raises its sensitivity by boost per second, up to MaxOutput.
        /// </summary>
        private Vector2 ReadGamepadLook( Vector2 input )
        {
            var deltaTime = Time.deltaTime;
            GamepadSettings gamepad = null;
            var settings = SettingsManager.Instance.GameSettings;
            if( settings != null && settings.Player != null ) {
                gamepad = settings.Player.GamepadSettings;
            }

            var horizontal = gamepad != null ? gamepad.HorizontalLookAssistant : null;
            var vertical = gamepad != null ? gamepad.VerticalLookAssistant : null;

            m_BoostTime.x = UpdateBoostTime( m_BoostTime.x, input.x, horizontal, deltaTime );
            m_BoostTime.y = UpdateBoostTime( m_BoostTime.y, input.y, vertical, deltaTime );

            var rateX = GetGamepadRate( m_LookSensitivity.x, m_SensitivityBoost.x, m_SensitivityBoostAfter.x, m_BoostTime.x, horizontal );
            var rateY = GetGamepadRate( m_LookSensitivity.y, m_SensitivityBoost.y, m_SensitivityBoostAfter.y, m_BoostTime.y, vertical );

            return new Vector2( input.x * rateX * deltaTime, input.y * rateY * deltaTime );
        }

        private static float UpdateBoostTime( float time, float input, SensitivityAssistantSettings assistant, float deltaTime )
        {
            var value = Mathf.Abs( input );
            var boostAt = assistant != null ? assistant.SpeedBoostAt : 1.0f;

            if( value > 0.0f && value >= boostAt ) {
                return time + deltaTime;
            }

            return 0.0f;
        }

        private static float GetGamepadRate( float sensitivity, float boost, float boostAfter, float boostTime, SensitivityAssistantSettings assistant )
        {
            var boostedTime = Mathf.Max( 0.0f, boostTime - Mathf.Max( 0.0f, boostAfter ) );
            var rate = sensitivity * GAMEPAD_LOOK_SCALE * ( 1.0f + Mathf.Max( 0.0f, boost ) * boostedTime );

            if( assistant != null && assistant.MaxOutput > 0.0f ) {
                rate = Mathf.Min( rate, assistant.MaxOutput );
            }

            return rate;
        }

        /// <summary>
        /// Sum of the drags of the touches moving on the right half of the screen, in pixels.
        /// </summary>
        private static Vector2 ReadTouchLook()
        {
            var delta = Vector2.zero;
            var half = Screen.width * 0.5f;

            for( var i = 0; i < Input.touchCount; i++ )
            {
                var touch = Input.GetTouch( i );
                if( touch.phase != TouchPhase.Moved ) {
                    continue;
                }

                if( touch.position.x < half ) {
                    continue;
                }

                delta += touch.deltaPosition;
            }

            return delta;
        }

        /// <summary>
        /// Pitches the camera holder (the camera's parent inside the player); when the camera sits
        /// right under the turned transform (hiding place), the camera itself.
        /// </summary>
        private void ApplyPitch( float degreesUp )
        {
            if( degreesUp == 0.0f ) {
                return;
            }

            var camera = GetCamera();
            if( camera == null ) {
                return;
            }

            var pitchTransform = camera.transform.parent;
            if( pitchTransform == null || pitchTransform == m_HorizontalLookTransform || pitchTransform == m_Player.transform ) {
                pitchTransform = camera.transform;
            }

            var euler = pitchTransform.localEulerAngles;
            var pitch = euler.x > 180.0f ? euler.x - 360.0f : euler.x;
            pitch = Mathf.Clamp( pitch - degreesUp, m_MinPitch, m_MaxPitch );
            pitchTransform.localEulerAngles = new Vector3( pitch, euler.y, euler.z );
        }

        private Camera GetCamera()
        {
            var camera = m_Player.Camera;
            if( camera == null ) {
                camera = m_Player.GetComponentInChildren< Camera >( true );
            }

            if( camera == null ) {
                camera = Camera.main;
            }

            return camera;
        }

        /// <summary>
        /// Calls a copy of the list, so a listener may unregister itself during the call.
        /// </summary>
        private static void Notify( List< Action< Vector2 > > listeners, Vector2 value )
        {
            if( listeners.Count == 0 ) {
                return;
            }

            var copy = listeners.ToArray();
            for( var i = 0; i < copy.Length; i++ )
            {
                copy[ i ]( value );
            }
        }

        #endregion //Private
    }
}
