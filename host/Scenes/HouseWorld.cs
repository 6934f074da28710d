/*
 * Builds the house's scares, scripted NPC scene and ambience as objects under one "HouseWorld"
 * parent, setting their components' fields by name through Set. BuildHouseWorld creates that
 * parent, configures the player and camera, and places the scares, whisper and photo. It then
 * passes the same parent to BuildHouseWorldNPCs and BuildHouseWorldAmbience. The private helpers
 * below produce the pieces: WorldScare configures a scare and can add its trigger through
 * WorldTrigger, and WorldBox creates most box-shaped objects. WorldDoor, WorldHangingItem and
 * WorldLimb build on WorldBox or Object, and WorldNPCPrefab assembles the NPC that the spawn
 * manager gets.
 */
using System;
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
        /// Scares, NPC scripts and ambience (jobs W1 to W3). In the area x -4..2, z -9..-6: the
        /// triggered scares in a row (their triggers at z -8..-7: sound x -3.5, physical x -2, door
        /// x -0.5, interaction x 1), a whisper the manager's scan starts when the player near it
        /// looks at it, and a shining photo. In the strip x 8..10: the NPC scare's trigger (z -9..-8),
        /// the scripted scene (z -5..3), a bottle and a hanging pan (z 3.7..5), the dungeon with a
        /// hanging body (z 6.5..9.5), and beyond the floor a balcony 2.2 m up (z -11.5..-10) with
        /// steps up to it (z -10..-8.25).
        /// </summary>
        static partial void BuildHouseWorld(HouseLayout h)
        {
            // Every object built here and in the two methods called at the end is parented under
            // this transform. Their positions are then set as world positions.
            Transform world = Object("HouseWorld", h.World).transform;

            // The player breathes from a scare's breathing sounds, and the camera's animator shakes.
            h.Player.Set("m_BreathingData.Sounds.Clips", new[] { Sound("Breath", 1.5f) });
            // The check means the camera never gets a second Animator when it already has one.
            if (h.Camera.GetComponent<Animator>() == null)
            {
                h.Camera.gameObject.AddComponent<Animator>();
            }

            // Sound: a moan and a crash mixed in halfway, then 5 s before it can play again.
            var sound = WorldScare<SoundScaryObject>("ScarySound", world, new Vector3(-3.5f, 1.5f, -9.5f), ScaryObject.EActivationType.Immediate, 0, true);
            // WorldScare creates a bare object, so the sound scare's AudioSource is added here.
            sound.gameObject.AddComponent<AudioSource>();
            // A FloatRange of (5, 5) gives a fixed reuse time rather than a random span.
            sound.Set("m_ReuseTime", new FloatRange(5f, 5f)).Set("m_SoundData", new[]
            {
                new SoundScaryObject.SoundData { Primary = Sound("ScareMoan", 2f), Secondary = Sound("ScareCrash", 1f), MixAt = 0.5f },
            });
            // This must follow WorldScare, which replaces m_Breathing and m_CameraShake with fresh
            // instances. Setting these durations first would lose them.
            sound.Set("m_Breathing.Duration", 3f).Set("m_CameraShake.Duration", 1f);

            // Physical: a crate thrown off a shelf and a lamp dropped from the ceiling, once a round.
            var physical = WorldScare<PhysicalScaryObject>("ScaryPhysical", world, new Vector3(-2f, 1f, -9.5f), ScaryObject.EActivationType.Often, 1, true);
            physical.Set("m_ActivationSound", Sound("ScareThud", 0.5f));
            // The shelf is a one-metre cube centred at y 0.5, so its top is at y 1.
            WorldBox("Shelf", world, new Vector3(-2f, 0.5f, -9.2f), new Vector3(1f, 1f, 0.5f));
            // The crate is 0.38 m on a side and centred at y 1.2, so its bottom is at 1.01 and it
            // sits just above the shelf top.
            GameObject crate = WorldBox("Crate", world, new Vector3(-2f, 1.2f, -9.2f), new Vector3(0.38f, 0.38f, 0.38f), false, typeof(Rigidbody));
            // Being kinematic, the crate is not moved by physics until the scare acts on it.
            crate.GetComponent<Rigidbody>().isKinematic = true;
            // Passing false means the lamp gets no reaching trigger, so the player cannot knock
            // it.
            HangingNoiseMakingItem lamp = WorldHangingItem("HangingLamp", world, new Vector3(-2.5f, 2.4f, -8.6f), Sound("LampCrash", 0.8f), false);
            // The crate's force point is 2.2 m up at z -7, above and toward the trigger, so the
            // crate is flung out toward the player's side.
            Transform crateTarget = Object("CrateForcePoint", world).transform;
            crateTarget.position = new Vector3(-2f, 2.2f, -7f);
            // The lamp's force point is directly below it on the floor, so a force of 1 pulls it
            // straight down.
            Transform lampTarget = Object("LampForcePoint", world).transform;
            lampTarget.position = new Vector3(-2.5f, 0f, -8.6f);
            physical.Set("Data", new[]
            {
                new PhysicalScaryObject.ObjectData { GameObject = crate, ForcePoint = crateTarget, Force = 4f },
                new PhysicalScaryObject.ObjectData { GameObject = lamp.gameObject, ForcePoint = lampTarget, Force = 1f },
            });

            // Door: a door that slams open or shut whenever the player walks in, twice at most.
            var door = WorldScare<InteractionScaryObject>("ScaryDoor", world, new Vector3(-0.5f, 1f, -9.5f), ScaryObject.EActivationType.Immediate, 0, false);
            // The door stands at z -9.4, just in front of the scare object at z -9.5.
            door.Set("m_Interaction", WorldDoor("SlammingDoor", world, new Vector3(-0.5f, 1.1f, -9.4f)));
            WorldTrigger(door.transform, new Vector3(-0.5f, 1f, -7.5f), 2);

            // Interaction: a chandelier that falls (shares the reuse time of the physical scare).
            var interaction = WorldScare<InteractionScaryObject>("ScaryInteraction", world, new Vector3(1f, 1f, -9.5f), ScaryObject.EActivationType.Often, 0, true);
            // The chandelier hangs at y 2.6, above the interaction scare's trigger at x 1.
            GameObject chandelier = WorldBox("Chandelier", world, new Vector3(1f, 2.6f, -8.6f), new Vector3(0.6f, 0.3f, 0.6f), false, typeof(Rigidbody));
            // With kinematic set and gravity off, the chandelier stays hung until its interaction
            // is triggered.
            chandelier.GetComponent<Rigidbody>().isKinematic = true;
            chandelier.GetComponent<Rigidbody>().useGravity = false;
            interaction.Set("m_Interaction", chandelier.AddComponent<HangingInteractiveObject>().Set("m_IsRemotelyControledItem", true));

            // Scheduled: a whisper by the wall, started by the manager's scan when the player within
            // 2 m looks at the wall.
            var whisper = WorldScare<SoundScaryObject>("ScaryWhisper", world, new Vector3(-3.5f, 1.5f, -6f), ScaryObject.EActivationType.Rare, 0, false);
            whisper.gameObject.AddComponent<AudioSource>();
            // The look-at point is a child of the whisper but is placed by world position: 0.5 m
            // further toward -x, at about head height.
            Transform wall = Object("WhisperLookAt", whisper.transform).transform;
            wall.position = new Vector3(-4f, 1.6f, -6f);
            // The range of 0 to 2 m replaces the empty FloatRange that WorldScare set, and the
            // reuse time is a fixed 30 s.
            whisper.Set("m_Range", new FloatRange(0f, 2f)).Set("m_LookAt", wall).Set("m_ReuseTime", new FloatRange(30f, 30f))
                .Set("m_SoundData", new[] { new SoundScaryObject.SoundData { Primary = Sound("ScareWhisper", 4f), MixAt = 1f } });

            // A collectable photo that glints when the player faces it.
            GameObject photo = WorldBox("Photo", world, new Vector3(1.8f, 0.05f, -6.2f), new Vector3(0.2f, 0.1f, 0.2f));
            photo.layer = 8;
            photo.AddComponent<CollectableInteractiveObject>().Set("m_ItemID", "photo");
            // The glint is a child object with an Animator and a LensFlare. Unlike the tutorial
            // key's glint, none of its flags are changed here.
            Object("PhotoShine", photo.transform, typeof(Animator), typeof(LensFlare)).AddComponent<AnimatedShiningObject>();

            // Both calls come last and share the world parent built above.
            BuildHouseWorldNPCs(h, world);
            BuildHouseWorldAmbience(world);
        }

        /// <summary>
        /// The NPC scare and its scripted scene: a man with a chainsaw walks, runs, turns, opens the
        /// cellar door, calls a victim who freezes, dies and falls apart, drags the body away, waits
        /// for the player to look away, and falls himself.
        /// </summary>
        private static void BuildHouseWorldNPCs(HouseLayout h, Transform world)
        {
            // The NPC prefab is built once and becomes the only entry in the spawn manager's
            // prefab array.
            NPC prefab = WorldNPCPrefab();
            h.SpawnManager.Set("m_NPCPrefabs", new[] { prefab });

            // This local function creates a named empty marker under world at world coordinates.
            // The scripts below use these markers as destinations and look-at targets.
            Transform Point(string name, float x, float y, float z)
            {
                Transform point = Object(name, world).transform;
                point.position = new Vector3(x, y, z);
                return point;
            }

            // The cellar door at z 0.5 stands next to NPCWaypoint (2) at z 0. The man's Interact
            // command opens it.
            var cellar = WorldDoor("CellarDoor", world, new Vector3(8.05f, 1.1f, 0.5f));
            // The blood pool starts inactive and is shown by the man's ActivateObject command. Its
            // lifetime is set to 0.
            GameObject bloodPool = Object("BloodPool", world, typeof(MeshRenderer));
            bloodPool.transform.position = new Vector3(9f, 0.01f, 3f);
            bloodPool.AddComponent<GameplayEffect>().Set("m_Lifetime", 0f);
            bloodPool.SetActive(false);
            // The candle at (9.8, 1, 3) is switched off by the man's DeactivateObject command.
            GameObject candle = Object("Candle", world, typeof(Light), typeof(MeshRenderer));
            candle.transform.position = new Vector3(9.8f, 1f, 3f);

            // The victim's spawn point is built first because the man's SpawnNPC command
            // references it. The victim is not in the scare's spawn point list, so it appears only
            // when that command runs. It faces yaw 90, then turns toward the marker at z -5.
            NPCSpawnPoint victim = WorldNPCSpawnPoint("NPCSpawnPoint (Victim)", world, new Vector3(8.75f, 0f, -0.1f), 90f,
                new AIScriptCommandData { Type = ECommandType.Fear, Duration = 1f },
                new AIScriptCommandData { Type = ECommandType.RotateTo, Duration = 0.5f, Destination = Point("NPCLookAt (1)", 8.75f, 0f, -5f) },
                new AIScriptCommandData { Type = ECommandType.Dead, Duration = -1f, UseRagdoll = true, RemoveBodyparts = true });
            // The man's commands run in order. Starting at z -5, he walks to z -3, runs to z 2,
            // and turns back toward z -5. He then moves to z 0, opens the cellar door, spawns the
            // victim at z -0.1, attacks, and drags the body by its chest to (8.7, 0, 3). After
            // waiting until he is out of the player's view at 4 m, he shows the blood pool, puts
            // out the candle, and is pushed by the chest toward (9, 1, 6) before despawning.
            NPCSpawnPoint man = WorldNPCSpawnPoint("NPCSpawnPoint", world, new Vector3(9f, 0f, -5f), 0f,
                new AIScriptCommandData { Type = ECommandType.Idle, Duration = 0.5f, Sound = Sound("NPCGroan", 1f), Is3DSound = true },
                new AIScriptCommandData { Type = ECommandType.WalkTo, Duration = -1f, Destination = Point("NPCWaypoint", 9f, 0f, -3f) },
                new AIScriptCommandData { Type = ECommandType.RunTo, Duration = -1f, Destination = Point("NPCWaypoint (1)", 9f, 0f, 2f) },
                new AIScriptCommandData { Type = ECommandType.RotateTo, Duration = 3f, Speed = 4f, Destination = Point("NPCLookAt", 9f, 0f, -5f) },
                new AIScriptCommandData { Type = ECommandType.Move, Duration = 1f, Destination = Point("NPCWaypoint (2)", 9f, 0f, 0f) },
                new AIScriptCommandData { Type = ECommandType.Interact, Interaction = cellar, IsOpen = true },
                new AIScriptCommandData { Type = ECommandType.SpawnNPC, SpawnPoint = victim },
                new AIScriptCommandData { Type = ECommandType.Attack, Duration = 0.5f, Attack = 1 },
                new AIScriptCommandData { Type = ECommandType.AttackFloor, Duration = 0.5f, Attack = 2 },
                new AIScriptCommandData { Type = ECommandType.Wait, Duration = 1f },
                new AIScriptCommandData { Type = ECommandType.DragNPC, DragPoint = DragPoint.EDragPoint.Chest },
                new AIScriptCommandData { Type = ECommandType.WalkTo, Duration = -1f, Destination = Point("NPCWaypoint (3)", 8.7f, 0f, 3f) },
                new AIScriptCommandData { Type = ECommandType.Wait, Duration = 0.5f, IsOutOfFOV = true, Distance = 4f },
                new AIScriptCommandData { Type = ECommandType.ActivateObject, GameObject = bloodPool },
                new AIScriptCommandData { Type = ECommandType.DeactivateObject, GameObject = candle },
                new AIScriptCommandData { Type = ECommandType.SpawnDecal, Duration = 0.2f },
                new AIScriptCommandData { Type = ECommandType.Fear, Duration = 0.5f },
                new AIScriptCommandData { Type = ECommandType.AddForce, DragPoint = DragPoint.EDragPoint.Chest, Speed = 3f, Destination = Point("NPCPushPoint", 9f, 1f, 6f) },
                new AIScriptCommandData { Type = ECommandType.Wait, Duration = 1f },
                new AIScriptCommandData { Type = ECommandType.Despawn });

            // The NPC scare is of type Normal with one activation. Passing false skips
            // WorldScare's trigger, which would sit at z -7.5.
            var scare = WorldScare<AIScriptScaryObject>("ScaryNPC", world, new Vector3(9f, 1f, -10f), ScaryObject.EActivationType.Normal, 1, false);
            // Only the man's spawn point is listed; the victim comes from his script.
            scare.Set("m_Spawnpoints", new[] { man });
            // This trigger is placed at z -8.5, one metre nearer the scare than WorldScare's
            // default.
            WorldTrigger(scare.transform, new Vector3(9f, 1f, -8.5f), 0);

            // The balcony beyond the floor, 2.2 m above the scene, and seven steps up to it from the
            // north (z -8.25..-10), each 0.275 m high, within the player's step height.
            WorldBox("Balcony", world, new Vector3(9f, 2.1f, -10.75f), new Vector3(2f, 0.2f, 1.5f)).tag = "Ground";
            for (int i = 1; i <= 7; i++)
            {
                // Each step is a box from the floor up to its top, so its centre height is half
                // its top.
                float top = 0.275f * i;
                // For step 1 the centre is at z -8.375, spanning -8.25 to -8.5 with a top at
                // 0.275. Step 7 spans -9.75 to -10 with a top at 1.925, which meets the balcony's
                // edge 0.275 below its surface.
                WorldBox("Step", world, new Vector3(9f, top / 2f, -8.125f - 0.25f * i), new Vector3(1f, top, 0.25f)).tag = "Ground";
            }
        }

        /// <summary>A bottle at a table's edge, a hanging pan and the dungeon with a hanging body.</summary>
        private static void BuildHouseWorldAmbience(Transform world)
        {
            // The table is 0.8 m tall and spans z 4.35 to 4.85.
            WorldBox("Table", world, new Vector3(8.5f, 0.4f, 4.6f), new Vector3(0.5f, 0.8f, 0.5f));
            // The bottle is 0.25 m tall and centred at y 0.925, so it stands on the table top at
            // 0.8. At z 4.8 it is near the table's +z edge. Its Rigidbody is left non-kinematic.
            GameObject bottle = WorldBox("Bottle", world, new Vector3(8.5f, 0.925f, 4.8f), new Vector3(0.1f, 0.25f, 0.1f), false, typeof(Rigidbody));
            // WorldBox has already sized the bottle's solid collider. This second BoxCollider is a
            // trigger.
            var reach = bottle.AddComponent<BoxCollider>();
            reach.isTrigger = true;
            // In local space the reach zone spans z -1.1 to 0.1 and y -0.9 to 0.9 around the
            // bottle. That is world y 0.025 to 1.825, mostly on its -z side.
            reach.center = new Vector3(0f, 0f, -0.5f);
            reach.size = new Vector3(0.8f, 1.8f, 1.2f);
            bottle.AddComponent<NoiseMakingItem>().Set("m_Sound", Sound("BottleClink", 0.6f));

            // The pan is built as reachable, so it gets the reach trigger that the lamp lacks.
            WorldHangingItem("HangingPan", world, new Vector3(9.5f, 2.2f, 4.5f), Sound("PanClang", 0.8f), true);

            // Passing true makes the zone a trigger, and WorldBox adds no renderer to triggers.
            GameObject dungeon = WorldBox("DungeonZone", world, new Vector3(9f, 1.5f, 8f), new Vector3(2f, 3f, 3f), true);
            dungeon.AddComponent<DungeonAnimatedZone>();
            // The hanging body is a child of the dungeon zone and is placed at world position (9,
            // 2, 8.5).
            GameObject body = Object("HangingBody", dungeon.transform, typeof(Animator), typeof(MeshRenderer));
            body.transform.position = new Vector3(9f, 2f, 8.5f);
            body.AddComponent<HangingBody>();
        }

        /// <summary>
        /// The NPC: body with a ragdoll (chest, arm and a head that comes off), drag points, a hand
        /// that drags other bodies, a chainsaw whose blade sparks on the bodies it touches, voice and
        /// steps.
        /// </summary>
        private static NPC WorldNPCPrefab()
        {
            GameObject go = Prefab("NPC");
            go.AddComponent<MeshRenderer>();
            // With a height of 1.8 and its centre at 0.9, the capsule's bottom sits at the
            // prefab's pivot.
            var capsule = go.AddComponent<CapsuleCollider>();
            capsule.height = 1.8f;
            capsule.radius = 0.3f;
            capsule.center = new Vector3(0f, 0.9f, 0f);
            // The root Rigidbody is kinematic and ignores gravity.
            var root = go.AddComponent<Rigidbody>();
            root.isKinematic = true;
            root.useGravity = false;
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<Animator>();
            go.AddComponent<AudioSource>().playOnAwake = false;

            var npc = go.AddComponent<NPC>();
            // The NPC type is Victim, the same type that WorldNPCSpawnPoint sets on both spawn
            // points.
            npc.Set("m_NPCType", ENPCType.Victim).Set("m_PreCacheAmount", 2)
                .Set("m_LoopSound", Sound("NPCBreathing", 3f)).Set("m_DeathSounds.Clips", new[] { Sound("NPCScream", 1f) });
            go.AddComponent<AIScriptCommandManager>();
            go.AddComponent<ComponentAISounds>().Set("m_Speech.Clips", new[] { Sound("NPCMumble", 1f) })
                .Set("m_Steps.Clips", new[] { Sound("NPCStep", 0.2f) }).Set("m_SpeechDelayMin", 1f).Set("m_SpeechDelayMax", 2f);

            // The limbs are children of the Ragdoll's object. The chest is built first because the
            // arm and head joints connect to its Rigidbody.
            Transform body = Add<Ragdoll>("Body", go.transform).transform;
            GameObject chest = WorldLimb("Chest", body, new Vector3(0f, 1.2f, 0f), new Vector3(0.4f, 0.5f, 0.25f), DragPoint.EDragPoint.Chest, null);
            Rigidbody chestBody = chest.GetComponent<Rigidbody>();
            WorldLimb("ArmLeft", body, new Vector3(-0.35f, 1.2f, 0f), new Vector3(0.15f, 0.5f, 0.15f), DragPoint.EDragPoint.ArmLeft, chestBody);
            GameObject head = WorldLimb("Head", body, new Vector3(0f, 1.65f, 0f), new Vector3(0.2f, 0.2f, 0.2f), DragPoint.EDragPoint.Head, chestBody);
            // The head model is hidden when the head separates. The neck stump and blood spurt
            // start inactive and are listed to show instead.
            GameObject headModel = Object("HeadModel", head.transform, typeof(MeshRenderer));
            GameObject stump = Object("NeckStump", chest.transform, typeof(MeshRenderer));
            stump.SetActive(false);
            GameObject spurt = Object("BloodSpurt", chest.transform, typeof(MeshRenderer));
            spurt.AddComponent<GameplayEffect>().Set("m_Lifetime", 2f);
            spurt.SetActive(false);
            head.AddComponent<SeparableBodypart>().Set("ToHide", new[] { headModel }).Set("ToShow", new[] { stump })
                .Set("Effects", new[] { spurt.GetComponent<GameplayEffect>() });

            // The hand sits 0.3 m right, 1 m up and 0.4 m ahead of the pivot, with a Rigidbody, a
            // SpringJoint and a RigidbodyDragger.
            GameObject hand = Object("Hand", go.transform, typeof(Rigidbody), typeof(SpringJoint));
            hand.transform.localPosition = new Vector3(0.3f, 1f, 0.4f);
            hand.AddComponent<RigidbodyDragger>();

            GameObject saw = Object("Chainsaw", go.transform, typeof(AudioSource));
            saw.transform.localPosition = new Vector3(0.25f, 1f, 0.3f);
            saw.GetComponent<AudioSource>().playOnAwake = false;
            // The volume is 1 within a distance of 1 and 0.3 within a distance of 3.
            saw.AddComponent<Chainsaw>().Set("m_Sounds", new Chainsaw.Sounds
            {
                Start = Sound("ChainsawStart", 1f),
                Running = Sound("ChainsawRunning", 2f),
                Attack = Sound("ChainsawAttack", 1f),
                Stop = Sound("ChainsawStop", 0.8f),
            }).Set("m_VolumeData", new[] { new VolumeData { MaxDistance = 1f, Volume = 1f }, new VolumeData { MaxDistance = 3f, Volume = 0.3f } });
            // The blade is 0.6 m long and centred 0.4 m ahead of the saw, so it spans 0.1 to 0.7 m
            // forward. It is tagged "Weapon".
            GameObject blade = Object("Blade", saw.transform, typeof(BoxCollider));
            blade.tag = "Weapon";
            blade.transform.localPosition = new Vector3(0f, 0f, 0.4f);
            blade.GetComponent<BoxCollider>().size = new Vector3(0.08f, 0.08f, 0.6f);
            blade.AddComponent<NPCChainSaw>();
            // The sparks effect is a child of the blade with a lifetime of 0.3.
            Object("Sparks", blade.transform, typeof(MeshRenderer)).AddComponent<GameplayEffect>().Set("m_Lifetime", 0.3f);
            return npc;
        }

        /// <summary>
        /// Builds a kinematic box limb under the body, with a DragPoint of the given type. A
        /// CharacterJoint is added only when a Rigidbody to connect to is passed.
        /// </summary>
        private static GameObject WorldLimb(string name, Transform body, Vector3 position, Vector3 size, DragPoint.EDragPoint type, Rigidbody joint)
        {
            GameObject limb = Object(name, body, typeof(BoxCollider), typeof(Rigidbody));
            limb.transform.localPosition = position;
            limb.GetComponent<BoxCollider>().size = size;
            limb.GetComponent<Rigidbody>().isKinematic = true;
            limb.AddComponent<DragPoint>().Type = type;
            if (joint != null)
            {
                limb.AddComponent<CharacterJoint>().connectedBody = joint;
            }
            return limb;
        }

        /// <summary>
        /// The yaw is a rotation about the Y axis in degrees. The params commands are wrapped in an
        /// AIScriptDataList as the spawn point's script.
        /// </summary>
        private static NPCSpawnPoint WorldNPCSpawnPoint(string name, Transform world, Vector3 position, float yaw, params AIScriptCommandData[] commands)
        {
            var point = Add<NPCSpawnPoint>(name, world);
            point.transform.SetPositionAndRotation(position, Quaternion.Euler(0f, yaw, 0f));
            return point.Set("m_NPCType", ENPCType.Victim).Set("m_ScriptData", new AIScriptDataList { Data = commands });
        }

        /// <summary>A scare with its conditions; with a trigger, a 1 x 2 x 1 m box at z -7.5 in front of it.</summary>
        private static T WorldScare<T>(string name, Transform world, Vector3 position, ScaryObject.EActivationType type, int activations, bool trigger) where T : ScaryObject
        {
            // The scare is placed by world position. Its condition, breathing and camera-shake
            // objects are set to fresh defaults, so callers must set their fields afterwards.
            GameObject go = Object(name, world);
            go.transform.position = position;
            T scare = go.AddComponent<T>();
            scare.Set("m_ActivationType", type).Set("m_EnemyCondition", new ScaryObject.EnemyCondition())
                .Set("m_Activations", new IntRange { Min = activations, Max = activations }).Set("m_Range", new FloatRange())
                .Set("m_Breathing", new ScaryObject.PlayerBreathing()).Set("m_CameraShake", new ScaryObject.PlayerCameraShake());
            if (trigger)
            {
                // The trigger's z is always -7.5 whatever the scare's z. Scares placed elsewhere
                // pass false and call WorldTrigger themselves.
                WorldTrigger(go.transform, new Vector3(position.x, 1f, -7.5f), 0);
            }
            return scare;
        }

        private static void WorldTrigger(Transform scare, Vector3 position, int maxActivations)
        {
            // The trigger is parented under the scare but placed by world position. The
            // maxActivations value is set on the Trigger's m_MaxActivations.
            WorldBox("Trigger", scare, position, new Vector3(1f, 2f, 1f), true).AddComponent<Trigger>().Set("m_MaxActivations", maxActivations);
        }

        private static OpenableInteractiveObject WorldDoor(string name, Transform world, Vector3 position)
        {
            // The door's box is 1 m wide, 2.2 m tall and 0.1 m deep, with renderer, animator and
            // audio components.
            GameObject door = WorldBox(name, world, position, new Vector3(1f, 2.2f, 0.1f), false, typeof(MeshRenderer), typeof(Animator), typeof(AudioSource));
            // The clip names are built from the door's name, so "CellarDoor" yields
            // "CellarDoorOpen" and "CellarDoorSlam".
            return door.AddComponent<OpenableInteractiveObject>().Set("m_IsUsableByAI", true)
                .Set("m_OpenSound", Sound(name + "Open", 0.8f)).Set("m_CloseSound", Sound(name + "Slam", 0.6f));
        }

        /// <summary>A kinematic item hanging up high; a reaching trigger down to the floor lets the player knock it.</summary>
        private static HangingNoiseMakingItem WorldHangingItem(string name, Transform world, Vector3 position, AudioClip sound, bool reachable)
        {
            // The item's Rigidbody is set kinematic, so it stays in place until acted on.
            GameObject item = WorldBox(name, world, position, new Vector3(0.3f, 0.2f, 0.3f), false, typeof(Rigidbody));
            item.GetComponent<Rigidbody>().isKinematic = true;
            if (reachable)
            {
                var reach = item.AddComponent<BoxCollider>();
                reach.isTrigger = true;
                // The reach zone is centred 1.2 m below the item and is 2.2 m tall. For the pan at
                // y 2.2 it spans world y -0.1 to 2.1, down to the floor.
                reach.center = new Vector3(0f, -1.2f, 0f);
                reach.size = new Vector3(0.8f, 2.2f, 0.8f);
            }
            return item.AddComponent<HangingNoiseMakingItem>().Set("m_Sound", sound);
        }

        private static GameObject WorldBox(string name, Transform parent, Vector3 position, Vector3 size, bool trigger = false, params Type[] components)
        {
            GameObject go = Object(name, parent, components);
            go.transform.position = position;
            // This sizes the object's BoxCollider, adding one when none came with the components.
            var box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            // A solid box gets a MeshRenderer only when none came with the components, so
            // WorldDoor's renderer is not duplicated. Triggers stay invisible.
            if (!trigger && go.GetComponent<Renderer>() == null)
            {
                go.AddComponent<MeshRenderer>();
            }
            return go;
        }
    }
}
