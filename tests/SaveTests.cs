/*
 * Tests saving and loading through Saving, Platform.serialization and PlayerPrefs. Boot boots the
 * engine and deletes all PlayerPrefs, so no slot data carries over between tests. The long test
 * registers builders for the "Game" and "Overworld" scenes, plays a new game, saves, quits to
 * menu, then continues from the slot and checks that every saved piece returns. Other tests cover
 * a missing chunk, a new game deleting the slot but keeping options, and a music volume chosen in
 * the main menu surviving a reboot.
 */
using Example;
using System.Collections.Generic;
using System.Reflection;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Platform;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace PRIDETIX.Tests
{
    /// <summary>Jobs 3 and 4: chunks saved through PlatformSerialization_PC to PlayerPrefs and read back.</summary>
    public class SaveTests : EngineTest
    {
        public override void Dispose()
        {
            // useSlot is static and is set by the tests, so it goes back to false before the next
            // test.
            LoadSlotReceiver.useSlot = false;
            // Scene builders outlive the engine's reset: the Game and Overworld scenes load empty again.
            EngineHost.RegisterScene("Game", () => { });
            EngineHost.RegisterScene("Overworld", () => { });
            base.Dispose();
        }

        private static void Boot()
        {
            EngineHost.Boot(typeof(Saving).Assembly, null);
            PlayerPrefs.DeleteAll();
        }

        /// <summary>
        /// The private field is looked up once; Whitebox writes it and GetBox reads it back.
        /// </summary>
        private static readonly FieldInfo _whiteboxObject = typeof(EventReceiver_EnableWhitebox).GetField("_whiteboxObject", BindingFlags.Instance | BindingFlags.NonPublic);

        private static GameObject Whitebox(out GameObject box)
        {
            // Built inactive so the box is assigned before the receiver runs on activation.
            GameObject go = Inactive("Whitebox", typeof(EventReceiver_EnableWhitebox));
            box = new GameObject("Box");
            // The box starts hidden; the long test shows it and expects it shown again after
            // loading.
            box.SetActive(false);
            _whiteboxObject.SetValue(go.GetComponent<EventReceiver_EnableWhitebox>(), box);
            go.SetActive(true);
            return go;
        }

        private static GameObject GetBox()
        {
            // Finds the receiver in whatever scene is loaded now, so after a reload it reads the
            // new receiver's box.
            return (GameObject)_whiteboxObject.GetValue(Object.FindObjectOfType<EventReceiver_EnableWhitebox>());
        }

        /// <summary>Templates sit under an inactive holder that outlives scene loads, so only their clones run.</summary>
        private static GameObject _prefabs;

        private static GameObject Prefab(string name, System.Type component)
        {
            var prefab = new GameObject(name, component);
            prefab.transform.SetParent(_prefabs.transform);
            return prefab;
        }

        private static AlienData Alien(string name)
        {
            AlienData data = ScriptableObject.CreateInstance<AlienData>();
            data.alienName = ScriptableObject.CreateInstance<PRIDETIX.Texto.TextoData>();
            // The alien's name text takes the given name as its private "_id".
            PlayerBuilder.Set(data.alienName, "_id", name);
            data.transformationPrefab = Prefab(name + "Form", typeof(Transformation));
            // The form points back at its data, which is how the current transformation's
            // alienData is compared after loading.
            data.transformationPrefab.GetComponent<Transformation>().alienData = data;
            return data;
        }

        /// <summary>The Game scene: the lead player with its save chunk "region", a whitebox and the load receiver.</summary>
        private static void GameScene(AlienData[] aliens)
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(40f, 1f, 40f));
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            AddTransformation(player, aliens);
            // The player's saving component writes under the file id "region".
            PlayerBuilder.Set(player.AddComponent<Actor_Saving>(), "_fileID", "region");
            player.SetActive(true);
            Whitebox(out _);
            new GameObject("LoadSlot").AddComponent<LoadSlotReceiver>();
        }

        /// <summary>The region streamed in beside the Game scene: a crate that saves its smashed state.</summary>
        private static void Overworld()
        {
            GameObject crate = Inactive("Crate", typeof(Smashable));
            var smashable = crate.GetComponent<Smashable>();
            PlayerBuilder.Set(smashable, "_smashableObject", new GameObject("Whole"));
            PlayerBuilder.Set(smashable, "_smashParticles", new GameObject("Bits").AddComponent<ParticleSystem>());
            // Saving is turned on for the crate with the unique id "crate1".
            PlayerBuilder.Set(smashable, "_save", true);
            PlayerBuilder.Set(smashable, "_uniqueID", "crate1");
            crate.SetActive(true);
        }

        [Fact]
        public void Job04_ContinueAfterQuitToMenuBringsBackWhatTheSlotSaved()
        {
            Boot();
            // DontDestroyOnLoad keeps the template holder alive across every LoadScene below.
            _prefabs = Inactive("Prefabs");
            Object.DontDestroyOnLoad(_prefabs);
            ItemData potion = ScriptableObject.CreateInstance<ItemData>();
            ItemDatabase.instance.databaseEntries.Add(new ItemDatabase.DatabaseEntry { id = "potion", itemData = potion });
            var mission = ScriptableObject.CreateInstance<MissionData>();
            mission.missionType = MissionData.MissionType.Side;
            mission.missionPrefab = Prefab("Mission", typeof(MissionInstance));
            MissionDatabase.instance.databaseEntries.Add(new MissionDatabase.MissionDatabaseEntry { missionID = "m1", missionData = mission });
            AlienData[] aliens = { Alien("Ben"), Alien("Rath"), Alien("XLR8") };
            EngineHost.RegisterScene("Game", () => GameScene(aliens));
            EngineHost.RegisterScene("Overworld", Overworld);

            // New Game, then play: items, coins, a form locked, another taken and favourited, a mission started.
            LoadSlotReceiver.useSlot = false;
            SceneManager.LoadScene("Game");
            // Three frames let the Game scene build and start before the Overworld is added beside
            // it.
            EngineHost.Frames(3);
            SceneManager.LoadScene("Overworld", LoadSceneMode.Additive);
            EngineHost.Frames(1);
            var transformation = Object.FindObjectOfType<Actor_Transformation>();
            Inventory.AddItem(potion, 3);
            Coins.AddCoins(25);
            transformation.LockAlien(aliens[2]);
            transformation.AssignFavorite(aliens[1], Actor_Transformation.FavoriteDirection.Right);
            transformation.TransformActor(aliens[1].transformationPrefab, false);
            Missions.StartMission(mission);
            GetBox().SetActive(true);
            Object.FindObjectOfType<Smashable>().SMASH();
            CustomValues.ParseAssignment("FastTravel.Town = 1");
            // After saving, the chunk named by LoadSlotReceiver.chunkName must exist.
            Saving.SaveActiveSlot();
            Assert.True(Platform.serialization.ChunkExists(LoadSlotReceiver.chunkName));

            // Quit to menu as the pause menu raises it: the static state goes with the scene.
            new GameEventTrigger { gameEventData = GlobalReferences.instance.quitToMenuEvent }.Trigger(true);
            EngineHost.Frames(2);
            // Quitting to menu empties inventory, coins, the mission log and custom values, so
            // anything seen after continuing came from the save.
            Assert.Empty(Inventory.inventoryItems);
            Assert.Equal(0, Coins.coins);
            Assert.Empty(Missions.missionLog);
            Assert.Empty(CustomValues.values);

            // Continue, as MainMenu's load choice sets it.
            LoadSlotReceiver.useSlot = true;
            // loadFromSlot is expected back at false once the load has used it.
            LoadSlotReceiver.loadFromSlot = true;
            SceneManager.LoadScene("Game");
            EngineHost.Frames(3);
            SceneManager.LoadScene("Overworld", LoadSceneMode.Additive);
            EngineHost.Frames(1);

            transformation = Object.FindObjectOfType<Actor_Transformation>();
            Assert.Equal(3, Inventory.ItemCount(potion));
            Assert.Equal(25, Coins.coins);
            Assert.Same(aliens[1], transformation.currentTransformation.alienData);
            Assert.Same(aliens[1], transformation.rightFavorite);
            // aliensUnlocked false for the third alien means the lock was saved and restored.
            Assert.False(Actor_Transformation.aliensUnlocked[aliens[2]]);
            Assert.Equal(Missions.MissionState.InProgress, Missions.GetMissionLogEntry(mission).missionState);
            // The mission is restored as in progress with a live instance.
            Assert.NotNull(Missions.GetMissionLogEntry(mission).missionInstance);
            Assert.True(GetBox().activeSelf);
            Assert.Equal(Smashable.SmashableState.Smashed, Object.FindObjectOfType<Smashable>().currentState);
            Assert.True(CustomValues.ParseConditional("FastTravel.Town==1"));
            Assert.True(Actor_Saving.hasLoadedSaveData);
            Assert.False(LoadSlotReceiver.loadFromSlot);
        }

        [Fact]
        public void MissingChunkRaisesLoadFailed()
        {
            Boot();
            string failed = null;
            Platform.serialization.dataLoadFailedEvent.AddListener(id => failed = id);

            Saving.LoadChunk(new SaveChunk("coins"));

            // The failed id is the slot prefix "saving.slot1." followed by the chunk name.
            Assert.Equal("saving.slot1.coins", failed);
        }

        [Fact]
        public void NewGameDeletesTheSlotButKeepsOptions()
        {
            Boot();
            Whitebox(out _);
            GameOptions.Save();
            // Both the whitebox chunk and the options chunk exist before the new game starts.
            Saving.SaveActiveSlot();
            LoadSlotReceiver.useSlot = false;
            // A fresh load receiver with useSlot false acts as New Game; two frames let it run.
            new GameObject("Game").AddComponent<LoadSlotReceiver>();
            EngineHost.Frames(2);

            Assert.False(Platform.serialization.ChunkExists("saving.slot1.whitebox"));
            Assert.True(Platform.serialization.ChunkExists("saving.slot1.options"));
        }

        [Fact]
        public void Job03_MusicTurnedDownOnTheMainMenuOptionsIsInForceAfterARestart()
        {
            Scenes.Register();
            MainMenu.hasLoaded = false;
            // Boots straight into the MainMenu scene with the real scene registrations.
            EngineHost.Boot(typeof(Saving).Assembly, "MainMenu");
            EngineHost.Seconds(2f);
            Press(KeyCode.Return);
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            // Options: down past the hidden controls subpage to audio, into its music row, three steps down.
            Press(KeyCode.DownArrow);
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            // Three steps left take music from 9 to 6, the value expected after the restart.
            for (int i = 0; i < 3; i++) Press(KeyCode.LeftArrow);
            // Two Backspaces leave the options and return to the main menu mode.
            Press(KeyCode.Backspace);
            Press(KeyCode.Backspace);
            Assert.Equal(MainMenu.MenuMode.MainMenu, Object.FindObjectOfType<MainMenu>().menuMode);

            // A restart: the settings and the mixer start over, the options are read back on the title screen.
            Settings.musicVolume = 9;
            FMODUnity.RuntimeManager.GetVCA("vca:/Music").setVolume(1f);
            MainMenu.hasLoaded = false;
            EngineHost.Boot(typeof(Saving).Assembly, "MainMenu");
            EngineHost.Frames(2);

            FMODUnity.RuntimeManager.GetVCA("vca:/Music").getVolume(out float volume, out _);
            Assert.Equal(6, Settings.musicVolume);
            // 6 on the 0–9 scale gives a VCA volume of 6/9, checked to three decimals.
            Assert.Equal(6f / 9f, volume, 3);
            // Settings are static, so music goes back to 9 for later tests.
            Settings.musicVolume = 9;
        }
    }
}
