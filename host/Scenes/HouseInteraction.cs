using Game.Gameplay;
using UnityEngine;
using static Host.Layout;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The stand point of the interaction corner: the player reaches it by strafing right for a second.</summary>
        private static readonly Vector3 InteractionStandPoint = new Vector3(4f, 0f, 0f);

        /// <summary>
        /// Interaction, items and weapon (jobs P3-P5), on the floor's quarter x 2..8, z 1..5. Seen from the
        /// stand point (4, 0, 0) facing +z: the locked door straight ahead, the barred door 45° right
        /// with a plank across it (12° down), and on the floor, 45° down, the mug at -45°, the key
        /// at -15°, the revolver at +15° and the ammo at +45°.
        /// </summary>
        static partial void BuildHouseInteraction(HouseLayout h)
        {
            Transform corner = Object("InteractionCorner", h.World).transform;

            var key = HouseItem<CollectableInteractiveObject>("Key", corner, -15f, 200, "key");
            key.Set("m_ActivationSound", Sound("KeyUnlock", 0.5f));
            var mug = HouseItem<CollectableInteractiveObject>("Mug", corner, -45f, 230, "mug");
            mug.Set("m_DropSound", Sound("MugDrop", 0.5f)).Set("m_AttractAIOnDropChance", 1f);

            // The revolver in the hand waits, put away, under the camera's weapons manager.
            Transform weapons = h.Camera.GetComponentInChildren<HDK_WeaponsManager>().transform;
            GameObject gun = Object("Revolver", weapons, typeof(AudioSource));
            gun.transform.localPosition = new Vector3(0.2f, -0.2f, 0.4f);
            var fire = gun.AddComponent<HDK_FireWeapon>();
            fire.fireSound = Sound("GunShot", 0.5f);
            fire.emptySound = Sound("GunEmpty", 0.2f);
            gun.SetActive(false);
            HouseItem<WeaponInteractiveObject>("RevolverPickup", corner, 15f, 206, "revolver").Set("m_WeaponTarget", gun);
            HouseItem<AmmoInteractiveObject>("Ammo", corner, 45f, 207, "ammo").Set("m_RefillAmmount", 3);

            // The locked door takes the key (the "place" prompt) and stays open once unlocked.
            var locked = HouseDoor("LockedDoor", corner, new Vector3(4f, 1.1f, 2.5f), new Vector3(1f, 2.2f, 0.1f));
            locked.Set("m_ActivationItemID", "key").Set("m_FinishAfterActivation", true)
                .Set("m_ActivationHintTextID", 203).Set("m_ActivationTextTextID", 204);

            // The barred door opens and closes once the plank across it is pulled off.
            GameObject plank = Object("Plank", corner, typeof(BoxCollider), typeof(MeshRenderer), typeof(Animator));
            plank.layer = 8;
            plank.transform.position = new Vector3(5.9f, 1.05f, 2f);
            plank.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.2f, 1.1f);
            var blocker = plank.AddComponent<AnimatedInteractiveObject>();
            blocker.Set("m_FinishAfterActivation", true).Set("m_ItemNameTextID", 231).Set("m_BlockingTextID", 232)
                .Set("m_ActivationTextTextID", 233).Set("m_ActivationSound", Sound("PlankPull", 0.8f));
            var barred = HouseDoor("BarredDoor", corner, new Vector3(6f, 1.1f, 2f), new Vector3(0.1f, 2.2f, 1f));
            barred.Set("m_ActivationHintTextID", 203).Set("m_Blockers", new InteractiveObject[] { blocker });
        }

        /// <summary>An item lying on the floor, seen 45° down from the stand point at that yaw.</summary>
        private static T HouseItem<T>(string name, Transform parent, float yaw, int nameTextID, string itemID) where T : CollectableInteractiveObject
        {
            GameObject go = Object(name, parent, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer));
            go.layer = 8;
            go.GetComponent<BoxCollider>().size = new Vector3(0.25f, 0.25f, 0.25f);
            go.transform.position = InteractionStandPoint + Quaternion.Euler(0f, yaw, 0f) * new Vector3(0f, 0.125f, 1.475f);
            T item = go.AddComponent<T>();
            item.Set("m_ItemNameTextID", nameTextID).Set("m_ItemID", itemID).Set("m_TakeSound", Sound("Take", 0.3f))
                .Set("m_DropSound", Sound("Drop", 0.3f));
            return item;
        }

        private static OpenableInteractiveObject HouseDoor(string name, Transform parent, Vector3 position, Vector3 size)
        {
            GameObject go = Object(name, parent, typeof(BoxCollider), typeof(MeshRenderer), typeof(Animator));
            go.layer = 8;
            go.transform.position = position;
            go.GetComponent<BoxCollider>().size = size;
            var door = go.AddComponent<OpenableInteractiveObject>();
            return door.Set("m_ItemNameTextID", 201).Set("m_OpenSound", Sound("DoorOpen", 1f)).Set("m_CloseSound", Sound("DoorClose", 1f));
        }
    }
}
