using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Game;
using Game.Gameplay;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The tutorial, hint zones, texts and saved settings (jobs W4 to W7), on Easy (no enemy).</summary>
    public class TutorialTests
    {
        private static GameplayDirector Director => Object.FindObjectOfType<GameplayDirector>();

        /// <summary>From the menu into the level on Easy; the round's input unlocks 3.5 s later.</summary>
        private static Session StartRound(Flavour flavour = Flavour.KeyboardMouse, bool keepSettings = false)
        {
            return Play.Level(flavour, keepSettings);
        }

        /// <summary>The tutorial hint on the screen, or "" when none is shown.</summary>
        private static string Hint(string shown) => Regex.Match(shown, "Text TextDescription: \"(.*)\"").Groups[1].Value;

        /// <summary>The item of the take and drop hints: the level's first collectable lying in place (the key).</summary>
        private static CollectableInteractiveObject Item =>
            Director.InteractiveObjects.OfType<CollectableInteractiveObject>().First(item => !item.UseSpawnSystem);

        /// <summary>Ducked, 1 m right of the start facing +z: a step ahead, then a look down-left at the key.</summary>
        private static readonly string[] NearTheKey =
        {
            "axis Vertical 1", "wait 0.3", "axis Vertical 0", "axis Mouse X -0.5", "axis Mouse Y -1", "wait 0.1",
            "axis Mouse X 0", "axis Mouse Y 0", "wait 1", "show",
        };

        /// <summary>3 s of moving, ending 1 m right of where it started.</summary>
        private static readonly string[] Strafe =
        {
            "axis Horizontal 1", "wait 1", "axis Horizontal -1", "wait 1", "axis Horizontal 1", "wait 1", "axis Horizontal 0", "wait 1", "show",
        };

        /// <summary>Half a turn right and back at 15 degrees a frame: 450 degrees.</summary>
        private static readonly string[] LookAround =
        {
            "axis Mouse X 1", "wait 0.5", "axis Mouse X -1", "wait 0.5", "axis Mouse X 0", "wait 1", "show",
        };

        [Fact]
        public void W4_FirstGameShowsTheHintsInTurnAndTheFinishedTutorialStaysFinished()
        {
            Session session = StartRound();
            Assert.Equal("", Hint(session.Do("wait 5", "show")));
            Assert.Equal("Use W, A, S and D to walk.", Hint(session.Do("wait 1", "show")));

            Assert.Equal("Move the mouse to look around.", Hint(session.Do(Strafe)));
            Assert.Equal("Press C to duck down and sneak.", Hint(session.Do(LookAround)));
            Player player = Director.Player;
            Assert.False(player.IsCrouching);
            Assert.Equal("", Hint(session.Do("click ButtonCrouch", "wait 1", "show")));
            Assert.True(player.IsCrouching);

            // Near the key on the floor the take hint shows and the key glints.
            var glint = Item.GetComponentInChildren<AnimatedShiningObject>();
            Assert.False(glint.IsEnabled);
            Assert.Equal("Press E to pick up the item.", Hint(session.Do(NearTheKey)));
            Assert.True(glint.IsEnabled);

            Assert.Equal("Press G to put the item down.", Hint(session.Do("press Interact", "wait 1", "show")));
            Assert.Same(Item, (Object)player.HoldingItem);
            Assert.Equal("", Hint(session.Do("press Drop", "wait 1", "show")));
            Assert.Null(player.HoldingItem);

            // The hide hint at its trigger; hiding finishes the tutorial, which is saved.
            player.transform.position = new Vector3(5.5f, 0f, 7f);
            Assert.Equal("Press F to hide inside.", Hint(session.Do("wait 1", "show")));
            Assert.False(UserSettings.GetIsTutorialFinished());
            player.transform.position = new Vector3(-4f, 0f, 4f);
            session.Do("wait 0.2", "press Hide", "wait 1");
            Assert.True(player.IsHidden);
            Assert.True(Director.TutorialManager.IsTutorialFinished);
            Assert.True(UserSettings.GetIsTutorialFinished());

            session = StartRound(keepSettings: true);
            Assert.Equal("", Hint(session.Do("wait 6.5", "axis Vertical 1", "wait 3", "show")));
            Assert.True(Director.TutorialManager.IsTutorialFinished);
        }

        [Fact]
        public void TheCrouchThatFinishesItsHintStillReachesTheListenersAfterTheTutorial()
        {
            Session session = StartRound();
            session.Do("wait 1");    // the level is in: a listener after the tutorial's
            var crouches = new List<object>();
            Messages.Subscribe(MessageID.Player.Crouch, crouches, (sender, data) => crouches.Add(data));
            session.Do("wait 3.5", "press Crouch", "wait 0.1");
            Assert.Equal(new object[] { true }, crouches);
        }

        [Fact]
        public void W5_AHintZoneShowsTheGamepadCrouchHintAndSchemeItemsShowOnlyInTheirFlavour()
        {
            Session session = StartRound(Flavour.Gamepad);
            string shown = session.Do("wait 6", "show");
            Assert.Equal("Use the left stick to walk.", Hint(shown));
            Assert.DoesNotContain("TextHidingTip", shown);
            Assert.DoesNotContain("TextButtonHint", shown);

            Player player = Director.Player;
            player.transform.position = new Vector3(3f, 0f, 7.5f);
            Assert.Contains("Text TextButtonHint: \"Crouch\"", session.Do("wait 0.5", "show"));
            player.transform.position = new Vector3(3f, 0f, 5f);
            Assert.DoesNotContain("TextButtonHint", session.Do("wait 0.5", "show"));

            Assert.DoesNotContain("TextHidingTip", StartRound(Flavour.Touch).Do("wait 5", "show"));
        }

        [Fact]
        public void W6_LocalizedTextShowsTheTextOfItsID()
        {
            string shown = StartRound().Do("wait 5", "show");
            Assert.Contains("Text TextHidingTip: \"Hide in closets and under beds when you hear him coming.\"", shown);
        }

        [Fact]
        public void W7_MusicVolumeSetInThePauseViewIsKeptForTheNextRun()
        {
            Session session = StartRound();
            session.Do("wait 5", "press Cancel", "set MusicVolumeSlider 0.2", "click ButtonResume");
            session = StartRound(keepSettings: true);
            Assert.Contains("GameMusic (Music, volume 0.2)", session.Do("wait 5", "show"));
            Assert.Contains("Slider MusicVolumeSlider = 0.2", session.Do("press Cancel", "show"));
        }

        [Fact]
        public void HintsComeInTheirOrderAndSkipWhatWasDoneBefore()
        {
            Session session = StartRound();
            session.Do("wait 4.5");
            session.Do(LookAround);
            session.Do("click ButtonCrouch");
            Assert.Equal("Use W, A, S and D to walk.", Hint(session.Do("wait 1", "show")));
            Assert.Equal("", Hint(session.Do(Strafe)));
            Assert.Equal("", Hint(session.Do("wait 10", "show")));
            Assert.Contains("TextPaused", session.Do("press Cancel", "wait 0.5", "show"));   // no hint closes the pause view
        }

        [Fact]
        public void OnDemandHintsShowOnlyWhereTheyApplyUntilDoneOrOver()
        {
            Session session = StartRound();
            session.Do("wait 4.5");
            session.Do(LookAround);
            Assert.Equal("Press C to duck down and sneak.", Hint(session.Do(Strafe)));
            Assert.Equal("", Hint(session.Do("click ButtonCrouch", "wait 1", "show")));

            // The take hint near the key, gone once the player steps away from it.
            var glint = Item.GetComponentInChildren<AnimatedShiningObject>();
            Assert.Equal("Press E to pick up the item.", Hint(session.Do(NearTheKey)));
            Assert.True(glint.IsEnabled);
            Assert.Equal("", Hint(session.Do("axis Vertical -1", "wait 0.5", "axis Vertical 0", "wait 1", "show")));
            Assert.False(glint.IsEnabled);

            // The hide hint at its trigger, for its display time.
            Player player = Director.Player;
            player.transform.position = new Vector3(5.5f, 0f, 7f);
            Assert.Equal("Press F to hide inside.", Hint(session.Do("wait 1", "show")));
            Assert.Equal("Press F to hide inside.", Hint(session.Do("wait 6", "show")));
            Assert.Equal("", Hint(session.Do("wait 2", "show")));
            Assert.False(Director.TutorialManager.IsTutorialFinished);
        }
    }
}
