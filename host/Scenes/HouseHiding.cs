using Game;
using Game.Gameplay;
using Game.Gameplay.AI;
using UnityEngine;
using static Host.Layout;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Hiding and traps (jobs P6, P7), in the area x -8..-3, z 2..8: a wardrobe with its hiding
        /// area in front, its camera holder inside and the enemy's search waypoints; a plain sound
        /// scare the wardrobe starts when the player hides; the trap prefab for TrapsManager's pool.
        /// </summary>
        static partial void BuildHouseHiding(HouseLayout h)
        {
            // The hiding area: the player stands in it to hide (x -5.6..-3.4, z 2.9..5.1).
            GameObject place = Object("HidingPlace", h.World, typeof(BoxCollider));
            place.transform.position = new Vector3(-4.5f, 0f, 4f);
            var area = place.GetComponent<BoxCollider>();
            area.isTrigger = true;
            area.center = new Vector3(0f, 1f, 0f);
            area.size = new Vector3(2.2f, 2f, 2.2f);

            GameObject wardrobe = Object("Wardrobe", place.transform, typeof(BoxCollider), typeof(MeshRenderer));
            wardrobe.transform.localPosition = new Vector3(-1.9f, 1f, 0f);
            wardrobe.GetComponent<BoxCollider>().size = new Vector3(0.8f, 2f, 1.2f);

            // Inside the wardrobe, looking out into the room (+x).
            Transform holder = Object("CameraHolder", place.transform).transform;
            holder.localPosition = new Vector3(-1.9f, 1.6f, 0f);
            holder.localRotation = Quaternion.Euler(0f, 90f, 0f);

            // Where the enemy searches for a player it lost here.
            Add<AIWaypoint>("AIWaypoint", place.transform).transform.localPosition = new Vector3(0.5f, 0f, -1f);
            Add<AIWaypoint>("AIWaypoint (1)", place.transform).transform.localPosition = new Vector3(0.5f, 0f, 1f);

            // The scare linked to the wardrobe: a knocking that runs 4 s once the player hides, with no
            // range of its own, so the manager's scan never starts it.
            GameObject knock = Object("WardrobeKnocking", h.World, typeof(AudioSource));
            knock.transform.position = new Vector3(-6.5f, 1f, 6.5f);
            var scare = knock.AddComponent<SoundScaryObject>();
            scare.Set("m_EnemyCondition", new ScaryObject.EnemyCondition()).Set("m_Activations", new IntRange())
                .Set("m_Range", new FloatRange()).Set("m_Breathing", new ScaryObject.PlayerBreathing())
                .Set("m_CameraShake", new ScaryObject.PlayerCameraShake()).Set("m_ReuseTime", new FloatRange(20f, 30f))
                .Set("m_SoundData", new[] { new SoundScaryObject.SoundData { Primary = Sound("WardrobeKnock", 4f), MixAt = 0.5f } });
            place.AddComponent<HidingPlace>().Set("m_CameraHolder", holder).Set("m_ScaryObject", scare);

            // The trap the enemy lays: a trigger on the floor, its model animated when it snaps.
            GameObject trap = Prefab("Trap");
            var catchArea = trap.AddComponent<BoxCollider>();
            catchArea.isTrigger = true;
            catchArea.center = new Vector3(0f, 0.15f, 0f);
            catchArea.size = new Vector3(0.8f, 0.3f, 0.8f);
            trap.AddComponent<AudioSource>();
            Object("TrapModel", trap.transform, typeof(Animator), typeof(MeshRenderer));
            var trapPrefab = trap.AddComponent<Trap>();
            trapPrefab.Set("m_Duration", 20f).Set("m_DisarmDuration", 2f).Set("m_Sounds", new Trap.Sounds
            {
                Spawned = Sound("TrapSpawned", 0.5f),
                Triggered = Sound("TrapSnap", 0.8f),
                Despawned = Sound("TrapDespawned", 0.5f),
            });
            h.TrapsManager.Set("m_Prefabs", new[] { trapPrefab }).Set("m_PrecacheAmount", 3);
        }
    }
}
