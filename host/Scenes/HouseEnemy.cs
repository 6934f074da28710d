using Game;
using Game.Gameplay;
using Game.Gameplay.AI;
using UnityEngine;
using UnityEngine.AI;
using static Host.Layout;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The enemy (jobs E1 to E6): each enemy's sight sensor and patrol route around the edge of
        /// the floor; in the south-east corner a wall at x 1.5 (z -9..-6) with a door on an off-mesh
        /// link that the route crosses, and beyond it the kill zone of room 3 (x 4..9, z -9..-5), walled
        /// on the north (x 1.5..7) with its lever on that wall's far side, where the zone's occupant
        /// cannot see the player standing at it; along the north edge an extra lock shown from Hard
        /// (or with extra locks) and candles shown in Dark mode only.
        /// </summary>
        static partial void BuildHouseEnemy(HouseLayout h)
        {
            // The patrol route, walked in this order from the waypoint nearest the enemy.
            var route = Add<AIWaypointNetwork>("PatrolRoute", h.World);
            Vector3[] corners = { new Vector3(-8f, 0f, -8f), new Vector3(8f, 0f, -8f), new Vector3(8f, 0f, 8f), new Vector3(-8f, 0f, 8f) };
            for (int i = 0; i < corners.Length; i++)
            {
                Add<AIPatrolWaypoint>("AIPatrolWaypoint (" + i + ")", route.transform).transform.position = corners[i];
            }

            // The door in the wall, on the link from one side of it to the other (the route's
            // south leg runs along z -8 through it); the enemy may open it, and opening it is heard.
            foreach (float z in new[] { -8.75f, -6.75f })
            {
                GameObject wall = Object("Wall", h.World, typeof(BoxCollider), typeof(MeshRenderer));
                wall.transform.position = new Vector3(1.5f, 1.1f, z);
                wall.GetComponent<BoxCollider>().size = new Vector3(0.2f, 2.2f, z < -8f ? 0.5f : 1.5f);
            }
            var link = Add<OffMeshLink>("DoorLink", h.World);
            link.startTransform = Object("Start", link.transform).transform;
            link.startTransform.position = new Vector3(0.5f, 0f, -8f);
            link.endTransform = Object("End", link.transform).transform;
            link.endTransform.position = new Vector3(2.5f, 0f, -8f);
            GameObject door = Object("Door", link.transform, typeof(BoxCollider), typeof(MeshRenderer), typeof(Animator), typeof(AudioSource));
            door.layer = 8;
            door.transform.position = new Vector3(1.5f, 1.1f, -8f);
            door.GetComponent<BoxCollider>().size = new Vector3(0.2f, 2.2f, 1f);
            door.AddComponent<OpenableInteractiveObject>().Set("m_IsUsableByAI", true).Set("m_IsResetable", true)
                .Set("m_AttractEnemyChance", 1f).Set("m_ItemNameTextID", 201).Set("m_ActivationHintTextID", 202)
                .Set("m_OpenSound", Sound("DoorOpen", 1f)).Set("m_CloseSound", Sound("DoorClose", 1f));

            // The kill zone and the lever that springs it, on the far side of the zone's north wall
            // (which ends short of the route's east leg at x 8).
            GameObject north = Object("Wall", h.World, typeof(BoxCollider), typeof(MeshRenderer));
            north.transform.position = new Vector3(4.25f, 1.1f, -5f);
            north.GetComponent<BoxCollider>().size = new Vector3(5.5f, 2.2f, 0.2f);
            GameObject lever = Object("KillZoneLever", h.World, typeof(BoxCollider), typeof(MeshRenderer));
            lever.layer = 8;
            lever.transform.position = new Vector3(4.2f, 1.5f, -4.75f);
            lever.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.6f, 0.3f);
            var activator = lever.AddComponent<InteractiveObject>().Set("m_ActivationHintTextID", 216).Set("m_ActivationSound", Sound("LeverPull", 1f));
            GameObject zone = Object("KillZone", h.World, typeof(BoxCollider), typeof(Rigidbody));
            zone.transform.position = new Vector3(6.5f, 0f, -7f);
            var box = zone.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0f, 1f, 0f);
            box.size = new Vector3(5f, 2f, 4f);
            zone.GetComponent<Rigidbody>().isKinematic = true;    // so the trigger meets the enemy's collider
            zone.AddComponent<KillZone>().Set("m_Activator", activator).Set("m_RoomNumber", 3);

            foreach (Enemy enemy in new[] { h.Zombie, h.Butcher })
            {
                enemy.GetComponent<HDK_AIZombieStateMachine>().Set("_waypointNetwork", route);
                // What it sees: the player inside this sphere, in front of it and in line of sight.
                GameObject sensor = Object("Sensor", enemy.transform, typeof(SphereCollider));
                var sphere = sensor.GetComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.center = new Vector3(0f, 1f, 0f);
                sphere.radius = 7f;
                sensor.AddComponent<HDK_AISensor>();
                Physics.IgnoreCollision(box, sphere);    // the kill zone takes the enemy's body only
            }

            // Objects that depend on the difficulty and on the mode.
            GameObject extraLock = Object("ExtraLock", h.World, typeof(BoxCollider), typeof(MeshRenderer));
            extraLock.transform.position = new Vector3(2.5f, 1f, 9.6f);
            extraLock.GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 0.3f);
            extraLock.AddComponent<DifficultyControlledItem>().Set("m_MinDifficulty", EDifficulty.Hard);
            GameObject candles = Object("DarkCandles", h.World, typeof(MeshRenderer));
            candles.transform.position = new Vector3(4.5f, 1f, 9.6f);
            candles.AddComponent<GameModeControlledItem>().Set("m_GameMode", EGameMode.Dark);
        }
    }
}
