/*
 * Checks, by stepping the engine host through frames, that an actor registers its behaviours,
 * initializes them, updates them and terminates them in order, and that keyboard keys reach a
 * player's character input. It also checks the pure group classes that combine movement, pick a
 * rotation and freeze gravity. ProbeBehaviour writes each lifecycle call into one static log, so
 * every test that reads it clears it first. Inactive and Set come from the statically imported
 * builder: objects are wired while inactive, then switched on.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Jobs 7, 8 and 32 rest on these: the actor's behaviour cycle, the keyboard reaching a player's input,
    /// and the movement, rotation and gravity-freeze rules.</summary>
    public class ActorTests : EngineTest
    {
        /// <summary>Records the calls an actor makes on it.</summary>
        public class ProbeBehaviour : ActorBehaviour
        {
            /// <summary>
            /// Static, so every probe and every test shares it; entries read "verb name" with the
            /// GameObject's name, e.g. "init b".
            /// </summary>
            public static readonly List<string> log = new List<string>();
            public ProbeBehaviour sibling;

            public override void AssignActorReferences(Actor newActor)
            {
                base.AssignActorReferences(newActor);
                // For probe a the lookup returns a itself, so sibling stays null; for b, which is
                // looked up as ProbeBehaviour too, the lookup returns a (as asserted below), so
                // b's sibling is a.
                sibling = GetBehaviour<ProbeBehaviour>() == this ? null : GetBehaviour<ProbeBehaviour>();
                log.Add("assign " + name);
            }
            public override void InitializeBehaviour(Actor newActor) { base.InitializeBehaviour(newActor); log.Add("init " + name); }
            public override void UpdateBehaviour() { log.Add("update " + name); }
            public override void TerminateBehaviour() { base.TerminateBehaviour(); log.Add("terminate " + name); }
        }

        /// <summary>
        /// A separate type gets its own lookup entry, which lets GetBehaviour&lt;OtherProbe&gt;
        /// find b while GetBehaviour&lt;ProbeBehaviour&gt; still finds a.
        /// </summary>
        public class OtherProbe : ProbeBehaviour { }

        [Fact]
        public void ActorAssignsAllThenInitializesAndPicksUpAddedBehavioursNextFrame()
        {
            ProbeBehaviour.log.Clear();
            // The probe is parented before activation, so the first frame logs a's assign, init
            // and update in that order.
            GameObject go = Inactive("Actor", typeof(Actor));
            var a = new GameObject("a").AddComponent<ProbeBehaviour>();
            a.transform.SetParent(go.transform);
            go.SetActive(true);
            EngineHost.Frame();
            Actor actor = go.GetComponent<Actor>();
            Assert.Equal(new[] { "assign a", "init a", "update a" }, ProbeBehaviour.log);

            // A transformation's set joins: listed, looked up after a refresh, initialized on the next update.
            ProbeBehaviour.log.Clear();
            var b = new GameObject("b").AddComponent<OtherProbe>();
            b.transform.SetParent(go.transform);
            actor.AddBehaviours(new List<ActorBehaviour> { b });
            // Listing alone does not make the behaviour findable; the lookup only sees b after
            // RefreshDictionary.
            Assert.Null(actor.GetBehaviour<OtherProbe>());
            actor.RefreshDictionary();
            // Reassigning covers every listed behaviour, which is why the next log shows "assign
            // a" again before "assign b".
            actor.AssignActorReferences();
            Assert.Same(b, actor.GetBehaviour<OtherProbe>());
            Assert.Same(a, actor.GetBehaviour<ProbeBehaviour>());
            EngineHost.Frame();
            // Only b is initialized, since a already was; updates then run a before b.
            Assert.Equal(new[] { "assign a", "assign b", "init b", "update a", "update b" }, ProbeBehaviour.log);

            ProbeBehaviour.log.Clear();
            actor.RemoveBehaviours(new List<ActorBehaviour> { b });
            actor.RefreshDictionary();
            EngineHost.Frame();
            // Removal shows up on the next frame as b's terminate, followed by an update for a
            // alone.
            Assert.Equal(new[] { "terminate b", "update a" }, ProbeBehaviour.log);
            Assert.Null(actor.GetBehaviour<OtherProbe>());
        }

        [Fact]
        public void KeyboardReachesThePlayersInputAndDisablingReleasesIt()
        {
            // The keyboard controller and the actor's input are given the same character input
            // system, so keys read by one are seen through the other.
            GameObject go = Inactive("Player", typeof(Actor), typeof(Actor_Player), typeof(Actor_Input));
            var character = go.AddComponent<InputSystem_Character>();
            var menu = go.AddComponent<InputSystem_Menu>();
            var keyboard = go.AddComponent<InputController_Keyboard_Character>();
            Set(keyboard, "_inputDevice", GlobalReferences.instance.keyboardDevice);
            Set(keyboard, "_inputSystem_Character", character);
            Set(go.GetComponent<Actor_Input>(), "_inputSystem_Character", character);
            Set(go.GetComponent<Actor_Input>(), "_inputSystem_Menu", menu);
            go.SetActive(true);

            Input.SetKey(KeyCode.W, true);
            Input.SetKey(KeyCode.D, true);
            Input.SetKey(KeyCode.Space, true);
            EngineHost.Frames(2);

            Assert.True(go.GetComponent<Actor_Player>().isLeadPlayer);
            Assert.Same(GlobalReferences.instance.keyboardDevice, character.deviceIndexPair.inputDeviceData);
            // W and D together give a diagonal that is normalized to length 1, so each axis is
            // about 0.707, just over the 0.7 checked next.
            Assert.Equal(1f, character.moveAxis.axis.magnitude, 3);
            Assert.True(character.moveAxis.x > 0.7f && character.moveAxis.y > 0.7f);
            Assert.True(character.jump.down);

            // The disable clears jump and the move axis within this call, with no frame run in
            // between.
            go.GetComponent<Actor_Input>().DisableCharacterInputForFrames(3);
            Assert.False(character.jump.down);
            Assert.Equal(Vector2.zero, character.moveAxis.axis);
        }

        [Fact]
        public void OverrideReplacesLowerPrioritiesAndAdditivesAtOrAboveItAdd()
        {
            var group = new MovementSourceGroup();
            var input = new MovementSource(new Vector3(1f, 0f, 0f), null, MovementPriorityLevel.UserInput, MovementSource.MotionType.Additive, "input");
            var wind = new MovementSource(new Vector3(0f, 0f, 2f), null, MovementPriorityLevel.Wind, MovementSource.MotionType.Additive, "wind");
            group.AddMovementSource(input);
            group.AddMovementSource(wind);
            // Both sources are additive, so they sum: (1,0,0) + (0,0,2) = (1,0,2).
            Assert.Equal(new Vector3(1f, 0f, 2f), group.GetFinalMovement());

            var dodge = new MovementSource(new Vector3(0f, 0f, 5f), null, MovementPriorityLevel.Dodge, MovementSource.MotionType.Override, "dodge");
            group.AddMovementSource(dodge);
            // The dodge override drops the lower-priority input but keeps the wind, which still
            // adds: (0,0,5) + (0,0,2) = (0,0,7).
            Assert.Equal(new Vector3(0f, 0f, 7f), group.GetFinalMovement());
            Assert.False(group.HasInfluence(input));
            Assert.True(group.HasInfluence(wind));

            var grapple = new MovementSource(new Vector3(0f, 3f, 0f), null, MovementPriorityLevel.Grapple, MovementSource.MotionType.Override, "grapple");
            group.AddMovementSource(grapple);
            // The grapple override outranks the wind as well, so only (0,3,0) is left.
            Assert.Equal(new Vector3(0f, 3f, 0f), group.GetFinalMovement());

            grapple.Destroy();
            dodge.Destroy();
            // Destroy takes a source out of its group with no remove call on the group, so the two
            // additives come back as (1,0,2).
            Assert.Equal(new Vector3(1f, 0f, 2f), group.GetFinalMovement());
        }

        [Fact]
        public void RelativeSourceTurnsWithItsTransform()
        {
            var rotator = new GameObject("Yaw").transform;
            rotator.rotation = Quaternion.Euler(0f, 90f, 0f);
            var group = new MovementSourceGroup();
            group.AddMovementSource(new MovementSource(Vector3.forward, rotator, MovementPriorityLevel.UserInput, MovementSource.MotionType.Override, "relative"));

            // Forward turned by a 90° yaw points along +x, so x is 1 and z is 0 to four decimal
            // places.
            Vector3 movement = group.GetFinalMovement();

            Assert.Equal(1f, movement.x, 4);
            Assert.Equal(0f, movement.z, 4);
        }

        [Fact]
        public void HighestRotationWinsAndItsDestructionHandsBack()
        {
            var group = new RotationSourceGroup();
            var input = new RotationSource(30f, RotationPriorityLevel.UserInput, "input", 10f);
            var dead = new RotationSource(200f, RotationPriorityLevel.Dead, "dead", -1f);
            group.AddRotationSource(dead);
            group.AddRotationSource(input);

            // The dead source wins on priority even though it was added first, and its smoothing
            // of -1 comes with it.
            Assert.Equal(200f, group.GetFinalRotation());
            Assert.Equal(-1f, group.GetFinalSmoothing());

            dead.Destroy();
            Assert.Equal(30f, group.GetFinalRotation());
            Assert.Equal(10f, group.GetFinalSmoothing());
        }

        [Fact]
        public void GravityStaysFrozenUntilEveryFreezeIsDestroyed()
        {
            var group = new GravityFreezeGroup();
            var grapple = new GravityFreeze("grapple");
            var rail = new GravityFreeze("rail");
            // A new group starts unfrozen.
            Assert.False(group.GravityFrozen());

            group.AddGravityFreeze(grapple);
            group.AddGravityFreeze(rail);
            grapple.Destroy();
            // One freeze left is enough to keep gravity frozen.
            Assert.True(group.GravityFrozen());

            rail.Destroy();
            Assert.False(group.GravityFrozen());
        }
    }
}
