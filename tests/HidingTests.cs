/*
 * Drives the level on Easy through a scripted Session of text commands (waits, axis values,
 * presses and "show" snapshots of the screen) and checks hiding in the wardrobe and being caught
 * in traps. StartRound loads the level and plays 4 s so the player can be moved. Hide places the
 * player by the wardrobe and presses Hide, so every test that uses it starts with the wardrobe's 4
 * s knocking scare running. Traps are placed directly through the director's traps manager at
 * chosen points. Each test then checks object state (IsHidden, IsInsideTrap, IsActive, transforms)
 * together with substrings of the snapshot text.
 */
using System;
using System.IO;
using Game;
using Game.Gameplay;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Hiding places and traps (jobs P6, P7) in the level, on Easy (no enemy).</summary>
    public class HidingTests
    {
        /// <summary>
        /// Both lookups run FindObjectOfType on every access, so they always refer to the objects
        /// of the level most recently loaded, not to an earlier session's.
        /// </summary>
        private static GameplayDirector Director => UnityEngine.Object.FindObjectOfType<GameplayDirector>();
        private static HidingPlace Wardrobe => UnityEngine.Object.FindObjectOfType<HidingPlace>();

        /// <summary>The round on Easy with input unlocked.</summary>
        private static Session StartRound(StringWriter output = null)
        {
            Session session = Play.Level(output: output);
            // Four seconds of play pass before the session is returned, so callers begin with
            // control of the player.
            session.Do("wait 4");
            return session;
        }

        /// <summary>Puts the player in the wardrobe's area and hides; the wardrobe's knocking scare starts (4 s).</summary>
        private static Player Hide(Session session)
        {
            Player player = Director.Player;
            // (-4, 0, 4) lies inside the wardrobe's hiding area; the 0.2 s wait gives the game
            // frames to notice the new position before Hide is pressed, and the 0.1 s after lets
            // the hide take effect before IsHidden is checked.
            player.transform.position = new Vector3(-4f, 0f, 4f);
            session.Do("wait 0.2", "press Hide", "wait 0.1");
            Assert.True(player.IsHidden);
            return player;
        }

        [Fact]
        public void P6_HidingInTheWardrobeTakesTheCameraAndTheHudUntilLeaving()
        {
            int entered = 0;
            // Senders other than the wardrobe add 0, so the later check for exactly 1 shows one
            // Enter message came, and that it came from the wardrobe.
            Action<object, object> onEnter = (sender, data) => entered += sender == Wardrobe ? 1 : 0;
            Session session = StartRound();
            // Subscribed after StartRound, with this as the subscriber key that the Unsubscribe in
            // finally matches, so a failing assertion does not leave the handler attached for
            // later tests.
            Messages.Subscribe(MessageID.HidingPlace.Enter, this, onEnter);
            try
            {
                Player player = Director.Player;
                Assert.DoesNotContain("ButtonHide", session.Do("wait 2.5", "show"));   // the story message is up
                // Walking left and forward for 1.5 s, then zeroing both axes, brings the player
                // into the wardrobe's area; the 0.1 s wait lets the HUD update before the
                // snapshot.
                string shown = session.Do("axis Horizontal -1", "axis Vertical 1", "wait 1.5", "axis Horizontal 0", "axis Vertical 0", "wait 0.1", "show");
                Assert.Contains("Button ButtonHide", shown);

                // Vertical stays at 1 while hidden, so the later position check shows that
                // movement input has no effect inside the wardrobe.
                shown = session.Do("press Hide", "axis Vertical 1", "wait 0.5", "show");
                Vector3 position = player.transform.position;
                Assert.True(player.IsHidden);
                Assert.Equal(1, entered);
                // The player's camera is reparented under the wardrobe's CameraHolder; that view
                // is what the snapshot reports as seeing ExitDoor.
                Assert.Same(Wardrobe.CameraHolder, player.Camera.transform.parent);
                Assert.Contains("camera sees: ExitDoor", shown);
                Assert.Contains("Button ButtonPause", shown);
                Assert.Contains("Text TextMessage", shown);
                Assert.DoesNotContain("ButtonCrouch", shown);
                session.Do("wait 0.5", "axis Vertical 0");
                Assert.Equal(position, player.transform.position);

                // With this wait, 4.5 s have passed since Hide was pressed, beyond the 4 s scare,
                // so leaving is allowed again.
                session.Do("wait 3.5");   // the wardrobe's knocking scare ends

                shown = session.Do("press Hide", "wait 0.1", "show");
                Assert.False(player.IsHidden);
                Assert.NotSame(Wardrobe.CameraHolder, player.Camera.transform.parent);
                Assert.Contains("Button ButtonCrouch", shown);
                session.Do("axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
                // Half a second of sideways input now moves the player more than 1 unit, which
                // shows movement came back on leaving.
                Assert.True(Vector3.Distance(position, player.transform.position) > 1f);
                Assert.DoesNotContain("ButtonHide", session.Do("wait 0.1", "show"));
            }
            finally
            {
                Messages.Unsubscribe(MessageID.HidingPlace.Enter, this, onEnter);
            }
        }

        [Fact]
        public void P7_HoldingDisarmForTheTrapsTimeFreesThePlayer()
        {
            Session session = StartRound();
            Player player = Director.Player;
            // The player stands at z 5.2, 1.3 units short of the trap at z 6.5 on the same x; 0.6
            // s of forward input carries them into it.
            player.transform.position = new Vector3(-7f, 0f, 5.2f);
            Trap trap = Director.TrapsManager.SpawnTrap(new Vector3(-7f, 0f, 6.5f));   // as the enemy lays it
            Assert.NotNull(trap);
            string shown = session.Do("axis Vertical 1", "wait 0.6", "show");
            Vector3 caught = player.transform.position;
            Assert.True(player.IsInsideTrap);
            Assert.Same(player, trap.Victim);
            Assert.Contains("Image Progress fill 0", shown);
            Assert.Contains("TrapSnap (Trap", shown);

            // One second of holding Disarm fills the bar to 0.5, a rate of 0.5 per second, so a
            // full disarm needs 2 s of holding.
            Assert.Contains("Image Progress fill 0.5", session.Do("hold Disarm", "wait 1", "show"));
            // Half a second released takes it from 0.5 to 0.25, also 0.5 per second; the player
            // has not moved from where they were caught.
            Assert.Contains("Image Progress fill 0.25", session.Do("release Disarm", "wait 0.5", "show"));   // refills
            Assert.Equal(caught, player.transform.position);

            // From 0.25, 1.4 s of holding reaches 0.95, still short of full, so the player is
            // still caught; the next 0.2 s adds 0.1 and passes 1.
            shown = session.Do("hold Disarm", "wait 1.4", "show");
            Assert.True(player.IsInsideTrap);
            shown = session.Do("wait 0.2", "release Disarm", "wait 0.5", "show");
            Assert.False(player.IsInsideTrap);
            Assert.False(trap.IsActive);
            Assert.DoesNotContain("Image Progress", shown);
            // The forward axis set when walking in was never zeroed, so in the 0.5 s after release
            // the player moves more than 1 unit past the caught z.
            Assert.True(player.transform.position.z > caught.z + 1f);
        }

        [Fact]
        public void AnUntouchedTrapDespawnsAfterItsLifetimeAndThePointerDisarmsToo()
        {
            Session session = StartRound();
            Trap trap = Director.TrapsManager.SpawnTrap(new Vector3(-7f, 0f, 7f));
            // The trap is still active at 19.5 s and gone by 20.5 s, so its lifetime falls between
            // the two.
            session.Do("wait 19.5");
            Assert.True(trap.IsActive);
            session.Do("wait 1");
            Assert.False(trap.IsActive);

            Player player = Director.Player;
            player.transform.position = new Vector3(-7f, 0f, 7f);
            trap = Director.TrapsManager.SpawnTrap(new Vector3(-7f, 0f, 7f));
            session.Do("wait 0.2");
            Assert.True(player.IsInsideTrap);
            // Holding the on-screen Progress control for 2.2 s, past the 2 s a full bar needs at
            // 0.5 per second, frees the player the same way Disarm does.
            session.Do("hold Progress", "wait 2.2");
            Assert.False(player.IsInsideTrap);
            Assert.False(trap.IsActive);
        }

        [Fact]
        public void NoLeavingTheWardrobeWhileItsScareRuns()
        {
            Session session = StartRound();
            Player player = Hide(session);
            // Half a second into the scare both Hide and Cancel are pressed; neither takes the
            // player out, and Cancel does not open the pause screen.
            string shown = session.Do("wait 0.5", "press Hide", "press Cancel", "wait 0.1", "show");
            Assert.True(player.IsHidden);
            Assert.False(Wardrobe.CanLeave);
            Assert.DoesNotContain("ButtonHide", shown);
            Assert.DoesNotContain("TextPaused", shown);
            Assert.Contains("WardrobeKnock", shown);

            // Now 4.2 s have passed since Hide was pressed, so the scare is over, CanLeave is true
            // and the hide button is back.
            shown = session.Do("wait 3.5", "show");
            Assert.True(Wardrobe.CanLeave);
            Assert.Contains("Button ButtonHide", shown);
            session.Do("press Hide");
            Assert.False(player.IsHidden);
        }

        [Fact]
        public void ATrapLaidUnderAHiddenPlayerIgnoresThemAndItsDespawnLeavesThemStill()
        {
            Session session = StartRound();
            Player player = Hide(session);
            Vector3 position = player.transform.position;
            // The trap is placed exactly where the hidden player stands, yet it does not catch
            // them.
            Trap trap = Director.TrapsManager.SpawnTrap(position);   // the enemy lays traps where it lost the player
            string shown = session.Do("wait 1", "show");
            Assert.False(player.IsInsideTrap);
            Assert.True(trap.IsActive);
            Assert.DoesNotContain("Image Progress", shown);

            // Once the trap's lifetime has run out, the player stays hidden and forward input
            // still leaves them where they were.
            session.Do("wait 20");   // the trap's lifetime
            Assert.False(trap.IsActive);
            Assert.True(player.IsHidden);
            session.Do("axis Vertical 1", "wait 0.5", "axis Vertical 0");
            Assert.Equal(position, player.transform.position);
        }

        [Fact]
        public void DyingInATrapKeepsMovementOffUntilTheNextRoundStarts()
        {
            Session session = StartRound();
            Player player = Director.Player;
            player.transform.position = new Vector3(-7f, 0f, 7f);
            Trap trap = Director.TrapsManager.SpawnTrap(new Vector3(-7f, 0f, 7f));
            session.Do("wait 0.2");
            Assert.True(player.IsInsideTrap);

            // Damage equal to the whole health kills the player while caught.
            player.TakeDamage(player.Health);
            // Within 0.2 s the trap is gone and the player is released; the player's z reads 0 to
            // two decimals and a second of forward input does not change it.
            session.Do("wait 0.2", "axis Vertical 1", "wait 1");
            Assert.False(trap.IsActive);
            Assert.False(player.IsInsideTrap);
            Assert.Equal(0f, player.transform.position.z, 2);
            // Three seconds later the next round has begun, and the forward axis, still at 1,
            // moves the player beyond z 0.5.
            session.Do("wait 3");
            Assert.True(player.transform.position.z > 0.5f);
        }
    }
}
