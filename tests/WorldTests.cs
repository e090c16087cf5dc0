/*
 * Builds world event receivers, puzzles and minigames on their own and drives them with
 * GameEventData channels and simulated time. Make creates each component on an inactive object,
 * fills its private fields by name through PlayerBuilder.Set, puts the channel into
 * "_gameEventData", and then activates the object so the component wakes with those fields in
 * place. Trigger packs typed id/value pairs into a GameEventTrigger, which the tests fire with
 * Trigger(true) or hand to components as their own triggers. At creates marker and helper objects
 * at given positions.
 */
using Example;
using System.Collections.Generic;
using System.Linq;
using PRIDETIX.Common.GameEvents;
using UnityEngine;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Jobs 28 and 30: world event receivers, and the minigames and encounters built from the game's classes.</summary>
    public partial class WorldTests : EngineTest
    {
        /// <summary>
        /// Field names must match the component's private fields exactly. A null channel leaves
        /// "_gameEventData" unset, and the fields are set in argument order before activation.
        /// </summary>
        internal static T Make<T>(string name, GameEventData channel, params (string field, object value)[] fields) where T : MonoBehaviour
        {
            GameObject go = Inactive(name, typeof(T));
            T component = go.GetComponent<T>();
            if (channel != null) Set(component, "_gameEventData", channel);
            foreach (var (field, value) in fields) Set(component, field, value);
            go.SetActive(true);
            return component;
        }

        /// <summary>
        /// Values are sorted by their runtime type into strings, bools, ints and objects. Any other
        /// value goes through the UnityEngine.Object cast, so a float, for example, throws. A null
        /// value also ends up in objects, because no type pattern matches null.
        /// </summary>
        internal static GameEventTrigger Trigger(GameEventData channel, params (string id, object value)[] values)
        {
            var trigger = new GameEventTrigger { gameEventData = channel };
            foreach (var (id, value) in values)
            {
                if (value is string s) trigger.strings.Add(new GameEventTrigger.StringIDPair { id = id, value = s });
                else if (value is bool b) trigger.bools.Add(new GameEventTrigger.BoolIDPair { id = id, value = b });
                else if (value is int i) trigger.ints.Add(new GameEventTrigger.IntIDPair { id = id, value = i });
                else trigger.objects.Add(new GameEventTrigger.ObjectIDPair { id = id, value = (Object)value });
            }
            return trigger;
        }

        private static GameObject At(string name, Vector3 position, Transform parent = null)
        {
            var go = new GameObject(name);
            // Passing false keeps local values, so the position is relative to the parent, or is
            // the world position when there is no parent.
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        [Fact]
        public void DoorOpensOnlyForTheEventNamingIt()
        {
            var channel = ScriptableObject.CreateInstance<GameEventData>();
            // Each door built here listens on the shared channel, moves its mover 3 units up, and
            // follows a linear curve from 0 to 1 over one second.
            EventReceiver_Door Door(string name) => Make<EventReceiver_Door>(name, channel,
                ("_doorMover", At(name + "Mover", Vector3.zero).transform), ("_movementOffset", new Vector3(0f, 3f, 0f)),
                ("_openCloseCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)));
            EventReceiver_Door gate = Door("Gate"), shed = Door("Shed");
            var byId = Make<EventReceiver_OpenDoorByID>("Vault", channel, ("_doorMover", At("VaultMover", Vector3.zero).transform),
                ("_movementOffset", new Vector3(0f, 3f, 0f)), ("_openCloseCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)), ("_doorID", "vault"));

            // The first event names the gate's object and the second names the id "vault". The
            // shed hears both but matches neither, and 1.1 seconds outlasts the one-second curve.
            Trigger(channel, ("Door", gate.gameObject), ("Open", true)).Trigger(true);
            Trigger(channel, ("DoorID", "vault"), ("Open", true)).Trigger(true);
            EngineHost.Seconds(1.1f);

            Assert.Equal(3f, GameObject.Find("GateMover").transform.position.y, 3);
            Assert.Equal(3f, GameObject.Find("VaultMover").transform.position.y, 3);
            Assert.Equal(0f, GameObject.Find("ShedMover").transform.position.y, 3);

            // Toggle moves the open gate back down, while an event for the id "other" with Open
            // false leaves the vault open.
            Trigger(channel, ("Door", gate.gameObject), ("Toggle", true)).Trigger(true);
            Trigger(channel, ("DoorID", "other"), ("Open", false)).Trigger(true);
            EngineHost.Seconds(1.1f);
            Assert.Equal(0f, GameObject.Find("GateMover").transform.position.y, 3);
            Assert.Equal(3f, GameObject.Find("VaultMover").transform.position.y, 3);
        }

        [Fact]
        public void ObjectEnabledByIdLeavesOthersAlone()
        {
            var channel = ScriptableObject.CreateInstance<GameEventData>();
            var bridge = new GameObject("Bridge");
            var gate = new GameObject("Gate");
            bridge.SetActive(false);
            Make<EventReceiver_EnableObjectByID>("BridgeSwitch", channel, ("_id", "bridge"), ("_object", bridge));
            Make<EventReceiver_EnableObjectByID>("GateSwitch", channel, ("_id", "gate"), ("_object", gate));
            // "Empty" matches the id "bridge" but has no object. Because Dispose fails the test on
            // any unexpected logged exception, this checks that such a receiver takes the event
            // without error.
            Make<EventReceiver_EnableObjectByID>("Empty", channel, ("_id", "bridge"));

            Trigger(channel, ("ID", "bridge"), ("Active", true)).Trigger(true);

            Assert.True(bridge.activeSelf);
            // The gate was active from creation, and the event for "bridge" leaves it as it was.
            Assert.True(gate.activeSelf);
            Trigger(channel, ("ID", "gate"), ("Active", false)).Trigger(true);
            Assert.False(gate.activeSelf);
            Assert.True(bridge.activeSelf);
        }

        [Fact]
        public void PrefabSpawnsAtReferencePoseOrPositionData()
        {
            var channel = ScriptableObject.CreateInstance<GameEventData>();
            Make<EventReceiver_Instantiate>("Spawner", channel);
            var prefab = new GameObject("Crate");
            GameObject marker = At("Marker", new Vector3(5f, 1f, 2f));
            marker.transform.rotation = Quaternion.Euler(10f, 90f, 0f);
            var data = ScriptableObject.CreateInstance<PositionData>();
            data.position = new Vector3(-4f, 0f, 8f);
            data.angle = 180f;

            Trigger(channel, ("Prefab", prefab), ("PositionObject", marker)).Trigger(true);
            Trigger(channel, ("Prefab", prefab), ("Position", data)).Trigger(true);
            // The third trigger gives neither a marker nor position data, and only two clones are
            // expected, so it spawns nothing.
            Trigger(channel, ("Prefab", prefab)).Trigger(true);

            List<GameObject> clones = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == "Crate(Clone)").ToList();
            Assert.Equal(2, clones.Count);
            Assert.Contains(clones, c => c.transform.position == marker.transform.position && Quaternion.Angle(c.transform.rotation, marker.transform.rotation) < 0.01f);
            // The PositionData copy takes the data's position and turns by its 180-degree angle
            // about the up axis.
            Assert.Contains(clones, c => c.transform.position == data.position && Quaternion.Angle(c.transform.rotation, Quaternion.Euler(0f, 180f, 0f)) < 0.01f);
        }

        [Fact]
        public void WhackamoleRisesWaitsForPlayerThenSinksHidesAndRises()
        {
            var zone = new GameObject("Zone").AddComponent<TriggerObject>();
            Actor player = new GameObject("Player").AddComponent<Actor>();
            GameObject mover = At("Mole", Vector3.zero);
            var holes = new List<Transform> { At("Hole", new Vector3(2f, 0f, 0f)).transform };
            // Timings: 0.5 seconds of motion, 1 second of waiting and 0.5 seconds hidden, with a
            // move of 1 unit down from the single hole.
            var mole = Make<Whackamole_Trigger>("Whackamole", null, ("_objectMover", mover.transform), ("_spawnPositions", holes),
                ("_movementOffset", new Vector3(0f, -1f, 0f)), ("_waitDuration", 1f), ("_hideDuration", 0.5f), ("_motionDuration", 0.5f),
                ("_motionCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)), ("_trigger", zone));
            var states = new List<Whackamole_Trigger.MoleState>();
            mole.changeWhackamoleStateEvent.AddListener(states.Add);

            // With no player in the zone for 3 seconds, the mole stays at the hole's position (2,
            // 0, 0) and raises no state event.
            EngineHost.Seconds(3f);
            Assert.Equal(new Vector3(2f, 0f, 0f), mover.transform.localPosition);
            Assert.Empty(states);

            zone.Trigger(player);
            // 0.6 seconds outlasts the 0.5-second motion, leaving the mole Sinking and at the hole
            // plus the offset, (2, -1, 0).
            EngineHost.Seconds(0.6f);
            Assert.Equal(new[] { Whackamole_Trigger.MoleState.Sinking }, states);
            Assert.Equal(new Vector3(2f, -1f, 0f), mover.transform.localPosition);

            // Another 0.6 seconds passes the 0.5 seconds hidden, so the last state is Rising.
            EngineHost.Seconds(0.6f);
            Assert.Equal(Whackamole_Trigger.MoleState.Rising, states.Last());
        }

        [Fact]
        public void PushPuzzleFiresItsEventsWhenTheBoxReachesTheGoal()
        {
            var channel = ScriptableObject.CreateInstance<GameEventData>();
            int fired = 0;
            channel.AddListener(info => fired++);
            GameObject goal = At("Goal", new Vector3(0f, 0f, 10f));
            // The goal's unit trigger box is centred at z 10 and so spans z 9.5 to 10.5.
            goal.AddComponent<BoxCollider>().isTrigger = true;
            var checker = goal.AddComponent<CollisionChecker>();
            Make<PushPuzzleFinisher>("Finisher", null, ("_collisionChecker", checker), ("_events", new List<GameEventTrigger> { Trigger(channel) }));
            GameObject box = At("Box", Vector3.zero);
            box.AddComponent<BoxCollider>();
            box.AddComponent<PushPuzzleObject>();

            EngineHost.Frames(2);
            Assert.Equal(0, fired);
            // At z 10.2 the box lies inside the goal; two frames let the collision checker see it,
            // and the channel fires once.
            box.transform.position = new Vector3(0f, 0f, 10.2f);
            EngineHost.Frames(2);
            Assert.Equal(1, fired);
        }

        [Fact]
        public void FountainStatuesTurnedToTheirSymbolsOpenTheDoor()
        {
            var pause = ScriptableObject.CreateInstance<GameEventData>();
            var doorChannel = ScriptableObject.CreateInstance<GameEventData>();
            var statueChannel = ScriptableObject.CreateInstance<GameEventData>();
            GameObject door = At("Door", Vector3.zero);
            var doorCollider = door.AddComponent<BoxCollider>();
            // The door collider starts disabled and the waypoint starts inactive; the expected
            // result is that both switch on once every statue shows its symbol.
            doorCollider.enabled = false;
            GameObject waypoint = new GameObject("Waypoint");
            waypoint.SetActive(false);
            Make<EventReceiver_SymbolDoor>("SymbolDoor", doorChannel, ("_collider", doorCollider), ("_id", "fountain"), ("_waypoint", waypoint));
            var symbols = new List<EventReceiver_FountainSymbols.Symbol>
            {
                new EventReceiver_FountainSymbols.Symbol { id = "sun", statueId = "east", symbol = new GameObject("SunIcon") },
                new EventReceiver_FountainSymbols.Symbol { id = "moon", statueId = "west", symbol = new GameObject("MoonIcon") },
            };
            // When all the symbols are selected, the button trigger sends EventID "fountain" on
            // the door channel, which is the id the symbol door waits for.
            Make<EventReceiver_FountainSymbols>("Fountain", statueChannel, ("_symbolsToCollect", symbols), ("_pauseLoadedEventData", pause), ("_eventID", "statues"),
                ("_doorButtonEventTrigger", Trigger(doorChannel, ("EventID", "fountain"))), ("_benMessage", new GameObject("BenMessage")));
            // Each statue turns through four angles and sends either its correct-symbol trigger or
            // one with SymbolID "none" on the statue channel.
            FountainSymbolObject Statue(string id, string symbol) => Make<FountainSymbolObject>(id, null, ("_objectToRotate", new GameObject(id + "Head")),
                ("_rotationAngles", new List<Vector3> { Vector3.zero, new Vector3(0f, 90f, 0f), new Vector3(0f, 180f, 0f), new Vector3(0f, 270f, 0f) }),
                ("_rotationSpeed", 10f), ("_correctSymbol", Trigger(statueChannel, ("EventID", "statues"), ("StatueID", id), ("SymbolID", symbol))),
                ("_incorrectSymbol", Trigger(statueChannel, ("EventID", "statues"), ("StatueID", id), ("SymbolID", "none"))),
                ("_interactableData", ScriptableObject.CreateInstance<InteractableData>()));
            FountainSymbolObject east = Statue("east", "sun"), west = Statue("west", "moon");
            Actor player = new GameObject("Player").AddComponent<Actor>();
            EngineHost.Frame();

            // Up to four interactions, one full turn, stop as soon as the east symbol reads as
            // selected. One correct statue alone still leaves the door shut.
            for (int i = 0; i < 4 && !symbols[0].currentlySelected; i++) east.InteractWith(player);
            Assert.False(doorCollider.enabled);
            for (int i = 0; i < 4 && !symbols[1].currentlySelected; i++) west.InteractWith(player);

            Assert.True(doorCollider.enabled);
            Assert.True(waypoint.activeSelf);
            // Turning the east statue past its symbol deselects it again.
            east.InteractWith(player);
            Assert.False(symbols[0].currentlySelected);
        }

        [Fact]
        public void CatHopsPointToPointAndWaitsForThePlayer()
        {
            var channel = ScriptableObject.CreateInstance<GameEventData>();
            var heard = new List<string>();
            channel.AddListener(info => heard.Add(info.GetString("Step")));
            // P1 is a stop point. The jumps have a height of 1, but the jump curve is 0
            // everywhere, so only the horizontal move shows.
            var points = new List<CatPoint>
            {
                new CatPoint { point = At("P0", Vector3.zero).transform },
                new CatPoint { point = At("P1", new Vector3(3f, 0f, 0f)).transform, jumpHeight = 1f, stopPoint = true },
                new CatPoint { point = At("P2", new Vector3(6f, 0f, 0f)).transform, jumpHeight = 1f },
            };
            var player = new GameObject("Player", typeof(Actor), typeof(Actor_Player));
            // The player starts far enough away that the cat waits at its first stop.
            player.transform.position = new Vector3(-20f, 0f, 0f);
            var cat = Make<Cat>("Cat", null, ("_speed", 4f), ("_jumpCurve", AnimationCurve.Linear(0f, 0f, 1f, 0f)), ("_catPoints", points),
                ("_triggersOnMoveAfterStop", new List<GameEventTrigger> { Trigger(channel, ("Step", "moved")) }),
                ("_triggersOnFinish", new List<GameEventTrigger> { Trigger(channel, ("Step", "finished")) }));

            // At 4 units per second, 4 seconds is more than enough to cover the 3 units to P1,
            // where the cat waits without raising events.
            EngineHost.Seconds(4f);
            Assert.Equal(3f, cat.transform.position.x, 1);
            Assert.Empty(heard);

            // Moving the player to x 2, one unit from P1, lets the cat go on to P2.
            player.transform.position = new Vector3(2f, 0f, 0f);
            EngineHost.Seconds(4f);
            Assert.Equal(6f, cat.transform.position.x, 1);
            // "moved" is raised when the cat leaves the stop and "finished" when it reaches the
            // last point.
            Assert.Equal(new[] { "moved", "finished" }, heard);
        }

        [Fact]
        public void MonsterMashWinsOnTheThirdDistinctMixture()
        {
            var mix = ScriptableObject.CreateInstance<GameEventData>();
            var pour = ScriptableObject.CreateInstance<GameEventData>();
            // The ground is 60 by 60, so the player and the thrown bucket stay on it.
            PlayerBuilder.Ground(Vector3.zero, new Vector3(60f, 1f, 60f));
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            var lifting = player.AddComponent<Actor_HeavyPickUp>();
            Set(lifting, "_throwForce", 6f);
            Set(lifting, "_pickUpCheckPoint", At("CheckPoint", new Vector3(0f, 0.5f, 1.5f), player.transform).transform);
            Set(lifting, "_leftHand", At("LeftHand", new Vector3(-0.5f, 3f, 0f), player.transform).transform);
            Set(lifting, "_rightHand", At("RightHand", new Vector3(0.5f, 3f, 0f), player.transform).transform);
            // The player is activated only after Actor_HeavyPickUp's fields are set, so it wakes
            // with them.
            player.SetActive(true);

            // The bucket prefab: a Ground-layer heavy pick-up with a body, so its throw ends when it lands.
            GameObject bucket = At("Bucket", new Vector3(0f, -50f, 0f));
            // The bucket sits 50 units below the play area with gravity off, as a prefab that is
            // only copied.
            bucket.layer = LayerMask.NameToLayer("Ground");
            bucket.AddComponent<BoxCollider>();
            bucket.AddComponent<Rigidbody>().useGravity = false;
            var pickup = bucket.AddComponent<HeavyPickUp>();
            Set(pickup, "_heightCurve", AnimationCurve.Linear(0f, 0f, 1f, 0f));
            var bucketPrefab = bucket.AddComponent<PhibiansMM_Bucket>();
            GameObject liquidTop = At("LiquidTop", Vector3.zero, bucket.transform);
            Set(bucketPrefab, "_mesh", bucket.AddComponent<MeshRenderer>());
            Set(bucketPrefab, "_pickup", pickup);
            Set(bucketPrefab, "_liquidTop", liquidTop.transform);
            Set(bucketPrefab, "_liquidTopRenderer", liquidTop.AddComponent<MeshRenderer>());
            bucket.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            liquidTop.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);

            // The cauldron is placed 8 units along x; it burns for 0.2 seconds and resets after
            // burning, so it can be lit again each round.
            var cauldron = At("Cauldron", new Vector3(8f, 0.5f, 0f)).AddComponent<Flammable>();
            Set(cauldron, "_renderers", new List<Renderer>());
            Set(cauldron, "_burnTime", 0.2f);
            Set(cauldron, "_resetOnBurn", true);
            // The reward prefabs sit out of play at y -60; rounds are judged by counting their
            // "(Clone)" copies.
            GameObject[] rewards = { At("Reward0", new Vector3(0f, -60f, 0f)), At("Reward1", new Vector3(0f, -60f, 0f)) };
            Make<PhibiansMonsterMash>("MonsterMash", null, ("_bucketPrefab", bucketPrefab), ("_bucketSpawn", At("BucketSpawn", new Vector3(0f, 0.5f, 1.5f)).transform),
                ("_continueEvent", ScriptableObject.CreateInstance<GameEventData>()), ("_mixEvent", mix), ("_pourEvent", pour), ("_flammableObject", cauldron),
                ("_mixInteractables", new[] { new GameObject("MixRed") }), ("_pourInteractable", new GameObject("Pour")), ("_phibianInteractable", new GameObject("Phibian")),
                ("_phibianDialogue", new GameObject("Dialogue").AddComponent<Conversation>()), ("_phibianReactions", new GameObject("Reactions").AddComponent<Conversation>()),
                ("_eventsOnInitialize", new List<GameEventTrigger>()), ("_eventsOnWin", new List<GameEventTrigger>()),
                ("_colors", new[] { Color.red, Color.green, Color.blue }), ("_spawnables", rewards), ("_spawnDestroyDelay", 1f));
            EngineHost.Seconds(0.5f);

            // Each round: lift the bucket, add two colours, pour it (the bucket is thrown away), light the cauldron.
            void Round(int first, int second)
            {
                // Holding R for one frame lifts the bucket, and half a second lets the lift
                // finish.
                Input.SetKey(KeyCode.R, true);
                EngineHost.Frame();
                Input.SetKey(KeyCode.R, false);
                EngineHost.Seconds(0.5f);
                // colorIndex picks from _colors, where 0 is red, 1 is green and 2 is blue, and
                // playerIndex 0 is the one player.
                Trigger(mix, ("playerIndex", 0), ("colorIndex", first)).Trigger(true);
                Trigger(mix, ("playerIndex", 0), ("colorIndex", second)).Trigger(true);
                Trigger(pour, ("playerIndex", 0)).Trigger(true);
                EngineHost.Seconds(1f);
                // Lighting the cauldron ends the round; 1.5 seconds covers the 0.2-second burn and
                // its reset.
                Trigger(GlobalReferences.instance.lightFlammableEvent, ("Flammable", cauldron)).Trigger(true);
                EngineHost.Seconds(1.5f);
            }
            // Unity names Instantiate copies with a "(Clone)" suffix, so this counts the live
            // copies of a named object.
            int Clones(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)");

            Round(0, 1);
            Round(1, 0);
            Round(2, 1);
            // After three rounds, the test expects two Reward0 copies, one Reward1 copy and a
            // PhibiansMM counter of 1.
            Assert.Equal(2, Clones("Reward0"));
            Assert.Equal(1, Clones("Reward1"));
            Assert.Equal(1, CustomValues.GetCustomValue("PhibiansMM"));

            // A fourth round raises the counter to 2 without adding another Reward1 copy.
            Round(2, 0);
            Assert.Equal(2, CustomValues.GetCustomValue("PhibiansMM"));
            Assert.Equal(1, Clones("Reward1"));
        }

        [Fact]
        public void ChaseResetsToTheLastCheckpointWhenThePlayerFallsBehind()
        {
            // The ground covers z -10 to 110, under the whole path.
            PlayerBuilder.Ground(new Vector3(0f, 0f, 50f), new Vector3(20f, 1f, 120f));
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            player.SetActive(true);
            var path = new GameObject("Path").AddComponent<PathCreation.PathCreator>();
            // 21 points spaced 5 units apart run from z 0 to 100, matching the 0 to 100 distance
            // range of the single chase speed.
            path.path = new PathCreation.VertexPath(Enumerable.Range(0, 21).Select(i => new Vector3(0f, 0f, i * 5f)));
            var chaser = Make<PathObject>("Chaser", null, ("_path", path));
            var checkpoints = new List<ChaseCheckpoint>
            {
                new ChaseCheckpoint { checkpointDistance = 0f, resetPathDistance = 0f, playerResetPosition = At("Start", new Vector3(0f, 0f, -2f)).transform },
                new ChaseCheckpoint { checkpointDistance = 30f, resetPathDistance = 40f, playerResetPosition = At("Halfway", new Vector3(0f, 0f, 36f)).transform },
            };
            // The chaser moves at 6 units per second, and the fail distance is 15. The second
            // checkpoint, reached at distance 30, resets the chaser to 40 and the player to z 36.
            Make<ChaseController>("Chase", null, ("_pathObject", chaser), ("_chaseObject", chaser.transform), ("_failDistance", 15f), ("_veryFastSpeed", 10f),
                ("_chaseSpeeds", new List<ChaseSpeed> { new ChaseSpeed { speed = 6f, distanceRange = new Vector2(0f, 100f) } }),
                ("_checkpoints", checkpoints), ("_eventPoints", new List<ChaseEventPoint>()));
            EngineHost.Frame();
            // The chase starts only when its start event is raised.
            Trigger(GlobalReferences.instance.chaseStartEvent).Trigger(true);

            // The player keeps just behind the chaser past the second checkpoint, then stops.
            for (int i = 0; i < 600 && chaser.distanceOnPath < 36f; i++)
            {
                // Keeping the player 2 units behind the chaser each frame means it never falls
                // behind before the chaser passes 36.
                player.transform.position = chaser.transform.position - new Vector3(0f, 0f, 2f);
                EngineHost.Frame();
            }
            Assert.True(chaser.distanceOnPath >= 36f);
            float last = chaser.distanceOnPath;
            // The player now stands still near z 34 while the chaser keeps moving. The loop stops
            // on the first frame the distance goes down, which is the reset, or after 600 frames.
            for (int i = 0; i < 600 && chaser.distanceOnPath >= last; i++)
            {
                last = chaser.distanceOnPath;
                EngineHost.Frame();
            }

            // After the reset, the chaser stands at 40, the reset distance of the last checkpoint
            // passed (30), checked to zero decimal places.
            Assert.Equal(40f, chaser.distanceOnPath, 0);
            EngineHost.Frames(2);
            // Two frames later, the player stands at that checkpoint's reset position, z 36.
            Assert.Equal(36f, player.transform.position.z, 1);
        }
    }
}
