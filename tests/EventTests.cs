/*
 * Exercises game events from trigger to receiver. A GameEventTrigger names a GameEventData channel
 * and carries values by id in typed lists, GameEventManager runs lists of triggers, and receivers
 * or plain listeners on the channel read those values. Receiver builds a receiver inactive, points
 * it at a channel and then activates it. The later tests cover ordering with delays, SecureEvent's
 * handling of listeners changed mid-invoke, isolation of failing listeners, defaults for missing
 * ids, and the clearing of CustomValues, which is global and is cleared around its use.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Job 28: game event triggers reach the receivers that act on them; the event rules under it.</summary>
    public class EventTests : EngineTest
    {
        private static T Receiver<T>(GameEventData channel) where T : GameEventReceiver
        {
            GameObject go = Inactive(typeof(T).Name, typeof(T));
            T receiver = go.GetComponent<T>();
            Set(receiver, "_gameEventData", channel);
            go.SetActive(true);
            return receiver;
        }

        [Fact]
        public void TriggerEnablesObjectThroughReceiver()
        {
            var channel = ScriptableObject.CreateInstance<GameEventData>();
            Receiver<EventReceiver_EnableObject>(channel);
            var target = new GameObject("Bridge");
            target.SetActive(false);
            var trigger = new GameEventTrigger { gameEventData = channel };
            // Values are found by id, so "GameObject" and "Active" are what the enable receiver is
            // expected to look up.
            trigger.objects.Add(new GameEventTrigger.ObjectIDPair { id = "GameObject", value = target });
            trigger.bools.Add(new GameEventTrigger.BoolIDPair { id = "Active", value = true });

            GameEventManager.Execute(new List<GameEventTrigger> { trigger });

            Assert.True(target.activeSelf);
        }

        [Fact]
        public void AssignmentTriggerSetsCustomValueThatConditionsRead()
        {
            CustomValues.ClearAllValues();
            var channel = ScriptableObject.CreateInstance<GameEventData>();
            Receiver<EventReceiver_CustomValueAssignment>(channel);
            var trigger = new GameEventTrigger { gameEventData = channel };
            trigger.strings.Add(new GameEventTrigger.StringIDPair { id = "Assignment", value = "statues += 2" });

            // The same trigger runs twice, so the assignment applies twice, 0 + 2 + 2 = 4, and the
            // conditional statues>=4 then reads true.
            GameEventManager.Execute(new List<GameEventTrigger> { trigger, trigger });

            Assert.Equal(4, CustomValues.GetCustomValue("statues"));
            Assert.True(CustomValues.ParseConditional("statues>=4"));
            CustomValues.ClearAllValues();
        }

        [Fact]
        public void DelayedTriggersRunInOrderAndCallbackComesLast()
        {
            var channel = ScriptableObject.CreateInstance<GameEventData>();
            var order = new List<string>();
            channel.AddListener(info => order.Add(info.GetString("Step")));
            GameEventTrigger Step(string name, float delay)
            {
                var t = new GameEventTrigger { gameEventData = channel, delay = delay };
                t.strings.Add(new GameEventTrigger.StringIDPair { id = "Step", value = name });
                return t;
            }

            // fade has no delay and runs at once; move waits 0.5 s and back runs only after it, so
            // the triggers run one after another and the callback comes after the last.
            GameEventManager.Execute(new List<GameEventTrigger> { Step("fade", 0f), Step("move", 0.5f), Step("back", 0f) }, () => order.Add("done"));
            Assert.Equal(new[] { "fade" }, order);

            EngineHost.Seconds(0.6f);
            Assert.Equal(new[] { "fade", "move", "back", "done" }, order);
        }

        [Fact]
        public void ListenerRemovedDuringInvokeIsNotCalledAndAddedOneWaits()
        {
            // During the first Invoke, the first listener removes second and adds late: second is
            // skipped at once, while late joins only from the next Invoke, giving first, then
            // first and late.
            var secureEvent = new SecureEvent();
            var calls = new List<string>();
            UnityEngine.Events.UnityAction second = () => calls.Add("second");
            UnityEngine.Events.UnityAction late = () => calls.Add("late");
            secureEvent.AddListener(() => { calls.Add("first"); secureEvent.RemoveListener(second); secureEvent.AddListener(late); });
            secureEvent.AddListener(second);

            secureEvent.Invoke();
            Assert.Equal(new[] { "first" }, calls);

            secureEvent.Invoke();
            Assert.Equal(new[] { "first", "first", "late" }, calls);
        }

        [Fact]
        public void ThrowingListenerDoesNotStopOthersAndDestroyedReceiverIsDropped()
        {
            var channel = ScriptableObject.CreateInstance<GameEventData>();
            int reached = 0;
            // The throwing listener is registered first, yet the counting one still runs, and
            // EngineHost records exactly one exception.
            channel.AddListener(info => throw new System.InvalidOperationException("bad listener"));
            channel.AddListener(info => reached++);
            var door = Receiver<EventReceiver_EnableObject>(channel);
            // DestroyImmediate removes the receiver before the trigger fires, so the bridge must
            // stay off and the dead receiver must raise nothing.
            Object.DestroyImmediate(door.gameObject);
            var target = new GameObject("Bridge");
            target.SetActive(false);
            var trigger = new GameEventTrigger { gameEventData = channel };
            trigger.objects.Add(new GameEventTrigger.ObjectIDPair { id = "GameObject", value = target });
            trigger.bools.Add(new GameEventTrigger.BoolIDPair { id = "Active", value = true });

            trigger.Trigger(true);

            Assert.Equal(1, reached);
            Assert.False(target.activeSelf);
            Expect<System.InvalidOperationException>();
            Assert.Single(EngineHost.exceptions);
        }

        [Fact]
        public void MissingKeysGiveDefaultsAndChannellessTriggerDoesNothing()
        {
            // A trigger with no channel and no values: each getter returns its type's default, and
            // firing it does nothing.
            var trigger = new GameEventTrigger();
            var info = new GameEventInfo(trigger);

            Assert.False(info.HasObject("Door"));
            Assert.Null(info.GetObject("Door"));
            Assert.Equal(0, info.GetInt("Missing"));
            Assert.False(info.GetBool("Open"));
            Assert.Null(info.GetString("ID"));
            trigger.Trigger(true);
        }

        [Fact]
        public void QuitToMenuChannelOfGlobalReferencesClearsCustomValues()
        {
            // Boots with the assembly holding Quitting and no scene name.
            EngineHost.Boot(typeof(Quitting).Assembly, null);
            CustomValues.SetCustomValue("statues", 3);

            // The quit-to-menu channel is reached through the generic singleton; the check after
            // it shows GlobalReferences.instance is that same object and that invoking the channel
            // empties CustomValues.
            GameEventManager.Invoke(ScriptableObjectSingleton<GlobalReferences>.instance.quitToMenuEvent);

            Assert.Same(GlobalReferences.instance, ScriptableObjectSingleton<GlobalReferences>.instance);
            Assert.Empty(CustomValues.values);
        }
    }
}
