using System;
using System.Collections.Generic;
using System.IO;
using AI.Utilities;
using Game;
using Game.Gameplay;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The enemy in the level (jobs E1 to E6) and the state changes it rests on.</summary>
    public class EnemyTests
    {
        private static GameplayDirector Director => UnityEngine.Object.FindObjectOfType<GameplayDirector>();
        private static Enemy Enemy => Director.SpawnManager.Enemy;
        private static HDK_AIZombieStateMachine Machine => Enemy.GetComponent<HDK_AIZombieStateMachine>();
        private static Animator Door => GameObject.Find("Door").GetComponent<Animator>();

        private static AIStateType? State =>
            ((HDK_AIZombieState)Inspector.Get(Machine, "_currentState"))?.GetStateType();

        /// <summary>
        /// A round from the menu (difficulty as the dropdown's index, 2 = Normal) with input
        /// unlocked; the seed fixes the spawn point: with 1 the zombie starts at (8, 0, -8), on its
        /// route's south-east corner inside the kill zone, and walks north first.
        /// </summary>
        private static Session StartRound(int difficulty = 2, string mode = "ButtonNormalMode", bool extraLocks = false, StringWriter output = null)
        {
            Session session = Play.Start(output: output);
            UnityEngine.Random.InitState(1);
            session.Do("click " + mode, "set DropdownDifficulty " + difficulty);
            if (extraLocks) session.Do("click ToggleExtraLocks");
            session.Do("click ButtonPlay", "wait 4");
            return session;
        }

        /// <summary>Runs frames until done (at most the given seconds) and returns the states the enemy went through.</summary>
        private static List<AIStateType> RunUntil(Session session, Func<bool> done, float seconds)
        {
            var states = new List<AIStateType>();
            for (float time = 0f; time < seconds && !done(); time += Session.FrameTime)
            {
                session.Frame();
                AIStateType? state = State;
                if (state.HasValue && (states.Count == 0 || states[states.Count - 1] != state.Value)) states.Add(state.Value);
            }
            Assert.True(done(), "not reached; states: " + string.Join(", ", states));
            return states;
        }

        private static void PlaceFacing(Agent agent, Vector3 position, float yaw)
        {
            agent.transform.SetPositionAndRotation(position, Quaternion.Euler(0f, yaw, 0f));
        }

        [Fact]
        public void E1_ThePatrolSeesThePlayerPursuesAtItsSpeedAndKillsInMelee()
        {
            var output = new StringWriter();
            Session session = StartRound(output: output);
            Player player = Director.Player;
            player.transform.position = new Vector3(-4f, 0f, 4f);    // in sight of the north leg

            List<AIStateType> states = RunUntil(session, () => State == AIStateType.Pursuit, 20f);
            Assert.Equal(new[] { AIStateType.Patrol, AIStateType.Alerted, AIStateType.Patrol, AIStateType.Taunt, AIStateType.Pursuit }, states);
            session.Do("wait 0.1");
            Assert.Equal((1f + 0.5f) * 2f, Enemy.NavMeshAgent.speed);    // pursuit speed plus Normal's bonus, times the agent multiplier
            RunUntil(session, () => State == AIStateType.Attack, 5f);
            Assert.True(Vector3.Distance(player.Position, Enemy.Position) <= 2f);
            RunUntil(session, () => Director.Attempt == 2, 4f);
            Assert.Contains("Text TextRespawn: \"Attempt 2\"", session.Do("wait 0.5", "show"));
            Assert.DoesNotContain("Exception", output.ToString());
        }

        [Fact]
        public void E2_OpeningADoorIsHeardAndTheEnemyGoesToLook()
        {
            Session session = StartRound();
            Player player = Director.Player;
            PlaceFacing(player, new Vector3(0f, 0f, -8f), 90f);    // before the door, out of the zombie's sight
            session.Do("wait 0.2", "press Interact");
            Assert.True(Door.GetBool("open"));

            Vector3 door = GameObject.Find("Door").transform.position;
            RunUntil(session, () => State == AIStateType.Alerted, 0.5f);
            Assert.Equal(AITargetType.Audio, Machine.targetType);
            Assert.Equal(door, Machine.targetPosition);
            RunUntil(session, () => State == AIStateType.Pursuit, 3f);
            float distance = Vector3.Distance(door, Enemy.Position);
            session.Do("wait 1");
            Assert.Equal(AITargetType.Audio, Machine.targetType);
            Assert.True(Vector3.Distance(door, Enemy.Position) < distance - 1f);
        }

        private static List<Trap> Traps => (List<Trap>)Inspector.Get(Director.TrapsManager, "m_SpawnedTraps");

        /// <summary>
        /// A round in which the player hides in the wardrobe from the pursuit, run until the search
        /// of the hiding place lays its trap there; the search plans a trap for the patrol at the
        /// given chance.
        /// </summary>
        private static Session HideUntilTheSearchLaysATrap(float patrolTrapChance)
        {
            Session session = StartRound();
            Enemy.GetComponent<HDK_AIZombieState_TargetLost>().Set("m_PatrolTrapChance", patrolTrapChance);
            Player player = Director.Player;
            player.transform.position = new Vector3(-4f, 0f, 4f);    // in the wardrobe's hiding area
            RunUntil(session, () => State == AIStateType.Pursuit, 20f);
            session.Do("press Hide");
            Assert.True(player.IsHidden);

            RunUntil(session, () => State == AIStateType.TargetLost, 0.5f);
            Assert.Equal(AITargetType.Waypoint, Machine.targetType);
            Vector3 searched = Machine.targetPosition;
            Assert.Contains(searched, new[] { new Vector3(-4f, 0f, 3f), new Vector3(-4f, 0f, 5f) });
            Assert.Equal(new[] { AIStateType.TargetLost, AIStateType.Alerted }, RunUntil(session, () => Traps.Count == 1, 15f));
            Assert.Equal(searched, Traps[0].Position);
            return session;
        }

        [Fact]
        public void E3_APlayerHidingInPursuitIsLostSearchedForAndTrapped()
        {
            HideUntilTheSearchLaysATrap(0.5f);
            Assert.False(Machine.IsTrapSpawnPlanned);    // this search's roll is above the chance

            Session session = HideUntilTheSearchLaysATrap(1f);
            Assert.True(Machine.IsTrapSpawnPlanned);
            List<Trap> traps = Traps;
            RunUntil(session, () => traps.Count == 2, 15f);    // on patrol
            Assert.Equal(AIStateType.Patrol, State);
            Assert.False(Machine.IsTrapSpawnPlanned);
            Assert.True(Vector3.Distance(Enemy.Position, traps[1].Position) < 0.1f);
        }

        [Fact]
        public void E4_OnItsRouteTheEnemyOpensTheDoorOnTheLinkWaitsAndCrosses()
        {
            Session session = StartRound();    // the player stays at the start, out of sight
            Assert.Equal(new[] { AIStateType.Patrol, AIStateType.Alerted, AIStateType.Patrol, AIStateType.Alerted, AIStateType.Patrol, AIStateType.Alerted, AIStateType.Patrol },
                RunUntil(session, () => Enemy.NavMeshAgent.isOnOffMeshLink, 40f));
            Assert.False(Door.GetBool("open"));
            Assert.Equal(new Vector3(0.5f, 0f, -8f), Enemy.Position);

            session.Do("wait 0.8");
            Assert.True(Door.GetBool("open"));
            Assert.Equal(new Vector3(0.5f, 0f, -8f), Enemy.Position);    // waits for the door
            RunUntil(session, () => !Enemy.NavMeshAgent.isOnOffMeshLink, 2f);
            Assert.Equal(new Vector3(2.5f, 0f, -8f), Enemy.Position);
            session.Do("wait 1.5");
            Assert.True(Enemy.Position.x > 3f);
            Assert.Equal(new Vector3(8f, 0f, -8f), Machine.targetPosition);
        }

        [Fact]
        public void E5_TheLeverKnocksTheEnemyDownInTheKillZoneUntilItReanimatesFarAway()
        {
            var output = new StringWriter();
            Session session = StartRound(output: output);
            int reanimated = 0;
            Messages.Subscribe(MessageID.Enemy.Reanimated, this, (sender, data) => reanimated += sender == Enemy ? 1 : 0);
            KillZone zone = UnityEngine.Object.FindObjectOfType<KillZone>();
            bool InZone() => Inspector.Get(zone, "m_EnemyInside") != null;

            // Crouched (unheard) to the lever behind the zone's north wall; the zombie leaves the
            // zone, walks its round and comes back into the zone without seeing the player there.
            session.Do("press Crouch", "axis Mouse X 1", "wait 0.3", "axis Mouse X 0", "axis Vertical 1", "wait 2.86", "axis Vertical 0",
                "press Crouch", "axis Mouse X 1", "wait 0.07", "axis Mouse X 0");
            List<AIStateType> states = RunUntil(session, () => !InZone(), 5f);
            states.AddRange(RunUntil(session, InZone, 60f));
            Assert.All(states, state => Assert.Contains(state, new[] { AIStateType.Patrol, AIStateType.Alerted }));

            string shown = session.Do("press Interact", "wait 0.1", "show");
            Assert.Contains("Text TextMessage: \"You knocked the enemy down in room 3. Run!\"", shown);
            Assert.False(Enemy.IsAlive);
            Assert.Null(State);
            Vector3 down = Enemy.Position;
            session.Do("wait 58");    // Normal: 60 s
            Assert.Equal(down, Enemy.Position);
            Assert.Equal(0, reanimated);

            session.Do("wait 2");
            Assert.Equal(1, reanimated);
            Assert.True(Enemy.IsAlive);
            Assert.True(Vector3.Distance(new Vector3(-8f, 0f, 8f), Enemy.Position) < 0.5f);    // the spawn point farthest from the player
            Assert.Equal(AITargetType.Waypoint, Machine.targetType);    // back on patrol
            Assert.DoesNotContain("Exception", output.ToString());
        }

        [Fact]
        public void E6_DifficultyAndModeChooseTheEnemyAndTheItems()
        {
            StartRound(difficulty: 1);    // Easy
            Assert.False(GameObject.Find("Zombie") || GameObject.Find("Butcher"));
            Assert.True(GameObject.Find("ExtraLock"));
            Assert.False(GameObject.Find("DarkCandles"));

            StartRound();    // Normal
            Assert.Equal("Zombie", Enemy.name);
            Assert.False(GameObject.Find("Butcher"));
            Assert.False(GameObject.Find("ExtraLock"));
            StartRound(extraLocks: true);
            Assert.True(GameObject.Find("ExtraLock"));

            Session session = StartRound(difficulty: 3, mode: "ButtonDarkMode");
            Assert.Equal("Butcher", Enemy.name);
            Assert.False(GameObject.Find("Zombie"));
            Assert.True(GameObject.Find("ExtraLock"));
            Assert.True(GameObject.Find("DarkCandles"));
            Assert.Equal(AIStateType.Patrol, State);
            Vector3 start = Enemy.Position;
            session.Do("wait 1");
            Assert.True(Vector3.Distance(start, Enemy.Position) > 1.5f);
        }

        [Fact]
        public void StatesFollowSeeingHearingLosingAndReaching()
        {
            StartRound();
            HDK_AIZombieStateMachine machine = Machine;
            Player player = Director.Player;
            var patrol = Enemy.GetComponent<HDK_AIZombieState_Patrol>();
            var pursuit = Enemy.GetComponent<HDK_AIZombieState_Pursuit>();
            var alerted = Enemy.GetComponent<HDK_AIZombieState_Alerted>();

            // Seeing: a taunt first, a pursuit while the taunt cools down.
            machine.VisualThreat.Set(AITargetType.Visual_Player, player.Collider, player.Position, 8f);
            Assert.Equal(AIStateType.Taunt, patrol.OnUpdate());
            Assert.Equal(AIStateType.Pursuit, alerted.OnUpdate());

            // Hearing: a noise alerts.
            machine.VisualThreat.Clear();
            machine.AudioThreat.Set(AITargetType.Audio, null, new Vector3(3f, 0f, 3f), 8f);
            Assert.Equal(AIStateType.Alerted, patrol.OnUpdate());

            // Reaching a heard place: the search there starts.
            machine.AudioThreat.Clear();
            pursuit.OnEnterState();
            pursuit.OnDestinationReached(true);
            Assert.Equal(AIStateType.TargetLost, pursuit.OnUpdate());

            // Losing: a pursued player who hides.
            machine.SetTarget(AITargetType.Visual_Player, player.Collider, player.Position, 8f);
            player.UseHidingPlace(UnityEngine.Object.FindObjectOfType<HidingPlace>());
            Assert.Equal(AIStateType.TargetLost, pursuit.OnUpdate());

            // Reaching a patrol waypoint: on to the next one.
            Vector3 waypoint = machine.GetWaypointPosition(false);
            patrol.OnDestinationReached(true);
            Assert.NotEqual(waypoint, machine.targetPosition);
            Assert.Equal(machine.targetPosition, Enemy.NavMeshAgent.destination);
        }
    }
}
