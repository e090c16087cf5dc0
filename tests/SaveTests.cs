using System.Reflection;
using PRIDETIX.Common.Platform;
using UnityEngine;
using Xunit;

namespace PRIDETIX.Tests
{
    /// <summary>Jobs 3 and 4: chunks saved through PlatformSerialization_PC to PlayerPrefs and read back.</summary>
    public class SaveTests : EngineTest
    {
        private static void Boot()
        {
            EngineHost.Boot(typeof(Saving).Assembly, null);
            PlayerPrefs.DeleteAll();
        }

        private static GameObject Whitebox(out GameObject box)
        {
            GameObject go = Inactive("Whitebox", typeof(EventReceiver_EnableWhitebox));
            box = new GameObject("Box");
            box.SetActive(false);
            typeof(EventReceiver_EnableWhitebox).GetField("_whiteboxObject", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(go.GetComponent<EventReceiver_EnableWhitebox>(), box);
            go.SetActive(true);
            return go;
        }

        [Fact]
        public void ContinueLoadsWhatTheSlotSaved()
        {
            Boot();
            Whitebox(out GameObject box);
            box.SetActive(true);
            Saving.SaveActiveSlot();
            Assert.True(Platform.serialization.ChunkExists("saving.slot1.whitebox"));

            // Quit to menu: the scene and the process state go; PlayerPrefs is read back from its file.
            Quitting.QuitToMenu();
            EngineHost.Reset();
            Whitebox(out box);
            LoadSlotReceiver.useSlot = true;
            LoadSlotReceiver.loadFromSlot = true;
            new GameObject("Game").AddComponent<LoadSlotReceiver>();
            EngineHost.Frames(2);

            Assert.True(box.activeSelf);
            Assert.False(LoadSlotReceiver.loadFromSlot);
        }

        [Fact]
        public void MissingChunkRaisesLoadFailed()
        {
            Boot();
            string failed = null;
            Platform.serialization.dataLoadFailedEvent.AddListener(id => failed = id);

            Saving.LoadChunk(new SaveChunk("coins"));

            Assert.Equal("saving.slot1.coins", failed);
        }

        [Fact]
        public void NewGameDeletesTheSlotButKeepsOptions()
        {
            Boot();
            Whitebox(out _);
            GameOptions.Save();
            Saving.SaveActiveSlot();
            LoadSlotReceiver.useSlot = false;
            new GameObject("Game").AddComponent<LoadSlotReceiver>();
            EngineHost.Frames(2);

            Assert.False(Platform.serialization.ChunkExists("saving.slot1.whitebox"));
            Assert.True(Platform.serialization.ChunkExists("saving.slot1.options"));
        }

        [Fact]
        public void OptionSavedInOptionsChunkIsReadBack()
        {
            Boot();
            // What OptionsElement_Music does as the options page saves and loads.
            UnityEngine.Events.UnityAction<SaveChunk.SavableValues> save = values => values.SetInt("music", Settings.musicVolume);
            UnityEngine.Events.UnityAction<SaveChunk.SavableValues> load = values => Settings.musicVolume = values.GetInt("music");
            GameOptions.optionsSavedEvent.AddListener(save);
            GameOptions.optionsLoadedEvent.AddListener(load);
            Settings.musicVolume = 3;
            GameOptions.Save();

            Settings.musicVolume = 9;
            EngineHost.Boot(typeof(Saving).Assembly, null);

            GameOptions.optionsSavedEvent.RemoveListener(save);
            GameOptions.optionsLoadedEvent.RemoveListener(load);
            Assert.Equal(3, Settings.musicVolume);
            Assert.True(GameOptions.saveChunk.savableValues.HasInt("music"));
            Settings.musicVolume = 9;
        }

        [Fact]
        public void ValuesSurviveJson()
        {
            var values = new SaveChunk.SavableValues();
            values.SetStringArray("doors", new(new[] { "a", "b" }));
            values.SetFloatArray("Position", new(new[] { 1f, 2f, 3f }));
            values.SetBool("on", true);
            values.SetInt("n", 1);
            values.SetInt("n", 2);

            var back = JsonUtility.FromJson<SaveChunk.SavableValues>(JsonUtility.ToJson(values));

            Assert.Equal(new[] { "a", "b" }, back.GetStringArray("doors").values);
            Assert.Equal(3f, back.GetFloatArray("Position").values[2]);
            Assert.True(back.GetBool("on"));
            Assert.Equal(2, back.GetInt("n"));
            Assert.Empty(back.GetIntArray("counts").values);
            Assert.False(back.HasInt("missing"));
        }
    }
}
