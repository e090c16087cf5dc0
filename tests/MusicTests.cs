/*
 * Tests music choice, FMOD event triggers, footsteps, voice lines and volume sliders, judged
 * mostly by what RuntimeManager records in startedEvents and parameterChanges. The constructor
 * boots the engine, ends game music, and clears the custom values and both records. Dispose ends
 * the music and clears the values again. With, ZoneTrigger and Slider build the components under
 * test, and VcaVolume reads a mixer volume back. Most tests advance simulated time with
 * EngineHost.Seconds so any delayed music work has happened before they assert.
 */
using Example;
using System.Collections.Generic;
using FMODUnity;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Job 26: music, combat music, footsteps, voice lines, one-shots and parameters on the FMOD stand-in.</summary>
    public class MusicTests : EngineTest
    {
        /// <summary>
        /// The event paths music starts with; asserts compare startedEvents against these in order.
        /// </summary>
        private const string Forest = "event:/Music/Forest", Snow = "event:/Music/Snow", Tutorial = "event:/Music/Tutorial";

        /// <summary>
        /// xUnit makes a new instance for each test, so this reset runs before every test.
        /// </summary>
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
            // Built inactive so the field is written before the component's Awake and OnEnable run
            // on activation.
            GameObject go = Inactive(typeof(T).Name, typeof(T));
            T component = go.GetComponent<T>();
            Set(component, field, value);
            go.SetActive(true);
            return component;
        }

        private static StudioParameterTrigger ZoneTrigger(GameObject go, StudioEventEmitter emitter, float zone)
        {
            var trigger = go.AddComponent<StudioParameterTrigger>();
            // One emitter reference with one parameter: entering the zone sets "Zone" on the
            // emitter to this zone's number.
            trigger.Emitters = new[] { new EmitterRef { Target = emitter, Params = new[] { new ParamRef { Name = "Zone", Value = zone } } } };
            return trigger;
        }

        private static T Slider<T>() where T : OptionsElement_Slider
        {
            GameObject go = Inactive(typeof(T).Name, typeof(T));
            var images = new List<Image>();
            // Ten images, one for each slider value 0 through 9, to match the _maxValue of 9.
            for (int i = 0; i <= 9; i++) images.Add(new GameObject("Step").AddComponent<Image>());
            Set(go.GetComponent<T>(), "_maxValue", 9);
            Set(go.GetComponent<T>(), "_sliderImages", images);
            go.SetActive(true);
            return go.GetComponent<T>();
        }

        private static float VcaVolume(string path)
        {
            // Only the first out value is kept.
            RuntimeManager.GetVCA(path).getVolume(out float volume, out _);
            return volume;
        }

        [Fact]
        public void GameMusicStartsOnceAndFollowsTheFrontRegion()
        {
            // With this value at 1 the region music is Forest; the next test shows Tutorial
            // playing while it is unset.
            CustomValues.SetCustomValue("AssistingGrandpa.Complete", 1);
            // Two starters, but only one Forest start is expected after 1.1 seconds.
            new GameObject("A").AddComponent<Music_Starter>();
            new GameObject("B").AddComponent<Music_Starter>();
            EngineHost.Seconds(1.1f);
            Assert.Equal(new[] { Forest }, RuntimeManager.startedEvents);

            // A Snow region added after start takes over within four seconds.
            Music_Region snow = With<Music_Region>("_eventPath", Snow);
            EngineHost.Seconds(4f);
            Assert.Equal(new[] { Forest, Snow }, RuntimeManager.startedEvents);

            // Removing the Snow region brings Forest back, started as a new event.
            Object.Destroy(snow.gameObject);
            EngineHost.Seconds(4f);
            Assert.Equal(new[] { Forest, Snow, Forest }, RuntimeManager.startedEvents);
        }

        [Fact]
        public void PuzzleSilencesAndTutorialOverridesRegionMusic()
        {
            Music.BeginGameMusic();
            EngineHost.Seconds(1.1f);
            // The puzzle flag at 1 silences the music, and setting it back to 0 lets the tutorial
            // music start again.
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
        public void EnteringABinaryZoneSwitchesItsRegionsOthersOffOnThePlayingEvent()
        {
            CustomValues.SetCustomValue("AssistingGrandpa.Complete", 1);
            Actor actor = new GameObject("Player").AddComponent<Actor>();
            // Both zones are on the Forest event and are entered Camp first, Swamp second, before
            // any music has begun.
            foreach (string id in new[] { "Forest_Camp", "Forest_Swamp" })
            {
                Music_BinaryCollider zone = With<Music_BinaryCollider>("_eventPath", Forest);
                Set(zone, "_parameterID", id);
                zone.Trigger(actor);
            }
            // Once Forest starts, the last zone entered is on at 1 and the other is off at 0.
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
            // The FMODEvent channel plays the event named under the id "Event" as a one-shot.
            oneShot.Trigger();
            Assert.Equal(new[] { "event:/SFX/Chime" }, RuntimeManager.startedEvents);

            GameObject go = Inactive("Ambience", typeof(StudioEventEmitter), typeof(FMOD_EventInstance));
            go.GetComponent<StudioEventEmitter>().Event = "event:/Ambience/Wind";
            Set(go.GetComponent<FMOD_EventInstance>(), "_fmodEvent", go.GetComponent<StudioEventEmitter>());
            go.SetActive(true);
            // Three frames let the emitter start and its FMOD_EventInstance register it before the
            // parameter event is raised.
            EngineHost.Frames(3);

            var parameter = new GameEventTrigger { gameEventData = references.FMODParameterEvent };
            parameter.fmodEvents.Add(new GameEventTrigger.FMODEventIDPair { id = "Event", value = "event:/Ambience/Wind" });
            parameter.strings.Add(new GameEventTrigger.StringIDPair { id = "Parameter", value = "Strength" });
            parameter.floats.Add(new GameEventTrigger.FloatIDPair { id = "Value", value = 0.7f });
            // The parameter event sets "Strength" to 0.7 on the registered "event:/Ambience/Wind"
            // instance, and that is the only change recorded.
            parameter.Trigger();
            Assert.Equal(new[] { new RuntimeManager.ParameterChange("event:/Ambience/Wind", "Strength", 0.7f) }, RuntimeManager.parameterChanges);
        }
    
        [Fact]
        public void FmodTriggerZonesRestoreThePreviousZoneAndTheGeneralOneAfterTheDelay()
        {
            var emitter = new GameObject("Ambience").AddComponent<StudioEventEmitter>();
            emitter.Event = "event:/Ambience/Forest";
            emitter.Play();
            GameObject root = Inactive("Zones", typeof(FMOD_TriggerEvent));
            // The root holds the general zone with value 0, restored _playerAfterSeconds, here 0.5
            // seconds, after the last child zone is left.
            Set(root.GetComponent<FMOD_TriggerEvent>(), "_fmodTrigger", ZoneTrigger(root, emitter, 0f));
            Set(root.GetComponent<FMOD_TriggerEvent>(), "_playerAfterSeconds", 0.5f);
            var zones = new TriggerObject_FmodAction[2];
            for (int i = 0; i < 2; i++)
            {
                var child = new GameObject("Zone" + (i + 1));
                child.transform.SetParent(root.transform);
                zones[i] = child.AddComponent<TriggerObject_FmodAction>();
                // Child zones set values 1 and 2.
                Set(zones[i], "_fmodTrigger", ZoneTrigger(child, emitter, i + 1));
            }
            root.SetActive(true);
            Actor actor = new GameObject("Player").AddComponent<Actor>();

            zones[0].Trigger(actor);
            zones[1].Trigger(actor);
            zones[1].ResetTrigger(actor);
            zones[0].ResetTrigger(actor);
            // Entering 1 then 2, then leaving 2, returns to 1 at once; leaving 1 does not restore
            // 0 straight away.
            Assert.Equal(new[] { 1f, 2f, 1f }, RuntimeManager.parameterChanges.ConvertAll(c => c.value));
            // After 0.6 seconds, past the 0.5-second delay, the general zone's 0 is applied.
            EngineHost.Seconds(0.6f);
            Assert.Equal(new[] { 1f, 2f, 1f, 0f }, RuntimeManager.parameterChanges.ConvertAll(c => c.value));
        }

        [Fact]
        public void CombatMusicOfTheEnemysZonePlaysWhileItHasAggroAndStopsAfter()
        {
            const string City = "event:/Music/Combat/City";
            // The aggroed list is static, so enemies from earlier tests are cleared first.
            Actor_Enemy.aggroedEnemies.Clear();
            EngineHost.Seconds(2.1f);
            // Time is advanced and the record cleared so only what this combat produces is
            // asserted.
            RuntimeManager.startedEvents.Clear();
            PlayerBuilder.Ground(Vector3.zero, new Vector3(100f, 1f, 100f));
            PlayerBuilder.Player("Player", Vector3.zero).SetActive(true);
            GameObject enemy = Inactive("Enemy", typeof(Actor), typeof(Actor_Enemy));
            enemy.transform.position = new Vector3(0f, 0f, 10f);
            // The enemy is put in the City zone, which decides which combat snapshot and music
            // play.
            enemy.GetComponent<Actor_Enemy>().AssignEnemyZone(EnemyZone.City);
            enemy.SetActive(true);
            EngineHost.Seconds(0.5f);

            // The City snapshot starts first, then the City combat music, as a single instance.
            Assert.Equal(new[] { "snapshot:/Combat/City", City }, RuntimeManager.startedEvents);
            FMOD.Studio.EventInstance music = Assert.Single(FMODEventManager.GetEventInstances(City));

            Object.Destroy(enemy);
            // 1.5 seconds after the enemy is gone the music still plays; by 2.5 seconds its
            // instance is removed and stopped.
            EngineHost.Seconds(1.5f);
            Assert.Single(FMODEventManager.GetEventInstances(City));
            EngineHost.Seconds(1f);
            Assert.Empty(FMODEventManager.GetEventInstances(City));
            music.getPlaybackState(out FMOD.Studio.PLAYBACK_STATE state);
            Assert.Equal(FMOD.Studio.PLAYBACK_STATE.STOPPED, state);
            // No new event starts during the stop, so the count stays at the two combat starts.
            Assert.Equal(2, RuntimeManager.startedEvents.Count);
        }

        [Fact]
        public void FootstepPlaysTheEventOfTheSurfaceUnderfoot()
        {
            // The ground is tagged "Wood", which is what picks the Wood group below.
            PlayerBuilder.Ground(Vector3.zero, new Vector3(100f, 1f, 100f)).tag = "Wood";
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            player.AddComponent<Actor_SurfaceTypes>();
            var anim = player.AddComponent<AnimEvents_Actor>();
            var sound = player.AddComponent<Actor_Sound>();
            Set(sound, "_animEvents", anim);
            Set(sound, "_surfaceSoundGroups", new List<Actor_Sound.SurfaceSoundGroup>
            {
                new Actor_Sound.SurfaceSoundGroup { surfaceType = SurfaceType.Earth, runFootstepEvent = "event:/Footsteps/Earth/Run" },
                new Actor_Sound.SurfaceSoundGroup { surfaceType = SurfaceType.Wood, runFootstepEvent = "event:/Footsteps/Wood/Run" },
            });
            player.SetActive(true);
            // W is held so the player runs before the step events are fired.
            Input.SetKey(KeyCode.W, true);
            EngineHost.Seconds(0.3f);

            // Only run footstep events are configured, so the run step plays the Wood run event
            // and the walk step starts nothing.
            anim.RunStep("left");
            anim.WalkStep("right");
            Input.SetKey(KeyCode.W, false);
            Assert.Equal(new[] { "event:/Footsteps/Wood/Run" }, RuntimeManager.startedEvents);
        }

        [Fact]
        public void VoiceLinePlaysWithItsProbability()
        {
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            HitboxRoot hitbox = player.GetComponent<Actor_HealthAndDeath>().hitboxRoot;
            var vo = player.AddComponent<Actor_VO_XLR8>();
            Set(vo, "_getHitEvent", "event:/VO/XLR8/GetHit");
            // With a probability of 0 the hit line never plays.
            Set(vo, "_getHitProbability", 0f);
            player.SetActive(true);
            EngineHost.Seconds(3.1f);

            hitbox.Hit(new DamageInfo { amount = 1f, damageTeam = DamageTeam.Enemy });
            Assert.Empty(RuntimeManager.startedEvents);
            Set(vo, "_getHitProbability", 1f);
            // Simulated time passes before the second hit, which now plays the line with
            // probability 1.
            EngineHost.Seconds(0.6f);
            hitbox.Hit(new DamageInfo { amount = 1f, damageTeam = DamageTeam.Enemy });
            Assert.Equal(new[] { "event:/VO/XLR8/GetHit" }, RuntimeManager.startedEvents);
        }

        [Fact]
        public void VolumeOptionsReachTheBuses()
        {
            // Settings are on a 0–9 scale; the sliders read them when they wake.
            Settings.musicVolume = 9;
            Settings.soundFXVolume = 3;
            OptionsElement_Music music = Slider<OptionsElement_Music>();
            Slider<OptionsElement_SoundFX>();
            EngineHost.Frame();
            // One step left takes music from 9 to 8, so the Music VCA is 8/9.
            music.ReceiveLeft();

            Assert.Equal(8f / 9f, VcaVolume("vca:/Music"), 4);
            // The sound-effects setting of 3 drives both the SFX and Dialog VCAs at 3/9.
            Assert.Equal(3f / 9f, VcaVolume("vca:/SFX"), 4);
            Assert.Equal(3f / 9f, VcaVolume("vca:/Dialog"), 4);
            Assert.Equal(8, Settings.musicVolume);
            // Settings are static, so both are put back to full for later tests.
            Settings.musicVolume = Settings.soundFXVolume = 9;
        }
    }
}
