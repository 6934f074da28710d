/*
 * Drives the level through a host Session in each input flavour and checks walking, looking,
 * crouching, footstep sounds and scare effects by reading the live scene. Each test starts a fresh
 * round with StartRound and sends the session commands such as "axis", "press", "click", "touch"
 * and "wait". It then inspects the Player found in the scene, its animator and head-bob component,
 * the clips collected by Heard, or the text that "show" returns. Distances and angles are compared
 * with fixed numbers, so any change to movement or look tuning shows up as a mismatch.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Gameplay;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Player controls in the three flavours (jobs P1, P2, P8), on Easy so that no enemy interferes.</summary>
    public class ControlsTests
    {
        /// <summary>
        /// Looked up again on each use, so it names the player of the round the current test
        /// started.
        /// </summary>
        private static Player Player => Object.FindObjectOfType<Player>();

        /// <summary>The level from the menu of the flavour, on Easy, with input unlocked.</summary>
        private static Session StartRound(Flavour flavour)
        {
            Session session = Play.Level(flavour);
            // Five seconds of frames let the round open and unlock input; the assertion stops a
            // test early if the game still isn't running.
            session.Do("wait 5");
            Assert.True(Object.FindObjectOfType<GameplayDirector>().IsGameRunning);
            return session;
        }

        /// <summary>Runs frames for that long and returns the clips heard meanwhile (the show's "sounds").</summary>
        private static HashSet<string> Heard(Session session, float seconds)
        {
            var heard = new HashSet<string>();
            // The duration becomes a whole number of frames; after each frame the clips of the
            // AudioSources playing then are added, so the set holds every clip that was playing at
            // some frame's end.
            for (int frames = Mathf.RoundToInt(seconds / Session.FrameTime); frames > 0; frames--)
            {
                session.Frame();
                heard.UnionWith(AudioSource.Playing.Select(playing => playing.clip));
            }
            return heard;
        }

        /// <summary>
        /// DeltaAngle from zero maps the body's 0..360 yaw into -180..180, so a turn to 330 degrees
        /// reads as -30.
        /// </summary>
        private static float Yaw => Mathf.DeltaAngle(0f, Player.transform.eulerAngles.y);

        /// <summary>
        /// Pitch from the camera's forward vector: a forward y of 0.5 gives asin 0.5 = 30 degrees,
        /// positive when looking up.
        /// </summary>
        private static float PitchUp => Mathf.Asin(Player.Camera.transform.forward.y) * Mathf.Rad2Deg;

        [Fact]
        public void P1_KeyboardAndMouseWalkAnimateStepByGroundBobAndLook()
        {
            Session session = StartRound(Flavour.KeyboardMouse);
            Animator arms = Player.transform.Find("FPVModel").GetComponent<Animator>();
            var headBob = Player.GetComponentInChildren<HeadBobController>();

            session.Do("axis Horizontal -1");
            HashSet<string> heard = Heard(session, 1.3f);
            // 5.2 units in 1.3 s is a walk speed of 4 units a second to the left.
            Assert.Equal(-5.2f, Player.transform.position.x, 1);
            Assert.True(arms.GetBool("IsWalkingLeft"));
            Assert.Equal(HeadBobController.PlayerState.Walking, headBob._PlayerState);
            Assert.NotEqual(new Vector3(0f, 1.6f, 0f), headBob.transform.localPosition);
            Assert.Contains("StepWood1", heard);

            // Backs away, pauses, then walks left again so that the next steps fall on the carpet
            // instead of the wood.
            session.Do("axis Horizontal 0", "axis Vertical -1", "wait 1.5", "axis Vertical 0", "wait 0.6", "axis Horizontal -1");
            heard = Heard(session, 0.9f);   // along the carpet
            Assert.Contains(heard, clip => clip.StartsWith("StepCarpet"));
            Assert.DoesNotContain(heard, clip => clip.StartsWith("StepWood"));
            Assert.Contains("Move the mouse to look around.", session.Do("show"));   // the tutorial counted the moves

            // After one idle second the arms, head bob and step sounds must all have settled, with
            // the head back exactly at its rest height of 1.6.
            session.Do("axis Horizontal 0", "wait 1");
            Assert.False(arms.GetBool("IsWalkingLeft"));
            Assert.Equal(HeadBobController.PlayerState.Idle, headBob._PlayerState);
            Assert.Equal(new Vector3(0f, 1.6f, 0f), headBob.transform.localPosition);
            Assert.DoesNotContain(Heard(session, 1f), clip => clip.StartsWith("Step"));

            // Mouse input is held for only 0.03 s; the half second after lets the view settle
            // before the angles are read, giving 30 degrees of yaw and 15 of pitch.
            session.Do("axis Mouse X 2", "axis Mouse Y 1", "wait 0.03", "axis Mouse X 0", "axis Mouse Y 0", "wait 0.5");
            Assert.Equal(30f, Yaw, 1);
            Assert.Equal(15f, PitchUp, 1);
        }

        [Fact]
        public void P1_TouchWalksByTheStickAxesAndLooksByDraggingOnTheRightHalf()
        {
            Session session = StartRound(Flavour.Touch);
            session.Do("axis Vertical 1", "wait 1", "axis Vertical 0");
            // Full forward stick for one second covers the same 4 units as the keyboard.
            Assert.Equal(4f, Player.transform.position.z, 1);

            // Two drags follow; only the one starting at x 1000 turns the view, so the angles end
            // equal to the mouse test's 30 and 15.
            session.Do("touch 1000 300 100 50", "touch 200 300 300 0", "wait 0.5");   // the left half does not look
            Assert.Equal(30f, Yaw, 1);
            Assert.Equal(15f, PitchUp, 1);
        }

        [Fact]
        public void P1_GamepadWalksAndLooksAtTheDefaultSensitivityBoostedAfterTheDefaultDelay()
        {
            Session session = StartRound(Flavour.Gamepad);
            session.Do("axis Horizontal 1", "wait 1", "axis Horizontal 0");
            Assert.Equal(4f, Player.transform.position.x, 1);

            // Defaults (15, 10) x 10 degrees a second at full stick; boosts 3 and 1 a second after 0.3 s and 0.5 s.
            session.Do("axis LookX 1", "axis LookY 1", "wait 0.3");
            // 0.3 s at 150 and 100 degrees a second gives 45 and 30, before any boost.
            Assert.Equal(45f, Yaw, 0.5);
            Assert.Equal(30f, PitchUp, 0.5);
            session.Do("wait 0.3", "axis LookX 0", "axis LookY 0", "wait 0.1");
            // The second 0.3 s adds 67.5 degrees of yaw instead of another 45, the extra coming
            // from the boost; the pitch, read after a further 0.1 s with the stick released, gains
            // 30.67.
            Assert.Equal(45f + 67.5f, Yaw, 0.5);
            Assert.Equal(30f + 20f + 10.67f, PitchUp, 0.5);
        }

        [Fact]
        public void FootstepsCrackTheFloorAtTheDifficultysChanceAndDrawAttention()
        {
            Session session = StartRound(Flavour.KeyboardMouse);
            int noises = 0;
            // Counts Noise.Appeared messages whose sender is the player; messages from other
            // senders add zero.
            Messages.Subscribe(MessageID.Noise.Appeared, this, (sender, data) => noises += sender is Player ? 1 : 0);
            // A fixed seed makes the crack rolls repeat from run to run, so the counts below stay
            // stable.
            Random.InitState(6);
            var heard = new HashSet<string>();
            // Laps alternate direction, so the player walks back and forth over the same floor.
            for (int lap = 0; lap < 14; lap++)   // 21 s back and forth: 42 steps
            {
                session.Do("axis Horizontal " + (lap % 2 == 0 ? -1 : 1));
                heard.UnionWith(Heard(session, 1.5f));
            }
            // Easy cracks about one step in ten; each crack is heard and sends a noise.
            Assert.Contains("FloorCrack", heard);
            // About one crack in ten over 42 steps is roughly four; the range requires at least
            // one and allows for the spread of the rolls.
            Assert.InRange(noises, 1, 12);
        }

        [Fact]
        public void P2_TouchCrouchButtonLowersAndSlowsThePlayerAndSaysSo()
        {
            Session session = StartRound(Flavour.Touch);
            var said = new List<object>();
            Messages.Subscribe(MessageID.Player.Crouch, this, (sender, data) => said.Add(data));

            // The crouch is entered before walking, so the walk happens at crouched speed.
            session.Do("click ButtonCrouch", "wait 0.5", "axis Vertical 1", "wait 1", "axis Vertical 0", "wait 0.5");
            Assert.True(Player.IsCrouching);
            // Crouched, the camera sits at 1.15 instead of the standing 1.6, and one second of
            // walking covers 2 units, half the standing 4.
            Assert.Equal(1.15f, Player.Camera.transform.position.y, 2);
            Assert.Equal(2f, Player.transform.position.z, 1);

            session.Do("click ButtonCrouch", "wait 0.5");
            Assert.False(Player.IsCrouching);
            Assert.Equal(1.6f, Player.Camera.transform.position.y, 2);
            // Crouch messages carry the new crouch state as data: false on standing up, true on
            // crouching.
            Assert.Equal(false, said.Last());   // (the tutorial's own handler may make this bus skip the first one)
            session.Do("click ButtonCrouch", "wait 0.5");
            Assert.Equal(true, said.Last());
        }

        [Fact]
        public void P2_GamepadCrouchButtonAndTheWalkSpeedAfterCrouchingAndStanding()
        {
            Session session = StartRound(Flavour.Gamepad);
            // The gamepad's crouch button gives the same half speed as the touch button: 2 units
            // in a second.
            session.Do("press Crouch", "axis Vertical 1", "wait 1", "axis Vertical 0");
            Assert.True(Player.IsCrouching);
            Assert.Equal(2f, Player.transform.position.z, 1);

            session.Do("press Crouch", "axis Vertical -1", "wait 1", "axis Vertical 0");
            Assert.False(Player.IsCrouching);
            Assert.Equal(-2f, Player.transform.position.z, 1);   // the spawn's walk speed again
        }

        [Fact]
        public void P2_KeyboardCrouchKeyAndNoStandingUpUnderTheLowCeiling()
        {
            Session session = StartRound(Flavour.KeyboardMouse);
            // Walks left for 1.75 s (7 units at 4 a second), then backwards for 2.5 s, which would
            // be 10 units if nothing stopped the player.
            session.Do("axis Horizontal -1", "wait 1.75", "axis Horizontal 0", "axis Vertical -1", "wait 2.5", "axis Vertical 0");
            Assert.Equal(-6.7f, Player.transform.position.z, 1);   // standing, stopped by the ceiling (z -9..-7)

            // Crouches, moves in under the ceiling, then presses crouch again there, which must
            // leave the player crouching.
            string shown = session.Do("press Crouch", "axis Vertical -1", "wait 0.5", "axis Vertical 0", "press Crouch", "wait 0.5", "show");
            Assert.True(Player.IsCrouching);
            Assert.True(Player.transform.position.z < -7.3f);
            Assert.DoesNotContain("ButtonCrouch", shown);   // the HUD offers no standing up either

            // One second of forward walking takes the player out from under the ceiling, and the
            // HUD offers the crouch button again.
            shown = session.Do("axis Vertical 1", "wait 1", "axis Vertical 0", "wait 0.5", "show");
            Assert.Contains("ButtonCrouch", shown);
            session.Do("press Crouch", "wait 0.5");
            Assert.False(Player.IsCrouching);
            Assert.Equal(1.62f, Player.Camera.transform.position.y, 2);   // on the carpet
        }

        [Fact]
        public void P8_AScareMakesThePlayerBreatheAndShakesTheCameraForItsDuration()
        {
            Session session = StartRound(Flavour.KeyboardMouse);

            Player.StartBreathing(3f);                 // as a scary object with breathing and shake calls them
            Player.StartCameraShake(3f, 0.5f);
            // Straight after the calls, before any frame has run, "show" has no shake yet.
            Assert.DoesNotContain("shake", session.Do("show"));
            string shown = session.Do("wait 1", "show");
            Assert.Matches(@"Breath\w* \(Breath, volume", shown);
            Assert.Contains("camera: animator shake", shown);

            // By 3.7 s the 3 s shake is over while the breathing clip can still be heard; by 5.7 s
            // that has stopped too.
            Assert.DoesNotContain("shake", session.Do("wait 2.7", "show"));
            Assert.DoesNotContain("(Breath,", session.Do("wait 2", "show"));
        }
    }
}
