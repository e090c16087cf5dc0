using System.Reflection;
using FMODUnity;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;
using Xunit;

namespace PRIDETIX.Tests
{
    /// <summary>Job 26: music, one-shots and parameters on the FMOD stand-in.</summary>
    public class MusicTests : EngineTest
    {
        private const string Forest = "event:/Music/Forest", Snow = "event:/Music/Snow", Tutorial = "event:/Music/Tutorial";

        public MusicTests()
        {
            EngineHost.Boot(typeof(Music).Assembly, null);
            Music.EndGameMusic();
            CustomValues.ClearAllValues();
            RuntimeManager.startedEvents.Clear();
            RuntimeManager.parameterChanges.Clear();
        }

        public override void Dispose()
        {
            Music.EndGameMusic();
            CustomValues.ClearAllValues();
            base.Dispose();
        }

        private static T With<T>(string field, object value) where T : MonoBehaviour
        {
            GameObject go = Inactive(typeof(T).Name, typeof(T));
            T component = go.GetComponent<T>();
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
            go.SetActive(true);
            return component;
        }

        [Fact]
        public void GameMusicStartsOnceAndFollowsTheFrontRegion()
        {
            CustomValues.SetCustomValue("AssistingGrandpa.Complete", 1);
            new GameObject("A").AddComponent<Music_Starter>();
            new GameObject("B").AddComponent<Music_Starter>();
            EngineHost.Seconds(1.1f);
            Assert.Equal(new[] { Forest }, RuntimeManager.startedEvents);

            Music_Region snow = With<Music_Region>("_eventPath", Snow);
            EngineHost.Seconds(4f);
            Assert.Equal(new[] { Forest, Snow }, RuntimeManager.startedEvents);

            Object.Destroy(snow.gameObject);
            EngineHost.Seconds(4f);
            Assert.Equal(new[] { Forest, Snow, Forest }, RuntimeManager.startedEvents);
        }

        [Fact]
        public void PuzzleSilencesAndTutorialOverridesRegionMusic()
        {
            Music.BeginGameMusic();
            EngineHost.Seconds(1.1f);
            CustomValues.SetCustomValue("LordDecibel.InPuzzle", 1);
            EngineHost.Seconds(4f);
            CustomValues.SetCustomValue("LordDecibel.InPuzzle", 0);
            EngineHost.Seconds(4f);
            CustomValues.SetCustomValue("AssistingGrandpa.Complete", 1);
            EngineHost.Seconds(4f);

            // The puzzle stopped the tutorial music, so it starts again once the puzzle is over.
            Assert.Equal(new[] { Tutorial, Tutorial, Forest }, RuntimeManager.startedEvents);
        }

        [Fact]
        public void BinaryParameterSwitchesItsRegionOthersOffAndReachesThePlayingEvent()
        {
            CustomValues.SetCustomValue("AssistingGrandpa.Complete", 1);
            Music.UpdateBinaryParameter("Forest_Camp", true, Forest);
            Music.UpdateBinaryParameter("Forest_Swamp", true, Forest);
            Music.BeginGameMusic();
            EngineHost.Seconds(1.1f);

            Assert.Contains(new RuntimeManager.ParameterChange(Forest, "Forest_Swamp", 1f), RuntimeManager.parameterChanges);
            Assert.Contains(new RuntimeManager.ParameterChange(Forest, "Forest_Camp", 0f), RuntimeManager.parameterChanges);
        }

        [Fact]
        public void FmodReceiverPlaysOneShotAndSetsParameterOnRegisteredEvents()
        {
            GlobalReferences references = ScriptableObjectSingleton<GlobalReferences>.instance;
            var oneShot = new GameEventTrigger { gameEventData = references.FMODEvent };
            oneShot.fmodEvents.Add(new GameEventTrigger.FMODEventIDPair { id = "Event", value = "event:/SFX/Chime" });
            oneShot.Trigger();
            Assert.Equal(new[] { "event:/SFX/Chime" }, RuntimeManager.startedEvents);

            GameObject go = Inactive("Ambience", typeof(StudioEventEmitter), typeof(FMOD_EventInstance));
            go.GetComponent<StudioEventEmitter>().Event = "event:/Ambience/Wind";
            typeof(FMOD_EventInstance).GetField("_fmodEvent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(go.GetComponent<FMOD_EventInstance>(), go.GetComponent<StudioEventEmitter>());
            go.SetActive(true);
            EngineHost.Frames(3);

            var parameter = new GameEventTrigger { gameEventData = references.FMODParameterEvent };
            parameter.fmodEvents.Add(new GameEventTrigger.FMODEventIDPair { id = "Event", value = "event:/Ambience/Wind" });
            parameter.strings.Add(new GameEventTrigger.StringIDPair { id = "Parameter", value = "Strength" });
            parameter.floats.Add(new GameEventTrigger.FloatIDPair { id = "Value", value = 0.7f });
            parameter.Trigger();
            Assert.Equal(new[] { new RuntimeManager.ParameterChange("event:/Ambience/Wind", "Strength", 0.7f) }, RuntimeManager.parameterChanges);
        }
    }
}
