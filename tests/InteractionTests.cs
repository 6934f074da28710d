/*
 * Plays the level on Easy and checks the interaction sensor, the locked and barred doors,
 * collectable items, ammo and the weapon in the corner right of the start. Enter strafes the
 * player to the stand point; Aim turns the view by a given number of degrees through the Mouse X
 * and Y axes and waits for the sensor before taking a snapshot. Aims are relative to the current
 * view, so each test's turns must come in their order, and a later opposite turn returns to an
 * earlier target. Results are read both from the snapshot text (item name, hint, buttons, sounds
 * with their source) and from object state such as Animator flags, HoldingItem and stored ammo.
 * The last test calls CanInteract, Interact, TakeItem and DropItem directly, without input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Gameplay;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Interaction, items and weapon (jobs P3, P4, P5) in the level's corner right of the start, on Easy (no enemy).</summary>
    public class InteractionTests
    {
        /// <summary>
        /// Looked up again on every access, so it always returns the player of the level just
        /// loaded.
        /// </summary>
        private static Player Player => UnityEngine.Object.FindObjectOfType<GameplayDirector>().Player;

        /// <summary>
        /// GameObject.Find returns null for an absent or inactive object, and then GetComponent
        /// throws instead of this returning null.
        /// </summary>
        private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

        /// <summary>The round on Easy, the player strafed right to the stand point (4, 0, 0) facing +z.</summary>
        private static Session Enter()
        {
            Session session = Play.Level();
            session.Do("wait 5",
                "axis Horizontal 1", "wait 1", "axis Horizontal 0", "wait 0.3");
            return session;
        }

        /// <summary>Turns by the look axes (15° a frame for 1) and lets the sensor scan.</summary>
        private static string Aim(Session session, float right, float up, params string[] then)
        {
            // Each axis value is the angle divided by 15, since 1 turns 15° a frame; for example
            // 45° right is written as 3 and -12° up as -0.8, with invariant formatting so the
            // decimal point is a dot in any culture.
            session.Do(FormattableString.Invariant($"axis Mouse X {right / 15f}"), FormattableString.Invariant($"axis Mouse Y {up / 15f}"),
                "wait 0.03", "axis Mouse X 0", "axis Mouse Y 0", "wait 0.5");
            // The extra commands run before the appended "show", so the returned text reflects
            // them.
            return session.Do(then.Concat(new[] { "show" }).ToArray());
        }

        private static bool Open(string door) => Find<Animator>(door).GetBool("open");

        [Fact]
        public void P3_TheSensorFindsTheLockedDoorWhichOpensOnlyWithItsKeyInTheHand()
        {
            Session session = Play.Level();
            session.Do("wait 5");
            // Before the strafe nothing is in range, so only the basic crosshair image exists and
            // the interaction image does not.
            Assert.Null(GameObject.Find("ImageInteraction"));
            Assert.NotNull(GameObject.Find("ImageBasic"));

            string shown = session.Do("axis Horizontal 1", "wait 1", "axis Horizontal 0", "wait 0.3", "show");
            Assert.Contains("Text TextItemName: \"Door\"", shown);
            Assert.Contains("Button ButtonUse", shown);
            Assert.NotNull(GameObject.Find("ImageInteraction"));
            // Without the key, Interact only shows the hint and the door's open flag stays false.
            Assert.Contains("Text TextHint: \"It is locked.\"", session.Do("press Interact", "wait 0.5", "show"));
            Assert.False(Open("LockedDoor"));

            // Turning 15° left and 45° down finds the key; the Aim(15, 45) after it turns back to
            // the door.
            Assert.Contains("Text TextItemName: \"Key\"", Aim(session, -15f, -45f));
            session.Do("press Interact", "wait 0.1");
            Assert.Equal("key", Player.HoldingItem.ItemID);
            Assert.Contains("Text TextItemName: \"Door\"", Aim(session, 15f, 45f));
            // With the key in hand the place icon replaces the use icon for the door.
            Assert.NotNull(GameObject.Find("ImagePlace"));
            Assert.Null(GameObject.Find("ImageUse"));

            shown = session.Do("press Interact", "wait 0.3", "show");
            Assert.True(Open("LockedDoor"));
            Assert.Contains("Text TextMessage: \"The door opened.\"", shown);
            Assert.Contains("DoorOpen (InteractiveObjects", shown);
            Assert.Contains("KeyUnlock (InteractiveObjects", shown);
            // After unlocking, the door's name is no longer shown in the snapshot.
            Assert.DoesNotContain("TextItemName", shown);
        }

        [Fact]
        public void P3_APlankKeepsTheBarredDoorShutUntilPulledOffThenTheDoorOpensAndCloses()
        {
            Session session = Enter();
            // The barred door is 45° to the right of the stand point.
            Assert.Contains("Text TextItemName: \"Door\"", Aim(session, 45f, 0f));
            Assert.Contains("Text TextHint: \"A plank is nailed across it.\"", session.Do("press Interact", "wait 0.5", "show"));
            Assert.False(Open("BarredDoor"));

            // Looking 12° down finds the plank; the Aim(0, 12) after it looks back up at the door
            // and presses Interact in the same call.
            Assert.Contains("Text TextItemName: \"Plank\"", Aim(session, 0f, -12f));
            string shown = session.Do("press Interact", "wait 0.1", "show");
            Assert.Contains("Text TextMessage: \"I pulled the plank off.\"", shown);
            Assert.Contains("PlankPull (InteractiveObjects", shown);
            Assert.True(Find<Animator>("Plank").GetBool("interaction"));

            shown = Aim(session, 0f, 12f, "press Interact", "wait 0.1");
            Assert.True(Open("BarredDoor"));
            Assert.Contains("DoorOpen (InteractiveObjects", shown);
            Assert.Contains("Text TextItemName: \"Door\"", shown);
            // A second press after 1 s closes the door, which shows the door toggles once
            // unbarred.
            shown = session.Do("wait 1", "press Interact", "wait 0.1", "show");
            Assert.False(Open("BarredDoor"));
            Assert.Contains("DoorClose (InteractiveObjects", shown);
        }

        [Fact]
        public void P4_OneItemInTheHandThenDroppedItFallsLandsAndMakesANoise()
        {
            Session session = Enter();
            var noises = new List<object>();
            // The list is both the subscriber key and the collector of every sender of a
            // Noise.Appeared message.
            Messages.Subscribe(MessageID.Noise.Appeared, noises, (sender, data) => noises.Add(sender));
            var mug = Find<CollectableInteractiveObject>("Mug");

            Assert.Contains("Text TextItemName: \"Mug\"", Aim(session, -45f, -45f));
            Assert.Contains("Button ButtonDrop \"Drop\"", session.Do("press Interact", "wait 0.1", "show"));
            Assert.Same(mug, Player.HoldingItem);
            Assert.Equal(Player.ItemHolder, mug.transform.parent);

            // Turning 30° right from the mug finds the key, but with the mug in hand pressing
            // Interact takes nothing and no use button is offered.
            string shown = Aim(session, 30f, 0f, "press Interact", "wait 0.1");
            Assert.Contains("Text TextItemName: \"Key\"", shown);
            Assert.DoesNotContain("ButtonUse", shown);
            Assert.Same(mug, Player.HoldingItem);

            // Dropping clears the hand and the Drop button at once, but no noise is sent until the
            // mug lands.
            Assert.DoesNotContain("ButtonDrop", session.Do("press Drop", "show"));
            Assert.Null(Player.HoldingItem);
            Assert.Empty(noises);
            // After 1 s the mug is unparented, its collider rests on the floor at y 0, and the mug
            // is the only sender of a noise.
            session.Do("wait 1");
            Assert.Null(mug.transform.parent);
            Assert.Equal(0f, mug.GetComponent<Collider>().bounds.min.y, 2);   // on the floor
            Assert.Equal(new object[] { mug }, noises);
        }

        [Fact]
        public void P5_TheWeaponArmsTheAttackControlFiresAndDisarmsWhenDroppedAndAmmoGoesToStorage()
        {
            Session session = Enter();
            HDK_WeaponsManager weapons = Player.WeaponManager;
            var pickup = Find<WeaponInteractiveObject>("RevolverPickup");

            Assert.Contains("Text TextItemName: \"Ammo\"", Aim(session, 45f, -45f));
            // Ammo goes to storage rather than the hand: no Drop button, nothing held, 3 stored
            // rounds and the ammo object gone from the scene.
            Assert.DoesNotContain("ButtonDrop", session.Do("press Interact", "wait 0.1", "show"));
            Assert.Null(Player.HoldingItem);
            Assert.Equal(3, weapons.storedAmmo);
            Assert.Null(GameObject.Find("Ammo"));

            // Turning 30° left from the ammo finds the weapon pickup.
            Assert.Contains("Text TextItemName: \"Weapon\"", Aim(session, -30f, 0f));
            string shown = session.Do("press Interact", "wait 0.1", "show");
            Assert.Contains("Button ButtonAttack \"Attack\"", shown);
            Assert.Contains("Button ButtonDrop \"Drop\"", shown);
            Assert.Same(pickup, Player.HoldingItem);
            // Taking the weapon hides the pickup object, keeps it as HoldingItem, and equips the
            // manager's current fire weapon, named Revolver.
            Assert.False(pickup.gameObject.activeSelf);
            HDK_FireWeapon revolver = weapons.CurrentFireWeapon;
            Assert.Equal("Revolver", revolver.name);

            // After one shot the revolver holds 2 rounds and storage, which held 3, is empty.
            Assert.Contains("GunShot (Revolver", session.Do("press WeaponShoot", "show"));
            Assert.Equal(2, revolver.ammo);
            Assert.Equal(0, weapons.storedAmmo);

            // Dropping disarms: the Revolver is deactivated and the pickup comes back active,
            // resting on the floor 1 s later.
            shown = session.Do("press Drop", "wait 1", "show");
            Assert.DoesNotContain("ButtonAttack", shown);
            Assert.DoesNotContain("ButtonDrop", shown);
            Assert.False(revolver.gameObject.activeSelf);
            Assert.True(pickup.gameObject.activeSelf);
            Assert.Equal(0f, pickup.GetComponent<Collider>().bounds.min.y, 2);
        }

        [Fact]
        public void CanInteractRefusesBlockedFinishedLockedAndFullHandedUsesButNotStorableItems()
        {
            // Only the loaded scene is needed here, so the returned session is not kept.
            Enter();
            Player player = Player;
            var locked = Find<InteractiveObject>("LockedDoor");
            var barred = Find<InteractiveObject>("BarredDoor");
            var plank = Find<InteractiveObject>("Plank");
            var key = Find<CollectableInteractiveObject>("Key");
            var mug = Find<CollectableInteractiveObject>("Mug");
            var ammo = Find<AmmoInteractiveObject>("Ammo");
            Enemy zombie = UnityEngine.Object.FindObjectOfType<GameplayDirector>().SpawnManager.Enemy;

            Assert.False(barred.CanInteract(player));          // blocked by the plank
            // The zombie from the spawn manager serves only as a non-player interactor for the
            // plank.
            Assert.False(plank.CanInteract(zombie));            // not usable by the AI
            Assert.True(plank.Interact(player));
            Assert.False(plank.CanInteract(player));            // finished
            Assert.True(barred.CanInteract(player));

            Assert.False(locked.CanInteract(player));           // no key
            player.TakeItem(mug);
            Assert.False(locked.CanInteract(player));           // the wrong item
            Assert.False(key.CanInteract(player));              // one item in the hand
            // Ammo is still accepted with the mug in hand because it is stored; the mug stays held
            // and storage goes to 3.
            Assert.True(ammo.CanInteract(player));              // storable items go to storage
            player.TakeItem(ammo);
            Assert.Same(mug, player.HoldingItem);
            Assert.Equal(3, player.WeaponManager.storedAmmo);

            // The mug is dropped so the key can be taken, since only one item fits in the hand.
            player.DropItem();
            player.TakeItem(key);
            Assert.True(locked.Interact(player));
            Assert.False(locked.CanInteract(player));           // finished after activation
        }
    }
}
