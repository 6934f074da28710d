using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Gameplay;
using Game.Gameplay.AI;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Scares, NPC scripts and ambience (jobs W1 to W3) in the level, on Easy (no enemy).</summary>
    public class WorldTests
    {
        private static GameplayDirector Director => Object.FindObjectOfType<GameplayDirector>();

        private static Session StartRound(StringWriter output = null)
        {
            Session session = Play.Level(output: output);
            session.Do("wait 4");
            return session;
        }

        /// <summary>Puts the player at (x, 0, z) facing yaw, runs 0.2 s and returns the sounds playing.</summary>
        private static string Enter(Session session, float x, float z, float yaw = 180f)
        {
            Director.Player.transform.SetPositionAndRotation(new Vector3(x, 0f, z), Quaternion.Euler(0f, yaw, 0f));
            return Sounds(session.Do("wait 0.2", "show"));
        }

        private static string Leave(Session session) => Enter(session, 0f, -4f);

        private static string Sounds(string shown) => shown.Split('\n').First(line => line.StartsWith("sounds:"));

        /// <summary>Every sound heard during that time, frame by frame.</summary>
        private static string Heard(Session session, float seconds) =>
            string.Join("\n", Enumerable.Range(0, (int)(seconds * 30)).Select(i => { session.Frame(); return Sounds(session.Show()); }));

        private static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

        private static AIScriptCommand Step(NPC npc) =>
            (AIScriptCommand)Inspector.Get(npc.GetComponent<AIScriptCommandManager>(), "m_CurrentCommand");

        [Fact]
        public void W1_ScaresFireByTheirTriggersOrTheScanAndScareThePlayer()
        {
            var output = new StringWriter();
            Session session = StartRound(output);
            Rigidbody crate = Find<Rigidbody>("Crate");
            string sounds = Enter(session, -2f, -7.5f);
            Assert.Contains("ScareThud (Scary", sounds);
            Assert.False(crate.isKinematic);
            Assert.Contains("LampCrash (Noises", Sounds(session.Do("wait 0.8", "show")));
            Assert.True(crate.transform.position.z > -8.5f);
            Assert.True(Find<Transform>("HangingLamp").position.y < 0.5f);

            Leave(session);
            Assert.Contains("SlammingDoorOpen", Enter(session, -0.5f, -7.5f));
            Assert.True(Find<OpenableInteractiveObject>("SlammingDoor").IsOpen);

            Leave(session);
            sounds = Enter(session, -3.5f, -7.5f);
            Assert.Contains("ScareMoan (ScarySound", sounds);
            Assert.Contains("(Breath", sounds);
            Assert.True(Director.Player.CameraAnimator.GetBool("shake"));
            Assert.Contains("ScareCrash (ScarySound", Sounds(session.Do("wait 1", "show")));
            Assert.False(Director.Player.CameraAnimator.GetBool("shake"));

            // The whisper: only while the player within its range looks at its wall.
            Assert.DoesNotContain("ScareWhisper", Sounds(session.Do("wait 2", "show")) + Enter(session, -2.5f, -5.5f, 0f) + Sounds(session.Do("wait 4", "show")));
            Enter(session, -2.5f, -5.5f, -90f);
            Assert.Contains("ScareWhisper (ScaryWhisper", Sounds(session.Do("wait 3.2", "show")));

            Enter(session, 9f, -8.5f, 0f);
            Assert.Equal(new Vector3(9f, 0f, -5f), Director.NPCs.Single().transform.position);
            Assert.True(Find<AIScriptScaryObject>("ScaryNPC").IsRunning);
            Assert.DoesNotContain("Exception", output.ToString());
        }

        [Fact]
        public void ScaresKeepTheirReuseTimesAndActivationLimits()
        {
            Session session = StartRound();
            Rigidbody chandelier = Find<Rigidbody>("Chandelier");
            OpenableInteractiveObject door = Find<OpenableInteractiveObject>("SlammingDoor");
            Assert.Contains("ScareThud", Enter(session, -2f, -7.5f));

            // Often: the chandelier waits out the reuse time that the physical scare started (15 s).
            Leave(session);
            Enter(session, 1f, -7.5f);
            Assert.True(chandelier.isKinematic);

            // Immediate: the door slams each time, but its trigger counts two entries only.
            var states = new List<bool>();
            for (int i = 0; i < 3; i++)
            {
                Leave(session);
                Enter(session, -0.5f, -7.5f);
                states.Add(door.IsOpen);
            }
            Assert.Equal(new[] { true, false, false }, states);

            // Sounds: 5 s after a play-through (2 s) before the next.
            Leave(session);
            Assert.Contains("ScareMoan", Enter(session, -3.5f, -7.5f));
            Leave(session);
            Assert.DoesNotContain("ScareMoan", Sounds(session.Do("wait 3.5", "show")) + Enter(session, -3.5f, -7.5f));
            Leave(session);
            Assert.Contains("ScareMoan", Sounds(session.Do("wait 3.2", "show")) + Enter(session, -3.5f, -7.5f));

            // After the reuse time the physical scare has had its one activation, and the chandelier
            // falls.
            Leave(session);
            session.Do("wait 6");
            Assert.DoesNotContain("ScareThud", Enter(session, -2f, -7.5f));
            Leave(session);
            Enter(session, 1f, -7.5f);
            Assert.False(chandelier.isKinematic);
            Assert.True(chandelier.position.y < 2.5f);
        }

        [Fact]
        public void W2_TheNPCRunsItsScriptStepByStep()
        {
            var output = new StringWriter();
            Session session = StartRound(output);
            Director.Player.transform.position = new Vector3(9f, 0f, -8.5f);
            var steps = new List<(NPC npc, ECommandType type, float start, Vector3 position, float yaw)>();
            var running = new Dictionary<NPC, AIScriptCommand>();

            // Frame by frame until the scene ends, the player turning away (-x) after 20 s.
            for (int frame = 0; frame < 30 * 40 && (frame < 3 || Find<AIScriptScaryObject>("ScaryNPC").IsRunning); frame++)
            {
                if (frame == 3) Director.Player.transform.position = Vector3.zero;    // looking on (+z)
                if (frame == 30 * 20) Director.Player.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
                session.Frame();
                foreach (NPC npc in Director.NPCs)
                {
                    AIScriptCommand step = Step(npc);
                    if (step != null && (!running.TryGetValue(npc, out AIScriptCommand last) || last != step))
                    {
                        steps.Add((npc, step.Type, Time.timeSinceLevelLoad, npc.transform.position, npc.transform.eulerAngles.y));
                    }
                    running[npc] = step;
                }
            }

            NPC man = steps[0].npc;
            var order = steps.Where(s => s.npc == man).Select(s => s.type).ToArray();
            Assert.Equal(new[]
            {
                ECommandType.Idle, ECommandType.WalkTo, ECommandType.RunTo, ECommandType.RotateTo, ECommandType.Move,
                ECommandType.Interact, ECommandType.SpawnNPC, ECommandType.Attack, ECommandType.AttackFloor, ECommandType.Wait,
                ECommandType.DragNPC, ECommandType.WalkTo, ECommandType.Wait, ECommandType.ActivateObject, ECommandType.DeactivateObject,
                ECommandType.SpawnDecal, ECommandType.Fear, ECommandType.AddForce, ECommandType.Wait, ECommandType.Despawn,
            }, order);
            var s = steps.Where(x => x.npc == man).ToArray();
            float Lasted(int i) => s[i + 1].start - s[i].start;

            // Ends: by time (idle 0.5 s, attacks 0.5 s, wait 1 s), on arrival (walk within 0.5 m, run),
            // when facing (rotate within 10 degrees), within 1 m (move, at the speed for its 1 s), at
            // once (interact, spawn, drag); the look-away wait only 20 s on, when the player turned.
            Assert.InRange(Lasted(0), 0.45f, 0.6f);
            Assert.InRange(Lasted(1), 0.95f, 1.15f);
            Assert.InRange(Vector3.Distance(s[2].position, new Vector3(9f, 0f, -3f)), 0f, 0.5f);
            Assert.InRange(Vector3.Distance(s[3].position, new Vector3(9f, 0f, 2f)), 0f, 0.5f);
            Assert.InRange(Mathf.DeltaAngle(s[4].yaw, 180f), -10f, 10f);
            Assert.InRange(Lasted(4), 0.4f, 0.55f);
            Assert.InRange(s[5].position.z, 0.9f, 1.05f);
            Assert.InRange(Lasted(7) + Lasted(8), 0.95f, 1.2f);
            Assert.InRange(Lasted(9), 0.95f, 1.1f);
            Assert.InRange(Lasted(10) + Lasted(6) + Lasted(5), 0f, 0.25f);
            Assert.InRange(s[13].start - s[0].start, 20f, 24f);

            // The victim: scared, frozen until its rotate step's time is out, then dead for good,
            // ragdolled, its head off; dragged to where the man stopped.
            NPC victim = steps.First(x => x.npc != man).npc;
            var v = steps.Where(x => x.npc == victim).ToArray();
            Assert.Equal(new[] { ECommandType.Fear, ECommandType.RotateTo, ECommandType.Dead }, v.Select(x => x.type));
            Assert.InRange(v[2].start - v[1].start, 0.45f, 0.6f);
            Assert.Equal(ECommandType.Dead, Step(victim).Type);
            Assert.False(victim.IsAlive);
            Assert.False(victim.Animator.enabled);
            Assert.False(victim.Ragdoll.Rigidbodies[0].isKinematic);
            Transform body = victim.transform.Find("Body");
            Assert.Null(body.Find("Head").GetComponent<CharacterJoint>());
            Assert.True(body.Find("Chest/NeckStump").gameObject.activeSelf);
            Assert.InRange(Vector3.Distance(body.Find("Chest").position, new Vector3(8.7f, 0f, 3f)), 0f, 1.5f);

            // The man opened the door, lit the blood, put out the candle, fell and despawned.
            Assert.True(Find<OpenableInteractiveObject>("CellarDoor").IsOpen);
            Assert.NotNull(GameObject.Find("BloodPool"));
            Assert.Null(GameObject.Find("Candle"));
            Assert.False(man.gameObject.activeSelf);
            Assert.Equal(new[] { victim }, Director.NPCs);
            Assert.DoesNotContain("Exception", output.ToString());
        }

        [Fact]
        public void W3_AmbienceGlintsSwingsSawsSpeaksAndFalls()
        {
            Session session = StartRound();
            Animator shine = Find<Animator>("PhotoShine");
            int Glints(float seconds)
            {
                int count = 0;
                for (int frame = 0; frame < seconds * 30; frame++)
                {
                    session.Frame();
                    count += shine.GetBool("on") ? 1 : 0;
                }
                return count;
            }
            Assert.Equal(0, Glints(5));
            Director.Player.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            Assert.Equal(3, Glints(9));

            Animator hanging = Find<Animator>("HangingBody");
            Enter(session, 9f, 8f);
            Assert.Equal(1, hanging.GetInteger("state"));
            Leave(session);
            Assert.Equal(0, hanging.GetInteger("state"));

            Transform bottle = Find<Transform>("Bottle");
            Assert.Contains("BottleClink (Noises", Enter(session, 8.5f, 3.5f, 0f));
            session.Do("wait 1");
            Assert.True(bottle.position.z > 4.85f && bottle.position.y < 0.2f, bottle.position.ToString());
            Enter(session, 9.5f, 4.5f);
            Assert.Contains("PanClang (Noises", Sounds(session.Do("wait 0.6", "show")));
            Assert.True(Find<Transform>("HangingPan").position.y < 1f);

            // The NPC speaks and steps; its chainsaw runs, and sparks on the victim's body, seen from
            // the balcony 2.2 m up (the player turns round, walks up the steps and looks down on the
            // scene), where the chainsaw is quieter.
            Enter(session, 9f, -8.5f, 0f);
            string sounds = Heard(session, 1.5f);
            Assert.Contains("NPCStep (NPC", sounds);
            Assert.Contains("NPCMumble (NPC", sounds);
            Assert.Contains("ChainsawRunning (Chainsaw, volume 1)", sounds);
            session.Do("axis Mouse X 1", "wait 0.4", "axis Mouse X 0", "axis Vertical 1", "wait 0.6", "axis Vertical 0",
                "axis Mouse X 1", "wait 0.4", "axis Mouse X 0");
            Assert.Equal(2.2f, Director.Player.Position.y, 2);
            Assert.True(Enumerable.Range(0, 120).Count(i => { session.Frame(); return session.Show().Contains("Sparks ("); }) > 20);
            Assert.Contains("ChainsawRunning (Chainsaw, volume 0.3)", Sounds(session.Show()));
            Assert.Equal(0f, Director.NPCs.First().Audio.volume, 2);
        }
    }
}
