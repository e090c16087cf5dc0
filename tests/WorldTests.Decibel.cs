/*
 * Tests the Lord Decibel door puzzles and the citizen encounters by building components with Make
 * and PlayerBuilder.Set. The tests boot only the game assembly, with no start scene, and
 * afterwards read static game state. Entering a door spawns and places the puzzle. The puzzle's
 * beat clock then drives tiles, pulse ring spawners and speakers, a trance sends the actor back to
 * a reset point, and the finish event records the door and saves it to the slot. Results land in
 * CustomValues counters such as "LordDecibel.InPuzzle" and "HelpCitizens.Forest", so the citizen
 * tests clear those counters first.
 */
using System.Collections.Generic;
using System.Linq;
using PRIDETIX.Common.GameEvents;
using FMODUnity;
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Job 29 (Lord Decibel puzzles) and the encounters of job 30 that need the actor, combat and mission classes.</summary>
    public partial class WorldTests
    {
        private static void BootGame()
        {
            // Passing a null scene boots the game assembly without loading a start scene; each
            // test builds its own objects.
            EngineHost.Boot(typeof(Saving).Assembly, null);
        }

        private static DecibelPuzzle Puzzle(float bpm, Transform resetPoint = null)
        {
            // Builds an active puzzle with the given beats per minute and optional reset point; a
            // fresh PositionData fills _doorPosition.
            return Make<DecibelPuzzle>("Puzzle", null, ("_bpm", bpm), ("_resetPoint", resetPoint), ("_doorPosition", ScriptableObject.CreateInstance<PositionData>()));
        }

        [Fact]
        public void EnteringADecibelDoorLoadsThePuzzle()
        {
            BootGame();
            // The prefab is kept inactive so its DecibelPuzzle does not wake when created;
            // Instantiate copies that inactive state, so the spawned clone waits too.
            var prefab = Inactive("PuzzlePrefab", typeof(DecibelPuzzle));
            Set(prefab.GetComponent<DecibelPuzzle>(), "_bpm", 120f);
            var start = ScriptableObject.CreateInstance<PositionData>();
            start.position = new Vector3(5f, 0f, 7f);
            // The door's data asset id is the one the door checks, so it is the one the puzzle records.
            var doorData = ScriptableObject.CreateInstance<DecibelDoorData>();
            doorData.id = "forest.1";
            var door = Make<DecibelDoor>("Door", null, ("_decibelDoorData", doorData), ("_zone", MissionData.MissionZone.Forest),
                ("_puzzlePrefab", prefab), ("_puzzleStartPosition", start), ("_interactableData", ScriptableObject.CreateInstance<InteractableData>()),
                ("_completedDoor", new GameObject("Completed")), ("_incompleteDoor", new GameObject("Incomplete")), ("_spriteAnimator", new GameObject("Sprite").AddComponent<Animator>()),
                ("_difficultyAnimators", new RuntimeAnimatorController[3]));
            Actor player = new GameObject("Player", typeof(Actor), typeof(Actor_Player)).GetComponent<Actor>();

            // InteractWith returns true and stores the door data's id in the static
            // DecibelDoor.currentID.
            Assert.True(door.InteractWith(player));
            Assert.Equal("forest.1", DecibelDoor.currentID);
            // A prefab asset is active; the test's prefab is kept inactive so it does not run, so its copy is woken here.
            DecibelPuzzle spawned = Object.FindObjectsOfType<DecibelPuzzle>(true).Single(p => p.name == "PuzzlePrefab(Clone)");
            // The clone is placed at (-50, 0, -50) as soon as it is spawned, before the
            // LordDecibel scene has loaded.
            Assert.Equal(new Vector3(-50f, 0f, -50f), spawned.transform.position);
            spawned.gameObject.SetActive(true);
            // Four frames let LordDecibel load, the player move to the start position, and the
            // puzzle move into that scene and set "LordDecibel.InPuzzle" to 1.
            EngineHost.Frames(4);

            Assert.True(SceneManager.GetSceneByName("LordDecibel").isLoaded);
            Assert.Equal(start.position, player.transform.position);
            Assert.True(DecibelPuzzle.inPuzzle);
            Assert.Equal("LordDecibel", DecibelPuzzle.current.gameObject.scene.name);
            Assert.Equal(1, CustomValues.GetCustomValue("LordDecibel.InPuzzle"));
        }

        [Fact]
        public void BeatClockDrivesTilesRingsAndSpeakers()
        {
            BootGame();
            // startedEvents is static, so it is cleared to leave only the speaker's event from
            // this test.
            RuntimeManager.startedEvents.Clear();
            // 60 beats per minute gives one beat per second. After 1.05 seconds beat 1 has fired,
            // and after one more second beat 2 has, which matches [1] and then [1, 2].
            DecibelPuzzle puzzle = Puzzle(60f);
            var beats = new List<int>();
            puzzle.beatEvent.AddListener(beats.Add);
            GameObject lit = new GameObject("Lit");
            GameObject tileObject = At("Tile", Vector3.zero);
            var tileCollider = tileObject.AddComponent<BoxCollider>();
            // The tile object is made inactive before Decibel_TranceTile is added, so its fields
            // are set before the tile wakes.
            tileObject.SetActive(false);
            var tile = tileObject.AddComponent<Decibel_TranceTile>();
            // With the pattern {true, false}, the test expects the tile's collider to be off after
            // beat 1, and on with the lit object active after beat 2.
            Set(tile, "_collider", tileCollider); Set(tile, "_beatActiveObject", lit); Set(tile, "_activeBeats", new List<bool> { true, false });
            tileObject.SetActive(true);
            // With the pattern {false, true}, the spawner holds one ring child after beat 1 and
            // still just one after beat 2.
            var spawner = Make<Decibel_PulseRingSpawner>("Rings", null, ("_activeBeats", new List<bool> { false, true }), ("_pulseRingPrefab", new GameObject("Ring")));
            var pulse = Inactive("Pulse", typeof(Decibel_TrancePulse), typeof(BoxCollider));
            Set(pulse.GetComponent<Decibel_TrancePulse>(), "_boxCollider", pulse.GetComponent<BoxCollider>());
            // The speaker is active on every beat and plays its sound on every beat, so the first
            // beat both spawns a "Pulse(Clone)" and starts "event:/Decibel/Pulse".
            Make<Decibel_PulseSpeaker>("Speaker", null, ("_pulsePrefab", pulse), ("_spawnPoint", At("Mouth", Vector3.zero).transform),
                ("_activeBeats", new List<bool> { true }), ("_pulseSoundBeats", new List<bool> { true }), ("_pulseEvent", "event:/Decibel/Pulse"));

            EngineHost.Seconds(1.05f);
            Assert.Equal(new[] { 1 }, beats);
            Assert.False(tileCollider.enabled);
            Assert.Equal(1, spawner.transform.childCount);
            Assert.Single(Object.FindObjectsOfType<Decibel_TrancePulse>(true), p => p.name == "Pulse(Clone)");
            Assert.Contains("event:/Decibel/Pulse", RuntimeManager.startedEvents);

            EngineHost.Seconds(1f);
            Assert.Equal(new[] { 1, 2 }, beats);
            Assert.True(tileCollider.enabled);
            Assert.True(lit.activeSelf);
            Assert.Equal(1, spawner.transform.childCount);
        }

        [Fact]
        public void TranceSendsLordDecibelBackToTheResetPoint()
        {
            BootGame();
            Transform resetPoint = At("Reset", new Vector3(0f, 0f, -8f)).transform;
            Puzzle(220f, resetPoint);
            // The player stays inactive until the Actor_LordDecibel transform fields are set, so
            // its setup sees them.
            GameObject player = Inactive("Player", typeof(Actor), typeof(Actor_LordDecibel));
            var lordDecibel = player.GetComponent<Actor_LordDecibel>();
            Set(lordDecibel, "_omnitrixSparks", At("Sparks", Vector3.zero, player.transform).transform);
            Set(lordDecibel, "_wristBone", At("Wrist", Vector3.zero, player.transform).transform);
            Set(lordDecibel, "_tranceParticles", At("Trance", Vector3.zero, player.transform).transform);
            player.SetActive(true);
            Object sentTo = null;
            // Captures the object that the teleport event names, so the test can see where the
            // player was sent.
            GlobalReferences.instance.teleportPlayerToObjectEvent.AddListener(info => sentTo = info.GetObject("PositionObject"));
            var tile = Make<Decibel_TranceTile>("Tile", null, ("_collider", new GameObject("TileCollider").AddComponent<BoxCollider>()),
                ("_beatActiveObject", new GameObject("Lit")), ("_activeBeats", new List<bool> { true }));
            // One frame lets the new components start before the tile is triggered.
            EngineHost.Frame();

            // Triggering the tile puts the actor in a trance. The teleport to the reset point
            // comes between 2.5 and 3.5 seconds later, and the trance ends with it.
            tile.Trigger(player.GetComponent<Actor>());
            Assert.True(lordDecibel.inTrance);
            EngineHost.Seconds(2.5f);
            Assert.Null(sentTo);

            EngineHost.Seconds(1f);
            Assert.Same(resetPoint, sentTo);
            Assert.False(lordDecibel.inTrance);
        }

        [Fact]
        public void ExitCompletesTheDoorAndSavesIt()
        {
            BootGame();
            var scenes = new List<string>();
            GlobalReferences.instance.changeSceneEvent.AddListener(info => scenes.Add(info.GetString("SceneName")));
            var doorData = ScriptableObject.CreateInstance<DecibelDoorData>();
            doorData.id = "city.2";
            doorData.zone = MissionData.MissionZone.City;
            DecibelPuzzle puzzle = Puzzle(220f);
            // The puzzle records this door's id and City zone when it finishes.
            Set(puzzle, "_decibelDoorData", doorData);
            var complete = ScriptableObject.CreateInstance<GameEventData>();
            Make<EventReceiver_LordDecibelPuzzleFinish>("Finish", complete);
            EngineHost.Frame();
            // Taking the count first lets the test check that finishing adds exactly one completed
            // City door.
            int cityBefore = Decibel.DoorsCompleteInRegion(MissionData.MissionZone.City);

            GameEventManager.Invoke(complete);
            // Lets the overworld load that the exit started finish.
            EngineHost.Frame();

            Assert.True(Decibel.IsDoorComplete("city.2"));
            Assert.Equal(cityBefore + 1, Decibel.DoorsCompleteInRegion(MissionData.MissionZone.City));
            Assert.Equal(new[] { "Overworld" }, scenes);
            Assert.Equal(0, CustomValues.GetCustomValue("LordDecibel.InPuzzle"));
            // QuitToMenu clears the completion held in memory, and LoadActiveSlot brings it back,
            // which shows the finish also wrote it to the active slot.
            Quitting.QuitToMenu();
            Assert.False(Decibel.IsDoorComplete("city.2"));
            Saving.LoadActiveSlot();
            Assert.True(Decibel.IsDoorComplete("city.2"));
        }

        [Fact]
        public void CitizenEncounterSpawnsEnemiesAndCountsTheWin()
        {
            // This test does not boot the game; the counters are cleared so
            // "HelpCitizens.FirstTime" and "HelpCitizens.Forest" start from zero.
            CustomValues.ClearAllValues();
            var group = Make<EnemySpawnGroup>("Group", null, ("_enemyPrefabs", new List<GameObject> { new GameObject("Grunt") }));
            GameObject npc = new GameObject("Townsperson");
            // Uses _probability 0 and a 10-unit reset radius; the later test uses 1 for its
            // repeated encounters.
            var citizen = Make<HelpCitizen>("Citizen", null, ("_probability", 0f), ("_resetRadius", 10f), ("_enemySpawnGroup", group),
                ("_npc", npc), ("_zone", MissionData.MissionZone.Forest));
            Actor player = new GameObject("Player").AddComponent<Actor>();
            EngineHost.Frame();

            // Triggering spawns one "Grunt(Clone)" from the group, shows the NPC and sets
            // FirstTime to 1.
            citizen.Trigger(player);
            GameObject grunt = Object.FindObjectsOfType<Transform>().Single(t => t.name == "Grunt(Clone)").gameObject;
            Assert.True(npc.activeSelf);
            Assert.Equal(1, CustomValues.GetCustomValue("HelpCitizens.FirstTime"));

            // Destroy takes effect at the end of a frame, so two frames pass before the win is
            // expected in the Forest counter.
            Object.Destroy(grunt);
            EngineHost.Frames(2);
            Assert.Equal(1, CustomValues.GetCustomValue("HelpCitizens.Forest"));

            // Moving the player 20 units away, past the 10-unit reset radius, hides the NPC
            // without counting another win.
            player.transform.position = new Vector3(20f, 0f, 0f);
            EngineHost.Frames(2);
            Assert.False(npc.activeSelf);
            EngineHost.Frames(2);
            Assert.Equal(1, CustomValues.GetCustomValue("HelpCitizens.Forest"));
        }

        [Fact]
        public void CitizenEncounterCountsTheWinOfALaterEncounterToo()
        {
            CustomValues.ClearAllValues();
            var group = Make<EnemySpawnGroup>("Group", null, ("_enemyPrefabs", new List<GameObject> { new GameObject("Grunt") }));
            // With _probability 1, the same citizen runs two encounters in a row, and both wins
            // are counted, giving Forest 2.
            var citizen = Make<HelpCitizen>("Citizen", null, ("_probability", 1f), ("_resetRadius", 10f), ("_enemySpawnGroup", group),
                ("_npc", new GameObject("Townsperson")), ("_zone", MissionData.MissionZone.Forest));
            Actor player = new GameObject("Player").AddComponent<Actor>();
            EngineHost.Frame();

            for (int i = 0; i < 2; i++)
            {
                citizen.Trigger(player);
                // Single requires exactly one grunt each round, so the previous round's grunt must
                // already be gone.
                Object.Destroy(Object.FindObjectsOfType<Transform>().Single(t => t.name == "Grunt(Clone)").gameObject);
                EngineHost.Frames(2);
            }
            Assert.Equal(2, CustomValues.GetCustomValue("HelpCitizens.Forest"));
        }
    }
}
