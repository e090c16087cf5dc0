/*
 * Checks the alien transformation system and each alien form's abilities by driving a keyboard
 * player through simulated frames and key presses. Every test first builds its AlienData assets
 * with Alien, fills the private fields each ability needs by name, then calls Player, which
 * activates the actor and lets half a second pass. The test then presses keys through Press,
 * PointWheel or Input.SetKey and advances time with EngineHost. After that it asserts on the
 * states the behaviours expose and on the actor's position. Field setup has to come before Player
 * or TransformActor, because activation copies the form's behaviours onto the actor.
 */
using Example;
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Jobs 9 and 13 to 19: the transformation and each form's abilities, on a keyboard player.</summary>
    public class AlienTests : EngineTest
    {
        /// <summary>
        /// Builds an alien's data and its form prefab. The prefab root carries a Transformation
        /// that points back at the data, and it holds one child object per behaviour type, each
        /// listed in the form's behaviours. Passing no types gives a form with no abilities, which
        /// these tests use for Ben.
        /// </summary>
        private static AlienData Alien(string name, params System.Type[] behaviours)
        {
            AlienData data = ScriptableObject.CreateInstance<AlienData>();
            data.name = name;
            GameObject prefab = new GameObject(name + "Form");
            Transformation form = prefab.AddComponent<Transformation>();
            form.alienData = data;
            // Each behaviour gets its own child object, so two behaviour types never share a
            // GameObject. Each type must derive from ActorBehaviour, or the cast on the Add line
            // throws InvalidCastException.
            foreach (System.Type t in behaviours)
            {
                GameObject child = new GameObject(t.Name);
                child.transform.SetParent(prefab.transform);
                form.behaviours.Add((ActorBehaviour)child.AddComponent(t));
            }
            // The prefab is linked last, after all its behaviours are listed, so whatever reads
            // transformationPrefab later sees the finished set.
            data.transformationPrefab = prefab;
            return data;
        }

        /// <summary>The builder's keyboard player on the ground, in the first of aliens, which are all usable.</summary>
        private static GameObject Player(params AlienData[] aliens)
        {
            // The ground box is 40 m wide and deep and centred on the origin, so it spans -20 to
            // 20 on x and z. Later tests place the actor beyond that span to get it airborne.
            PlayerBuilder.Ground(Vector3.zero, new Vector3(40f, 1f, 40f));
            GameObject go = PlayerBuilder.Player("Player", Vector3.zero);
            go.AddComponent<Actor_ButtonPrompt>();
            AddTransformation(go, aliens);
            // Activation happens only after the transformation is wired, so the components start
            // up with their aliens already set.
            go.SetActive(true);
            // Half a second lets the actor settle on the ground before a test sends any input.
            EngineHost.Seconds(0.5f);
            return go;
        }

        /// <summary>
        /// Passing true to GetComponentInChildren also searches inactive children, so this finds
        /// the behaviour on the form prefab even when it is not active.
        /// </summary>
        private static T Form<T>(AlienData alien) where T : Component
        {
            return alien.transformationPrefab.GetComponentInChildren<T>(true);
        }

        /// <summary>
        /// Adds an empty child to the form prefab to serve as a reference point, such as a hand, a
        /// caster or a spawn point, at the given offset.
        /// </summary>
        private static Transform Part(AlienData alien, string name, Vector3 localPosition)
        {
            Transform part = new GameObject(name).transform;
            // Passing false keeps the child's local transform, so the localPosition set next is
            // measured from the prefab root.
            part.SetParent(alien.transformationPrefab.transform, false);
            part.localPosition = localPosition;
            return part;
        }

        /// <summary>
        /// A curve from (0,0) to (1,1) maps normalised time straight to itself. Tests use it
        /// wherever an ability's easing curve only needs to exist.
        /// </summary>
        private static AnimationCurve Linear() { return AnimationCurve.Linear(0f, 0f, 1f, 1f); }

        /// <summary>
        /// A named box collider on a named layer. Abilities find their targets through these
        /// layers, for example Ground, Smashable, Overloadable, FreeRunning and Trigger.
        /// </summary>
        private static GameObject Solid(string name, string layer, Vector3 position, Vector3 size)
        {
            var solid = new GameObject(name);
            solid.layer = LayerMask.NameToLayer(layer);
            solid.transform.position = position;
            solid.AddComponent<BoxCollider>().size = size;
            return solid;
        }

        /// <summary>The alien wheel of a HUD for the lead player: one element per alien, each over a third of the circle.</summary>
        private static HUD_AlienSelectionWheel Wheel(params AlienData[] aliens)
        {
            // The wheel is parented under a HUD object, and its rings, selection image and canvas
            // group are made as separate UI objects, so every reference it reads exists before any
            // frame runs.
            var hud = new GameObject("HUD").AddComponent<HUD>();
            var wheelObject = new GameObject("Wheel", typeof(RectTransform));
            wheelObject.transform.SetParent(hud.transform);
            var wheel = wheelObject.AddComponent<HUD_AlienSelectionWheel>();
            Set(wheel, "_selectionRing", new GameObject("Ring", typeof(RectTransform)).AddComponent<Image>());
            Set(wheel, "_ringsInner", new GameObject("Inner", typeof(RectTransform)).transform);
            Set(wheel, "_ringsOuter", new GameObject("Outer", typeof(RectTransform)).transform);
            Set(wheel, "_ringsGroup", wheelObject.AddComponent<CanvasGroup>());
            var elements = new List<HUD_AlienSelectionWheel.WheelElement>();
            // Element i stands for aliens[i], and its slot, frame and face images are built fresh
            // for each element.
            for (int i = 0; i < aliens.Length; i++)
            {
                var element = new HUD_AlienSelectionWheel.WheelElement();
                GameObject slot = new GameObject("Slot" + i, typeof(RectTransform));
                Set(element, "_index", i);
                Set(element, "_data", aliens[i]);
                Set(element, "_canvasGroup", slot.AddComponent<CanvasGroup>());
                Set(element, "_elementParent", slot.transform);
                Set(element, "_alienTransform", slot.transform);
                Set(element, "_backgroundImage", slot.AddComponent<Image>());
                Set(element, "_innerFrameImage", new GameObject("Frame", typeof(RectTransform)).AddComponent<Image>());
                Set(element, "_alienImage", new GameObject("Face", typeof(RectTransform)).AddComponent<Image>());
                // Each element covers a 120 degree range, wrapping through 360. For i = 0 this
                // gives 300 to 60, for i = 1 it gives 60 to 180, and for i = 2 it gives 180 to
                // 300. Job09 reaches these ranges by pointing up, right and left.
                Set(element, "_angleRange", new Vector2((300f + i * 120f) % 360f, (60f + i * 120f) % 360f));
                Set(element, "_selectionScaleCurve", Linear());
                elements.Add(element);
            }
            // The element list is assigned only once it is complete, so the wheel never sees a
            // partial set.
            Set(wheel, "_wheelElements", elements);
            return wheel;
        }

        /// <summary>
        /// Holds the mouse axes at a direction for 0.6 s so the wheel can settle on a selection,
        /// then zeroes them. Without the reset, later frames would keep steering the wheel.
        /// </summary>
        private static void PointWheel(float x, float y)
        {
            Input.SetAxis("Mouse X", x);
            Input.SetAxis("Mouse Y", y);
            EngineHost.Seconds(0.6f);
            Input.SetAxis("Mouse X", 0f);
            Input.SetAxis("Mouse Y", 0f);
        }

        /// <summary>
        /// Holds a key for the given number of frames, releases it, then runs one more frame. The
        /// extra frame lets behaviours that act on key release see the release before the test
        /// asserts.
        /// </summary>
        private static void Press(KeyCode key, int frames = 1)
        {
            Input.SetKey(key, true);
            EngineHost.Frames(frames);
            Input.SetKey(key, false);
            EngineHost.Frame();
        }

        /// <summary>
        /// XLR8 is locked before any input, so only Ben and Rath can be picked. The wheel is built
        /// with the aliens in the same order as the player's aliens, so wheel slot i and alien i
        /// match.
        /// </summary>
        [Fact]
        public void Job09_TheWheelPicksAnUnlockedEnabledFormWhoseBehavioursReplaceTheOldAndRefusesALockedOne()
        {
            AlienData ben = Alien("Ben"), rath = Alien("Rath", typeof(Actor_Roar)), xlr8 = Alien("XLR8", typeof(Actor_SuperSpeed));
            HUD_AlienSelectionWheel wheel = Wheel(ben, rath, xlr8);
            GameObject go = Player(ben, rath, xlr8);
            Actor actor = go.GetComponent<Actor>();
            var transformation = go.GetComponent<Actor_Transformation>();
            transformation.LockAlien(xlr8);

            // Open with Tab, point right at Rath, select with Space: Rath's behaviours join, after the wheel's wait.
            Press(KeyCode.Tab);
            // Right after Tab, both the transformation's flag and the wheel's own CanDisplay must
            // report the wheel as open.
            Assert.True(transformation.selectionWheelOpen && wheel.CanDisplay());
            PointWheel(1f, 0f);
            Press(KeyCode.Space);
            // The 0.8 s wait covers the delay between selecting on the wheel and the new form's
            // behaviours joining the actor.
            EngineHost.Seconds(0.8f);
            Assert.Same(rath, transformation.currentTransformation.alienData);
            Assert.NotNull(actor.GetBehaviour<Actor_Roar>());
            Assert.False(transformation.selectionWheelOpen);

            // Locked XLR8 on the left is refused: the wheel flashes and closes, Rath stays.
            EngineHost.Seconds(0.5f);
            Press(KeyCode.Tab);
            PointWheel(-1f, 0f);
            Press(KeyCode.Space);
            // Three seconds lets the refusal play out fully. The asserts then show that Rath is
            // still current and that no SuperSpeed behaviour was added.
            EngineHost.Seconds(3f);
            Assert.Same(rath, transformation.currentTransformation.alienData);
            Assert.Null(actor.GetBehaviour<Actor_SuperSpeed>());
            Assert.False(transformation.selectionWheelOpen);

            // Back to Ben at the top; his form's set replaces Rath's.
            Press(KeyCode.Tab);
            // Pointing straight up falls in Ben's 300 to 60 range, which wraps through zero.
            PointWheel(0f, 1f);
            Press(KeyCode.Space);
            EngineHost.Seconds(0.2f);
            Assert.True(transformation.isBen);
            // Going back to Ben removes Rath's Roar, so changing form replaces the behaviour set
            // instead of adding to it.
            Assert.Null(actor.GetBehaviour<Actor_Roar>());
        }

        /// <summary>
        /// Ben is passed first and the test expects the actor to start as Ben. After
        /// UnlockAllAliens it expects the next two aliens in the left and up favourite slots, in
        /// that order.
        /// </summary>
        [Fact]
        public void FavoritePicksAnUsableFormAndItsBehavioursReplaceTheOldOnes()
        {
            AlienData ben = Alien("Ben"), rath = Alien("Rath", typeof(Actor_Roar)), xlr8 = Alien("XLR8", typeof(Actor_Sniff));
            GameObject go = Player(ben, rath, xlr8);
            Actor actor = go.GetComponent<Actor>();
            var transformation = go.GetComponent<Actor_Transformation>();
            Assert.True(transformation.isBen);
            transformation.UnlockAllAliens();
            Assert.Same(rath, transformation.leftFavorite);
            Assert.Same(xlr8, transformation.upFavorite);

            // Each favourite key is pressed only after a 0.6 s wait, so the previous
            // transformation has finished first.
            EngineHost.Seconds(0.6f);
            // Alpha2 reaches the left favourite, Rath, and Alpha3 reaches the up favourite, XLR8,
            // as the asserts after each press show.
            Press(KeyCode.Alpha2);
            Assert.Same(rath, transformation.currentTransformation.alienData);
            Assert.NotNull(actor.GetBehaviour<Actor_Roar>());

            EngineHost.Seconds(0.6f);
            Press(KeyCode.Alpha3);
            // The extra frame gives the swap from Rath's set to XLR8's set time to finish before
            // the asserts.
            EngineHost.Frame();
            Assert.Same(xlr8, transformation.currentTransformation.alienData);
            Assert.Null(actor.GetBehaviour<Actor_Roar>());
            Assert.NotNull(actor.GetBehaviour<Actor_Sniff>());

            // A locked form is refused and leaves its direction; a disabled one is refused too.
            transformation.LockAlien(rath);
            Assert.False(transformation.CanTransform(rath));
            Assert.Null(transformation.leftFavorite);
            // aliensEnabled is static, so this false value is shared by every Actor_Transformation
            // in the process, not only by this player.
            Actor_Transformation.aliensEnabled[xlr8] = false;
            Assert.False(transformation.CanTransform(xlr8));
            Assert.True(transformation.CanTransform(ben));
        }

        [Fact]
        public void Job13_FireLightsAFlammableThatBurnsOutAndOneFlameBoostAnAirbornePeriod()
        {
            AlienData ben = Alien("Ben"), heatblast = Alien("Heatblast", typeof(Actor_FireShoot), typeof(Actor_FlameBoost));
            var fire = Form<Actor_FireShoot>(heatblast);
            // The trigger box is centred at local z 2 and is 3 deep, so it spans z 0.5 to 3.5
            // ahead of the form. That includes the crate at z 2.5 once the actor stands at the
            // origin facing +z.
            BoxCollider overlap = Part(heatblast, "Flames", new Vector3(0f, 1f, 2f)).gameObject.AddComponent<BoxCollider>();
            overlap.isTrigger = true;
            overlap.size = new Vector3(2f, 2f, 3f);
            Set(fire, "_overlapBox", overlap);
            Set(fire, "_cameraPitchRotator", Part(heatblast, "Pitch", Vector3.zero));
            Set(fire, "_backbone", Part(heatblast, "Backbone", Vector3.up));
            Set(fire, "_pivot", Part(heatblast, "Pivot", Vector3.up));
            var boost = Form<Actor_FlameBoost>(heatblast);
            // With a linear curve, the boost is expected to run for 0.5 s at a power between 5 and
            // 10.
            Set(boost, "_boostPowerMin", 5f);
            Set(boost, "_boostPowerMax", 10f);
            Set(boost, "_boostLength", 0.5f);
            Set(boost, "_boostCurve", Linear());

            var crate = new GameObject("Crate");
            crate.layer = LayerMask.NameToLayer("Ground");
            crate.transform.position = new Vector3(0f, 1f, 2.5f);
            crate.AddComponent<BoxCollider>();
            // The crate is on the Ground layer so it stands as solid scenery, and its Flammable
            // component is what the fire sets alight.
            Flammable flammable = crate.AddComponent<Flammable>();

            GameObject go = Player(ben, heatblast);
            var transformation = go.GetComponent<Actor_Transformation>();
            // TransformActor is called directly with the form prefab, which skips the wheel and
            // the favourite keys.
            transformation.TransformActor(heatblast.transformationPrefab, false);
            EngineHost.Seconds(0.6f);
            var shoot = go.GetComponent<Actor>().GetBehaviour<Actor_FireShoot>();

            Input.SetKey(KeyCode.Q, true);
            EngineHost.Frames(3);
            // Within three frames of holding Q the shot has started but is still prewarming, and
            // the crate is not yet alight.
            Assert.True(shoot.shooting && shoot.prewarming);
            Assert.Equal(Flammable.FlammableState.Normal, flammable.flammableState);
            EngineHost.Seconds(0.3f);
            Assert.False(shoot.prewarming);
            // By 0.3 s the prewarm has ended and the flames have lit the crate.
            Assert.Equal(Flammable.FlammableState.OnFire, flammable.flammableState);
            Input.SetKey(KeyCode.Q, false);
            EngineHost.Seconds(0.3f);
            Assert.False(shoot.shooting);
            // After the shot stops, one more second lets the fire run its course until the crate
            // reaches Burnt.
            EngineHost.Seconds(1f);
            Assert.Equal(Flammable.FlammableState.Burnt, flammable.flammableState);

            // Off a ledge: one boost, then none until the ground is touched again.
            EngineHost.Seconds(1f);
            // x = 30 is outside the ground's -20 to 20 span, so the actor starts falling from 20 m
            // up.
            go.transform.position = new Vector3(30f, 20f, 0f);
            EngineHost.Seconds(0.3f);
            var flameBoost = go.GetComponent<Actor>().GetBehaviour<Actor_FlameBoost>();
            Press(KeyCode.Space);
            Assert.True(flameBoost.boosting);
            EngineHost.Seconds(1.5f);
            Assert.False(flameBoost.boosting);
            // A second Space press in the same airborne period must not boost, because only
            // touching the ground again gives back the boost.
            Press(KeyCode.Space);
            Assert.False(flameBoost.boosting);
        }

        [Fact]
        public void Job14_BridgeLaysSegmentsUntilReleaseShieldSpawnsOnceBeamEncases()
        {
            AlienData ben = Alien("Ben"), diamondhead = Alien("Diamondhead", typeof(Actor_CrystalBridge), typeof(Actor_CrystalShield));
            AlienData beam = Alien("DiamondheadBeam", typeof(Actor_CrystalShoot));
            // The bridge prefab is a live scene object, with one piece template and a 30 s
            // lifetime, so it lasts well past this test.
            var bridgePrefab = new GameObject("Bridge").AddComponent<CrystalBridge>();
            Set(bridgePrefab, "_bridgePiecePrefabs", new List<GameObject> { new GameObject("Piece") });
            Set(bridgePrefab, "_lifetime", 30f);
            var bridging = Form<Actor_CrystalBridge>(diamondhead);
            Set(bridging, "_debugBridgePrefab", bridgePrefab.gameObject);
            Set(bridging, "_heightCurve", Linear());
            Set(bridging, "_bridgeSpeed", 8f);
            // These values set the segment speed, length and turn rate. The asserts below only
            // check the count of pieces laid.
            Set(bridging, "_bridgeLength", 2f);
            Set(bridging, "_rotateSpeed", 90f);
            var shieldPrefab = new GameObject("Shield");
            var shieldOfPrefab = shieldPrefab.AddComponent<CrystalShield>();
            Set(shieldOfPrefab, "_hitboxRoot", shieldPrefab.AddComponent<HitboxRoot>());
            Set(shieldOfPrefab, "_lifetime", 60f);
            Set(Form<Actor_CrystalShield>(diamondhead), "_shieldPrefab", shieldPrefab);
            Set(Form<Actor_CrystalShield>(diamondhead), "_spawnPosition", Part(diamondhead, "ShieldSpawn", new Vector3(0f, 0f, 2f)));
            Set(Form<Actor_CrystalShoot>(beam), "_shootParticles", Part(beam, "Beam", Vector3.up).gameObject.AddComponent<ParticleSystem>());

            GameObject go = Player(ben, diamondhead, beam);
            Actor actor = go.GetComponent<Actor>();
            go.GetComponent<Actor_Transformation>().TransformActor(diamondhead.transformationPrefab, false);
            EngineHost.Seconds(0.5f);

            // Bridge: a jump, then a crystal segment every 0.05 s while the button is held.
            Input.SetKey(KeyCode.R, true);
            // The button is held for one second, part of which goes to the jump before laying
            // starts. This is why the test accepts 8 to 13 pieces rather than exactly 20.
            EngineHost.Seconds(1f);
            // FindObjectsOfType also returns the prefab template, so the spawned bridge is the one
            // that is not the template.
            var bridge = System.Array.Find(Object.FindObjectsOfType<CrystalBridge>(), b => b != bridgePrefab);
            Assert.Equal(Actor_CrystalBridge.BridgeState.Bridging, actor.GetBehaviour<Actor_CrystalBridge>().bridgeState);
            int laid = bridge.transform.childCount;
            Assert.InRange(laid, 8, 13);
            Input.SetKey(KeyCode.R, false);
            EngineHost.Frames(2);
            Assert.Equal(Actor_CrystalBridge.BridgeState.None, actor.GetBehaviour<Actor_CrystalBridge>().bridgeState);
            EngineHost.Seconds(0.5f);
            // After release, at most one more piece may finish, so the count stays between laid
            // and laid plus one.
            Assert.InRange(bridge.transform.childCount, laid, laid + 1);

            // Shield: back on the ground, one press raises one shield; a second press straight after is refused.
            EngineHost.Seconds(2f);
            Press(KeyCode.Q);
            CrystalShield shield = actor.GetBehaviour<Actor_CrystalShield>().currentShield;
            Assert.NotNull(shield);
            // An immediate second press is expected to keep the same shield and add no new one.
            // Assert.Single counts shields other than the template and requires exactly one.
            Press(KeyCode.Q);
            Assert.Same(shield, actor.GetBehaviour<Actor_CrystalShield>().currentShield);
            Assert.Single(Object.FindObjectsOfType<CrystalShield>(), s => s.gameObject != shieldPrefab);

            // Beam: a held shot encases what it hits ahead.
            var statue = new GameObject("Statue");
            statue.layer = LayerMask.NameToLayer("Ground");
            // The statue sits 6 m ahead of the actor and 1 m up, in the beam's path.
            statue.transform.position = go.transform.position + go.transform.forward * 6f + Vector3.up;
            statue.AddComponent<BoxCollider>();
            // The encasing prefab, active under an inactive holder as a prefab asset is, with the scaler it grows.
            var holder = new GameObject("Prefabs");
            // The holder is inactive, so the encasing prefab's components do not start in the
            // scene. The prefab is still active itself, so copies made from it start active.
            holder.SetActive(false);
            var encasingPrefab = new GameObject("Encasing");
            encasingPrefab.transform.SetParent(holder.transform);
            var scaler = new GameObject("Scaler");
            scaler.transform.SetParent(encasingPrefab.transform);
            Set(encasingPrefab.AddComponent<CrystalEncasing>(), "_crystalScaler", scaler.transform);
            var encasable = statue.AddComponent<CrystalEncasable>();
            Set(encasable, "_encasingPrefab", encasingPrefab);
            // The switch to the beam form comes after the statue exists, and two frames let the
            // new behaviours start before Q is held.
            go.GetComponent<Actor_Transformation>().TransformActor(beam.transformationPrefab, false);
            EngineHost.Frames(2);
            Input.SetKey(KeyCode.Q, true);
            EngineHost.Frames(3);
            Input.SetKey(KeyCode.Q, false);
            // Three frames of the held shot are enough for the test to expect the statue encased.
            Assert.True(encasable.encased);
        }

        [Fact]
        public void Job15_FourArmsCarriesAndThrowsSmashesPushesABoxToItsGoalAndSlamsOnlyFromTheAir()
        {
            // One form holds all four abilities, so each part of the test uses the same actor
            // after a single transformation.
            AlienData ben = Alien("Ben"), fourArms = Alien("FourArms", typeof(Actor_HeavyPickUp), typeof(Actor_Smashing), typeof(Actor_PushPull), typeof(Actor_GroundSlam));
            var lifting = Form<Actor_HeavyPickUp>(fourArms);
            Set(lifting, "_throwForce", 10f);
            // The pickup check point sits at local (0, 0.5, 1.5), the same place the rock is put,
            // so the rock is in reach without moving.
            Set(lifting, "_pickUpCheckPoint", Part(fourArms, "CheckPoint", new Vector3(0f, 0.5f, 1.5f)));
            Set(lifting, "_leftHand", Part(fourArms, "LeftHand", new Vector3(-0.5f, 2.6f, 0f)));
            Set(lifting, "_rightHand", Part(fourArms, "RightHand", new Vector3(0.5f, 2.6f, 0f)));
            Set(Form<Actor_PushPull>(fourArms), "_alignmentCurve", Linear());
            Set(Form<Actor_GroundSlam>(fourArms), "_slamCurve", Linear());
            GameObject go = Player(ben, fourArms);
            Actor actor = go.GetComponent<Actor>();
            go.GetComponent<Actor_Transformation>().TransformActor(fourArms.transformationPrefab, false);
            EngineHost.Seconds(0.6f);

            // Pick up the rock ahead, carry it between the hands, throw it forward: spinning past its thrower's hitbox, it reaches the aim 10 m ahead.
            var rock = Solid("Rock", "Ground", new Vector3(0f, 0.5f, 1.5f), Vector3.one).AddComponent<HeavyPickUp>();
            Press(KeyCode.R);
            EngineHost.Seconds(0.5f);
            var heavy = actor.GetBehaviour<Actor_HeavyPickUp>();
            Assert.Same(rock, heavy.currentPickup);
            // Both hands are at local height 2.6, so the carried rock is expected at y 2.6 to two
            // decimals.
            Assert.Equal(2.6f, rock.transform.position.y, 2);
            // While carrying, the actor is expected to refuse any transformation. The null
            // argument is enough for that check.
            Assert.False(actor.GetBehaviour<Actor_Transformation>().CanTransform(null));
            Press(KeyCode.R);
            EngineHost.Seconds(0.5f);
            Assert.False(heavy.holding);
            Assert.True(rock.released && rock.transform.position.z > 2.5f);
            EngineHost.Seconds(0.4f);
            // 0.4 s after release, the rock is expected at z 10, to within half a metre. This
            // matches the 10 m aim mentioned above.
            Assert.Equal(10f, rock.transform.position.z, 0);

            // Smash: start by the smashable, then fifteen jump presses break it.
            var smashable = Solid("Wall", "Smashable", new Vector3(8f, 0.5f, 0f), Vector3.one).AddComponent<Smashable>();
            // Every anchor the smash sequence uses is pointed at the wall itself, so no extra
            // scene objects are needed.
            foreach (string field in new[] { "_startButtonPromptPosition", "_smashButtonPromptPosition", "_cameraPosition", "_playerPosition" })
            {
                Set(smashable, field, smashable.transform);
            }
            Set(smashable, "_smashParticles", smashable.gameObject.AddComponent<ParticleSystem>());
            Set(smashable, "_smashableObject", new GameObject("Bricks"));
            // The actor stands half a metre in front of the wall at x = 8, close enough for the Q
            // press to start smashing.
            go.transform.position = new Vector3(8f, 0f, -0.5f);
            EngineHost.Seconds(0.5f);
            Press(KeyCode.Q);
            EngineHost.Seconds(0.4f);
            Assert.Equal(Smashable.SmashableState.Smashing, smashable.currentState);
            // Fifteen jump presses drive the smash, and the extra 0.6 s lets it finish before
            // Smashed is checked.
            for (int i = 0; i < 15; i++)
            {
                Press(KeyCode.Space);
            }
            EngineHost.Seconds(0.6f);
            Assert.Equal(Smashable.SmashableState.Smashed, smashable.currentState);
            EngineHost.Seconds(1.5f);

            // Push: grab the box from the south, push one cell north onto its goal tile, let go.
            var grid = new GameObject("Grid").AddComponent<PushPullGrid>();
            // The grid origin is at (-10, 0.5, 0), so the box placed at world (-8, 0.5, 2) sits at
            // local (2, 0, 2).
            grid.transform.position = new Vector3(-10f, 0.5f, 0f);
            Set(grid, "_gridSize", new Vector2Int(3, 3));
            Set(grid, "_boxMotionCurve", Linear());
            GameObject boxObject = Solid("Box", "Ground", new Vector3(-8f, 0.5f, 2f), Vector3.one);
            // Passing true keeps the box's world position when it is parented, so its local offset
            // in the grid is the (2, 0, 2) worked out above.
            boxObject.transform.SetParent(grid.transform, true);
            var box = boxObject.AddComponent<PushPullBox>();
            Transform grabPoint = new GameObject("GrabSouth").transform;
            grabPoint.SetParent(boxObject.transform, false);
            // The grab point is 0.75 m south of the box centre, at world z 1.25. The actor is put
            // just south of it at z 0.6.
            grabPoint.localPosition = new Vector3(0f, 0f, -0.75f);
            Set(box, "_grabPoints", new List<Transform> { grabPoint });
            Set(box, "_moveLength", 0.5f);
            var goal = new GameObject("Goal").AddComponent<PushPullTrigger>();
            goal.transform.SetParent(grid.transform, false);
            // The goal is at local (2, 0, 4), two metres north of the box, which is where one push
            // is expected to leave it.
            goal.transform.localPosition = new Vector3(2f, 0f, 4f);
            var solved = ScriptableObject.CreateInstance<GameEventData>();
            bool reached = false;
            // The listener flips reached when the goal's event is raised, so the test can see when
            // the goal reacts.
            solved.AddListener(info => reached = true);
            Set(goal, "_box", box);
            // The goal watches only this box, and it raises the solved event through its trigger
            // list.
            Set(goal, "_gameEventTriggers", new List<GameEventTrigger> { new GameEventTrigger { gameEventData = solved } });
            go.transform.position = new Vector3(-8f, 0f, 0.6f);
            EngineHost.Seconds(0.5f);
            Input.SetKey(KeyCode.R, true);
            EngineHost.Seconds(0.4f);
            var pushPull = actor.GetBehaviour<Actor_PushPull>();
            Assert.Same(box, pushPull.currentBox);
            // A 0.2 s tap of W pushes one step. The 0.6 s after it lets the box finish its move
            // along the linear motion curve.
            Input.SetKey(KeyCode.W, true);
            EngineHost.Seconds(0.2f);
            Input.SetKey(KeyCode.W, false);
            EngineHost.Seconds(0.6f);
            Assert.Equal(new Vector2Int(1, 2), box.currentCoords);
            // With the box on its goal, the event has still not fired while the actor holds it. It
            // fires within three frames of letting go.
            Assert.False(reached);
            Input.SetKey(KeyCode.R, false);
            EngineHost.Frames(3);
            Assert.True(reached);

            // Slam: in the volume over the slab, refused on the ground, done from the air.
            var slammable = new GameObject("Slab").AddComponent<GroundSlammable>();
            slammable.transform.position = new Vector3(20f, 0f, 0f);
            Set(slammable, "_destroyObject", new GameObject("Cracks"));
            // The trigger volume is 6 by 8 by 6 and centred at (20, 4, -1), so it spans y 0 to 8,
            // x 17 to 23 and z -4 to 2. That covers both the standing actor at (20, 0, -2) and the
            // airborne one at y 6.
            var volume = Solid("SlamVolume", "Trigger", new Vector3(20f, 4f, -1f), new Vector3(6f, 8f, 6f));
            volume.GetComponent<BoxCollider>().isTrigger = true;
            Set(volume.AddComponent<TriggerObject_GroundSlam>(), "_groundSlammable", slammable);
            go.transform.position = new Vector3(20f, 0f, -2f);
            EngineHost.Seconds(0.5f);
            Press(KeyCode.Q);
            EngineHost.Seconds(0.5f);
            // A press on the ground inside the volume must not slam.
            Assert.False(slammable.slammed);
            go.transform.position = new Vector3(20f, 6f, -2f);
            EngineHost.Frames(2);
            Press(KeyCode.Q);
            EngineHost.Seconds(1f);
            Assert.True(slammable.slammed);
            // Moving to x = 0 leaves the volume, so the behaviour is expected to drop its hovered
            // slammable.
            go.transform.position = new Vector3(0f, 0f, -2f);
            EngineHost.Frames(2);
            Assert.Null(actor.GetBehaviour<Actor_GroundSlam>().hoverSlammable);
        }

        [Fact]
        public void Job16_SuperSpeedChargesIntoTier1AndDropsOnReleaseAndARailCarriesAlongItsPath()
        {
            AlienData ben = Alien("Ben"), xlr8 = Alien("XLR8", typeof(Actor_SuperSpeed), typeof(Actor_RailGrind), typeof(Actor_XLR8MovementControl));
            // Grinding is bounded between 6 and 12 m/s, which is why one second on the rail must
            // cover more than 5 m.
            Set(Form<Actor_RailGrind>(xlr8), "_minGrindSpeed", 6f);
            Set(Form<Actor_RailGrind>(xlr8), "_maxGrindSpeed", 12f);
            GameObject go = Player(ben, xlr8);
            Actor actor = go.GetComponent<Actor>();
            go.GetComponent<Actor_Transformation>().TransformActor(xlr8.transformationPrefab, false);
            EngineHost.Seconds(0.5f);

            var speed = actor.GetBehaviour<Actor_SuperSpeed>();
            Input.SetKey(KeyCode.R, true);
            // At 0.3 s of holding R the charge has not reached a tier. By 0.7 s it has reached
            // Tier1.
            EngineHost.Seconds(0.3f);
            Assert.Equal(Actor_SuperSpeed.SuperSpeedState.None, speed.superSpeedState);
            EngineHost.Seconds(0.4f);
            Assert.Equal(Actor_SuperSpeed.SuperSpeedState.Tier1, speed.superSpeedState);
            // W at Tier1 runs 30 m/s along the camera's forward: XLR8's control alone moves him.
            Input.SetKey(KeyCode.W, true);
            EngineHost.Seconds(0.1f);
            // The start point is taken 0.1 s after W goes down, so the run is measured after the
            // first frames of acceleration. The 0.3 s that follow at 30 m/s give about 9 m, hence
            // the range 8.5 to 9.5.
            Vector3 from = go.transform.position;
            EngineHost.Seconds(0.3f);
            Input.SetKey(KeyCode.W, false);
            // With no sideways input, the x drift must round to zero.
            Assert.Equal(0f, go.transform.position.x - from.x, 0);
            Assert.InRange(go.transform.position.z - from.z, 8.5f, 9.5f);
            Input.SetKey(KeyCode.R, false);
            EngineHost.Frames(2);
            Assert.Equal(Actor_SuperSpeed.SuperSpeedState.None, speed.superSpeedState);

            // Falling past a rail latches onto it, then the rail carries the actor along its path.
            var railObject = new GameObject("Rail");
            var points = new List<Vector3>();
            // Eleven points from z 0 to 40, 4 m apart, make a straight rail at x 30 and height 4.
            for (int i = 0; i <= 10; i++) points.Add(new Vector3(30f, 4f, i * 4f));
            railObject.AddComponent<PathCreation.PathCreator>().path = new PathCreation.VertexPath(points);
            railObject.AddComponent<GrindRail>();
            // One frame lets the rail start before the actor is dropped onto it.
            EngineHost.Frame();
            // The actor is dropped 1 m above the rail at z 2. x = 30 is off the ground box, so
            // nothing holds him up but the rail.
            go.transform.position = new Vector3(30f, 5f, 2f);
            EngineHost.Seconds(0.3f);
            var grind = actor.GetBehaviour<Actor_RailGrind>();
            Assert.True(grind.grinding);
            float z = go.transform.position.z;
            EngineHost.Seconds(1f);
            Assert.True(grind.grinding);
            Assert.True(go.transform.position.z > z + 5f);
            Assert.Equal(30f, go.transform.position.x, 1);
        }

        [Fact]
        public void Job16_XLR8sOldControlJumpsOnceOnAPressWhileSuperSpeedIsOff()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(40f, 1f, 40f));
            // This player is assembled from individual components rather than the shared builder,
            // so it uses the old movement with the XLR8-specific old control. Inactive builds it
            // without activating it, so the fields below are set before any component starts.
            GameObject go = Inactive("XLR8", typeof(Actor), typeof(Actor_Player), typeof(Actor_Input), typeof(InputSystem_Character), typeof(InputSystem_Menu),
                typeof(InputController_Keyboard_Character), typeof(CharacterController), typeof(Actor_MovementOld), typeof(Actor_PlayerMovementControlOld_XLR8));
            // The keyboard controller is given the shared keyboard device and the character input
            // system, and the actor input reads both input systems. Without these links no key
            // would reach the movement.
            Set(go.GetComponent<InputController_Keyboard_Character>(), "_inputDevice", GlobalReferences.instance.keyboardDevice);
            Set(go.GetComponent<InputController_Keyboard_Character>(), "_inputSystem_Character", go.GetComponent<InputSystem_Character>());
            Set(go.GetComponent<Actor_Input>(), "_inputSystem_Character", go.GetComponent<InputSystem_Character>());
            Set(go.GetComponent<Actor_Input>(), "_inputSystem_Menu", go.GetComponent<InputSystem_Menu>());
            var movement = go.GetComponent<Actor_MovementOld>();
            Set(movement, "_characterController", go.GetComponent<CharacterController>());
            Set(movement, "_gravity", 40f);
            Set(go.GetComponent<Actor_PlayerMovementControlOld_XLR8>(), "_jumpPower", 10f);
            // Three frames after activation, gravity of 40 is enough for the test to expect the
            // character controller to report grounded.
            go.SetActive(true);
            EngineHost.Frames(3);
            Assert.True(movement.grounded);

            int jumps = 0;
            // The counter listens to the movement's jump event, so exactly one press must raise
            // exactly one jump.
            movement.jumpEvent.AddListener(() => jumps++);
            Press(KeyCode.Space);
            Assert.Equal(1, jumps);
        }

        [Fact]
        public void Job17_GrapplePullsToAPointAndMashingJumpOverloads()
        {
            AlienData ben = Alien("Ben"), shockRock = Alien("ShockRock", typeof(Actor_Grapple), typeof(Actor_Overload));
            var grapple = Form<Actor_Grapple>(shockRock);
            Set(grapple, "_minDistance", 2f);
            Set(grapple, "_maxDistance", 30f);
            Set(grapple, "_speed", 20f);
            Set(grapple, "_hand", Part(shockRock, "Hand", Vector3.up));
            Set(grapple, "_line", Part(shockRock, "Line", Vector3.up).gameObject.AddComponent<LineRenderer>());
            // This curve runs from 1 to 0.5, and the bump-out curve is held at 0 so the pull has
            // no sideways offset.
            Set(grapple, "_speedCurve", AnimationCurve.Linear(0f, 1f, 1f, 0.5f));
            Set(grapple, "_bumpOutCurve", AnimationCurve.Constant(0f, 1f, 0f));
            Set(grapple, "_aimPitchPivot", Part(shockRock, "AimPitch", Vector3.up));
            GameObject go = Player(ben, shockRock);
            Actor actor = go.GetComponent<Actor>();
            go.GetComponent<Actor_Transformation>().TransformActor(shockRock.transformationPrefab, false);
            EngineHost.Seconds(0.5f);

            var point = new GameObject("Point").AddComponent<GrapplingPoint>();
            // The point is at (0, 6, 12), about 13.4 m from the actor. That is inside the 2 to 30
            // m range, so after two frames the behaviour is expected to pick it as its target.
            point.transform.position = new Vector3(0f, 6f, 12f);
            EngineHost.Frames(2);
            Assert.Same(point, actor.GetBehaviour<Actor_Grapple>().currentGrapplingPoint);
            Press(KeyCode.R);
            Assert.Equal(Actor_Grapple.GrappleState.Grappling, actor.GetBehaviour<Actor_Grapple>().currentState);
            // Frames are advanced while the state stays Grappling, up to 200 frames, so the loop
            // ends even if the pull never finishes.
            for (int i = 0; i < 200 && actor.GetBehaviour<Actor_Grapple>().currentState == Actor_Grapple.GrappleState.Grappling; i++) EngineHost.Frame();
            // Arrival means ending within 2 m of the point, the configured minimum distance. The
            // message shows the actual position if it fails.
            Assert.True(Vector3.Distance(go.transform.position, point.transform.position) < 2f, "at " + go.transform.position);

            // Overload: start by the device, then jump presses charge it until it blows.
            var device = Solid("Generator", "Overloadable", new Vector3(10f, 0.5f, 0f), Vector3.one).AddComponent<Overloadable>();
            foreach (string field in new[] { "_playerPosition", "_startButtonPromptPosition", "_overchargeButtonPromptPosition", "_cameraPosition" })
            {
                Set(device, field, device.transform);
            }
            Set(device, "_ambientParticles", device.gameObject.AddComponent<ParticleSystem>());
            Set(device, "_overloadParticles", new GameObject("Sparks").AddComponent<ParticleSystem>());
            go.transform.position = new Vector3(10f, 0f, -0.5f);
            // Two seconds let the grapple finish and the actor settle by the device before Q
            // starts the overload.
            EngineHost.Seconds(2f);
            Press(KeyCode.Q);
            EngineHost.Seconds(0.4f);
            Assert.Equal(Overloadable.OverloadableState.Overloading, device.currentState);
            for (int i = 0; i < 15; i++)
            {
                Press(KeyCode.Space);
            }
            // The fifteenth press does not blow the device on the same frame. The further 1.4 s is
            // needed before it reports Overloaded.
            Assert.NotEqual(Overloadable.OverloadableState.Overloaded, device.currentState);
            EngineHost.Seconds(1.4f);
            Assert.Equal(Overloadable.OverloadableState.Overloaded, device.currentState);
        }

        [Fact]
        public void Job18_RathGrabsAPoleJumpsToTheNextDropsAndSniffsOutADigSpotOnce()
        {
            AlienData ben = Alien("Ben"), rath = Alien("Rath", typeof(Actor_FreeRunning), typeof(Actor_Sniff), typeof(Actor_Roar));
            var running = Form<Actor_FreeRunning>(rath);
            // The grab check point is 2 m up and 1 m ahead, and the first grab can reach 3 m,
            // which covers the near pole at z 2 and height 3.
            Set(running, "_checkPoint", Part(rath, "GrabCheck", new Vector3(0f, 2f, 1f)));
            Set(running, "_firstGrabRadius", 3f);
            Set(running, "_firstGrabCurveVertical", Linear());
            Set(running, "_moveGrabCurveVertical", AnimationCurve.Constant(0f, 1f, 0f));
            GameObject go = Player(ben, rath);
            Actor actor = go.GetComponent<Actor>();
            go.GetComponent<Actor_Transformation>().TransformActor(rath.transformationPrefab, false);
            EngineHost.Seconds(0.5f);

            // Both poles run along z at height 3. The near one is at z 2 and names the far one, at
            // z 7, as its jump target.
            var far = Solid("PoleB", "FreeRunning", new Vector3(0f, 3f, 7f), new Vector3(0.3f, 0.3f, 3f)).AddComponent<FreeRun_BalancePole>();
            var near = Solid("PoleA", "FreeRunning", new Vector3(0f, 3f, 2f), new Vector3(0.3f, 0.3f, 3f)).AddComponent<FreeRun_BalancePole>();
            Set(near, "_jumpPoint", far);
            var freeRunning = actor.GetBehaviour<Actor_FreeRunning>();
            Press(KeyCode.Space);
            EngineHost.Seconds(0.5f);
            Assert.Same(near, freeRunning.currentElement);
            Assert.True(freeRunning.onElement && near.occupied);
            // While on a pole the actor is expected to refuse any transformation, the same as when
            // carrying.
            Assert.False(actor.GetBehaviour<Actor_Transformation>().CanTransform(null));
            // Jumping on the near pole moves to the far pole, frees the near one, and puts the
            // actor at z 7 to one decimal.
            Press(KeyCode.Space);
            EngineHost.Seconds(0.6f);
            Assert.Same(far, freeRunning.currentElement);
            Assert.False(near.occupied);
            Assert.Equal(7f, go.transform.position.z, 1);
            // LeftControl drops off the pole, which leaves the behaviour with no current element.
            Press(KeyCode.LeftControl);
            Assert.Null(freeRunning.currentElement);
            EngineHost.Seconds(1f);

            // Sniffing in a dig spot digs it up; a second sniff there finds nothing more to dig.
            var spot = Solid("DigSpot", "Trigger", new Vector3(20f, 0.5f, 0f), new Vector3(2f, 1f, 2f));
            spot.GetComponent<BoxCollider>().isTrigger = true;
            var digSpot = spot.AddComponent<DigSpot>();
            Set(digSpot, "_particles", spot.AddComponent<ParticleSystem>());
            var found = ScriptableObject.CreateInstance<GameEventData>();
            int digs = 0;
            // The listener counts each time the dig spot raises its found event, which shows the
            // spot pays out only once.
            found.AddListener(info => digs++);
            Set(digSpot, "_gameEvents", new List<GameEventTrigger> { new GameEventTrigger { gameEventData = found } });
            go.transform.position = new Vector3(20f, 0f, 0f);
            EngineHost.Seconds(0.5f);
            var sniff = actor.GetBehaviour<Actor_Sniff>();
            Assert.Same(digSpot, sniff.currentDigSpot);
            Press(KeyCode.R);
            Assert.True(sniff.sniffAnimationPlaying);
            // After 1.2 s the sniff has moved on to digging, and 1.5 s after that the spot is dug.
            EngineHost.Seconds(1.2f);
            Assert.True(sniff.digging);
            EngineHost.Seconds(1.5f);
            Assert.True(digSpot.dug);
            Assert.Equal(1, digs);
            // A second sniff in the same spot is expected to produce no digging and no further
            // event.
            Press(KeyCode.R);
            EngineHost.Seconds(3f);
            Assert.False(sniff.digging);
            Assert.Equal(1, digs);
        }

        [Fact]
        public void Job18_RathOnASwingPoleJumpsToItsReverseJumpPoint()
        {
            AlienData ben = Alien("Ben"), rath = Alien("Rath", typeof(Actor_FreeRunning));
            var running = Form<Actor_FreeRunning>(rath);
            Set(running, "_checkPoint", Part(rath, "GrabCheck", new Vector3(0f, 2f, 1f)));
            Set(running, "_firstGrabRadius", 3f);
            Set(running, "_firstGrabCurveVertical", Linear());
            GameObject go = Player(ben, rath);
            go.GetComponent<Actor_Transformation>().TransformActor(rath.transformationPrefab, false);
            EngineHost.Seconds(0.5f);

            // Facing the pole side-on without reversal, only the reverse jump point is a target.
            var far = Solid("PoleB", "FreeRunning", new Vector3(0f, 3f, 7f), new Vector3(0.3f, 0.3f, 3f)).AddComponent<FreeRun_BalancePole>();
            // The swing pole runs along x, across the actor's facing. The existing comment
            // explains why only its reverse jump point is a target.
            var swing = Solid("Swing", "FreeRunning", new Vector3(0f, 3f, 2f), new Vector3(3f, 0.3f, 0.3f)).AddComponent<FreeRun_SwingPole>();
            Set(swing, "_reverseJumpPoint", far);
            var freeRunning = go.GetComponent<Actor>().GetBehaviour<Actor_FreeRunning>();
            Press(KeyCode.Space);
            EngineHost.Seconds(0.5f);
            Assert.Same(swing, freeRunning.currentElement);
            Press(KeyCode.Space);
            // No wait is needed here: the jump is expected to switch the current element within
            // the Press frames.
            Assert.Same(far, freeRunning.currentElement);
        }

        [Fact]
        public void Job19_BenScootsForwardAndDodgesAlongItsCurve()
        {
            // Ben is the only alien, so the player starts in this form and needs no TransformActor
            // call.
            AlienData ben = Alien("Ben", typeof(Actor_Animation_Ben), typeof(Actor_Scooter), typeof(Actor_Dodge));
            var animation = Form<Actor_Animation_Ben>(ben);
            Set(animation, "_animator", Part(ben, "Model", Vector3.zero).gameObject.AddComponent<Animator>());
            // The animator, override controller and mesh holder are given to Ben's animation
            // behaviour before activation, along with the scooter's 10 m/s speed and mesh.
            Set(animation, "_aoc", new AnimatorOverrideController());
            Set(animation, "_meshHolder", Part(ben, "MeshHolder", Vector3.zero));
            Set(Form<Actor_Scooter>(ben), "_scooterSpeed", 10f);
            Set(Form<Actor_Scooter>(ben), "_scooterMesh", Part(ben, "Scooter", Vector3.zero).gameObject);
            var dodge = Form<Actor_Dodge>(ben);
            Set(dodge, "_dodgeLength", 0.4f);
            Set(dodge, "_dodgeForce", 10f);
            Set(dodge, "_dodgeCurve", AnimationCurve.Linear(0f, 1f, 1f, 0f));
            Set(dodge, "_dodgeDelay", 0.2f);
            GameObject go = Player(ben);
            Actor actor = go.GetComponent<Actor>();

            // Scooter: on at the button, then holding forward reaches its speed.
            Press(KeyCode.R);
            var scooter = actor.GetBehaviour<Actor_Scooter>();
            Assert.True(scooter.scooterEnabled);
            Input.SetKey(KeyCode.W, true);
            EngineHost.Seconds(1f);
            Input.SetKey(KeyCode.W, false);
            // One second of W brings the scooter to its 10 m/s speed, to one decimal, and carries
            // the actor more than 3 m forward.
            Assert.Equal(10f, scooter.scooterSpeed, 1);
            Assert.True(go.transform.position.z > 3f);
            Press(KeyCode.R);
            Assert.False(scooter.scooterEnabled);
            // The 1.5 s gap after the scooter is turned off lets the actor stop before the dodge
            // distance is measured.
            EngineHost.Seconds(1.5f);

            // Dodge: force 10 for 0.4 s along a curve falling from 1 to 0 covers about 2 m.
            float start = go.transform.position.z;
            Press(KeyCode.LeftControl);
            Assert.True(actor.GetBehaviour<Actor_Dodge>().dodging);
            EngineHost.Seconds(0.6f);
            Assert.False(actor.GetBehaviour<Actor_Dodge>().dodging);
            Assert.InRange(go.transform.position.z - start, 1.6f, 2.4f);
        }

        [Fact]
        public void Job19_AHitDuringBensDodgeDoesNoDamageAndAfterItHurtsAndPushesHimBack()
        {
            // The health behaviour used below comes with the player itself, since Ben's form adds
            // only the dodge.
            AlienData ben = Alien("Ben", typeof(Actor_Dodge));
            var dodge = Form<Actor_Dodge>(ben);
            Set(dodge, "_dodgeLength", 0.4f);
            Set(dodge, "_dodgeForce", 10f);
            Set(dodge, "_dodgeCurve", AnimationCurve.Linear(0f, 1f, 1f, 0f));
            Set(dodge, "_dodgeDelay", 0.2f);
            Actor actor = Player(ben).GetComponent<Actor>();
            var health = actor.GetBehaviour<Actor_HealthAndDeath>();
            // An enemy hit of 30 with a 10 m/s push toward -z.
            var hit = new DamageInfo { amount = 30f, damageTeam = DamageTeam.Enemy, force = new Vector3(0f, 0f, -10f) };

            Press(KeyCode.LeftControl);
            // Struck within the dodge's first frames, the actor keeps full health of 100.
            health.hitboxRoot.Hit(hit);
            Assert.Equal(100f, health.currentHealth);
            EngineHost.Seconds(0.6f);
            float z = actor.transform.position.z;
            health.hitboxRoot.Hit(hit);
            EngineHost.Seconds(0.5f);
            // After the dodge ends, the same hit takes 30 from 100, leaving 70, and pushes the
            // actor more than 1 m back along -z.
            Assert.Equal(70f, health.currentHealth);
            Assert.True(actor.transform.position.z < z - 1f);
        }

        [Fact]
        public void Job19_JumpingAtAWallWithForwardHeldClimbsOntoItsLedge()
        {
            // The ledge grab sits on the player prefab's own Ben form.
            PlayerBuilder.Ground(Vector3.zero, new Vector3(40f, 1f, 40f));
            GameObject go = PlayerBuilder.Player("Player", Vector3.zero);
            // This uses the builder's own first alien, Ben, and edits its form prefab in place
            // before the player is activated.
            AlienData ben = go.GetComponent<Actor_Transformation>().aliens[0];
            var ledge = Part(ben, "LedgeGrab", Vector3.zero).gameObject.AddComponent<Actor_LedgeGrab>();
            ben.transformationPrefab.GetComponent<Transformation>().behaviours.Add(ledge);
            Set(ledge, "_yawRotator", Part(ben, "LedgeYaw", Vector3.zero));
            Set(ledge, "_yawRotatorReference", Part(ben, "LedgeYawReference", Vector3.zero));
            // The lower and upper forward casters are at heights 1.5 and 2.5, each reaching 1.5 m.
            // The downward caster is 3 m up and 1.2 m ahead, reaching 2 m down to find the top of
            // the wall.
            Set(ledge, "_forwardLowerBoxcaster", Part(ben, "LowerCast", new Vector3(0f, 1.5f, 0f)));
            Set(ledge, "_forwardLowerDistance", 1.5f);
            Set(ledge, "_forwardUpperBoxcaster", Part(ben, "UpperCast", new Vector3(0f, 2.5f, 0f)));
            Set(ledge, "_forwardUpperDistance", 1.5f);
            Set(ledge, "_downwardBoxcaster", Part(ben, "DownCast", new Vector3(0f, 3f, 1.2f)));
            Set(ledge, "_downwardDistance", 2f);
            Set(ledge, "_hopUpCurve", AnimationCurve.Constant(0f, 1f, 0f));
            // The three casters are shrunk to 0.3 scale, so the box they cast is small.
            foreach (string caster in new[] { "LowerCast", "UpperCast", "DownCast" })
            {
                ben.transformationPrefab.transform.Find(caster).localScale = Vector3.one * 0.3f;
            }
            go.SetActive(true);
            EngineHost.Seconds(0.5f);
            var grab = go.GetComponent<Actor>().GetBehaviour<Actor_LedgeGrab>();
            int grabs = 0, hops = 0, lands = 0;
            grab.ledgeGrabEvent.AddListener(() => grabs++);
            grab.hopUpEvent.AddListener(() => hops++);
            grab.landEvent.AddListener(() => lands++);

            // A 2 m wall ahead: jumping at it with forward held hops up onto its top.
            Solid("Wall", "Ground", new Vector3(0f, 1f, 6f), new Vector3(4f, 2f, 10f));
            Input.SetKey(KeyCode.W, true);
            Press(KeyCode.Space);
            EngineHost.Seconds(1f);
            Input.SetKey(KeyCode.W, false);
            Assert.Equal(2f, go.transform.position.y, 0);
            Assert.True(go.transform.position.z > 1.5f);
            Assert.False(grab.grabbing);
            // One grab, one hop and one landing event each are expected from a single jump.
            Assert.Equal((1, 1, 1), (grabs, hops, lands));
        }

        [Fact]
        public void FavoritesSwapRatherThanDoubleUpAndBenKeepsDown()
        {
            AlienData ben = Alien("Ben"), a = Alien("A"), b = Alien("B");
            var transformation = Player(ben, a, b).GetComponent<Actor_Transformation>();
            // UnlockAllAliens fills the favourites, with a on left and b on up.
            transformation.UnlockAllAliens();
            Assert.Same(a, transformation.leftFavorite);
            Assert.Same(b, transformation.upFavorite);

            // Assigning a to up moves b, which held up, into a's old left slot, so no alien holds
            // two directions.
            transformation.AssignFavorite(a, Actor_Transformation.FavoriteDirection.Up);
            Assert.Same(a, transformation.upFavorite);
            Assert.Same(b, transformation.leftFavorite);
            transformation.AssignFavorite(b, Actor_Transformation.FavoriteDirection.Down);
            // Assigning Ben to right is expected to leave him on down and right empty.
            transformation.AssignFavorite(ben, Actor_Transformation.FavoriteDirection.Right);
            Assert.Same(ben, transformation.downFavorite);
            Assert.Null(transformation.rightFavorite);
        }

        [Fact]
        public void LockingTheCurrentFormSendsTheActorBackToBen()
        {
            AlienData ben = Alien("Ben"), rath = Alien("Rath", typeof(Actor_Roar));
            GameObject go = Player(ben, rath);
            var transformation = go.GetComponent<Actor_Transformation>();
            // The actor is made Rath directly, and the test expects Rath recorded as the most
            // recent alien.
            transformation.TransformActor(rath.transformationPrefab, true);
            EngineHost.Frame();
            Assert.Same(rath, transformation.mostRecentAlien);

            // Locking the form in use sends the actor back to Ben and removes Roar. Rath stays
            // recorded as the most recent alien.
            transformation.LockAlien(rath);
            EngineHost.Frame();
            Assert.True(transformation.isBen);
            Assert.Null(go.GetComponent<Actor>().GetBehaviour<Actor_Roar>());
            Assert.Same(rath, transformation.mostRecentAlien);
        }

        [Fact]
        public void RoarHoldsThenEnragesForAWhileAndACutRoarIsCancelled()
        {
            AlienData ben = Alien("Ben"), rath = Alien("Rath", typeof(Actor_Roar), typeof(Actor_Sniff));
            Set(Form<Actor_Roar>(rath), "_roarDuration", 1f);
            Set(Form<Actor_Roar>(rath), "_rageDuration", 2f);
            GameObject go = Player(ben, rath);
            go.GetComponent<Actor_Transformation>().TransformActor(rath.transformationPrefab, false);
            EngineHost.Seconds(0.2f);
            var roar = go.GetComponent<Actor>().GetBehaviour<Actor_Roar>();
            int cancels = 0;
            roar.cancelRoarEvent.AddListener(() => cancels++);

            // A Q press starts a 1 s roar. When it ends, a 2 s rage follows during which CanRoar
            // refuses.
            Press(KeyCode.Q);
            Assert.True(roar.roaring && !roar.enraged);
            EngineHost.Seconds(1f);
            Assert.True(roar.enraged && !roar.roaring);
            Assert.False(roar.CanRoar());
            EngineHost.Seconds(2f);
            Assert.False(roar.enraged);

            // The roar is started in code and cancelled twice. Only the first cancel raises the
            // event, and the actor ends neither roaring nor enraged.
            roar.Roar();
            roar.CancelRoar();
            roar.CancelRoar();
            Assert.Equal(1, cancels);
            Assert.False(roar.roaring || roar.enraged);

            // Sniffing away from a dig spot sniffs and digs nothing.
            var sniff = go.GetComponent<Actor>().GetBehaviour<Actor_Sniff>();
            bool dug = false;
            sniff.digEvent.AddListener(() => dug = true);
            // The actor is away from any dig spot, so the sniff animation plays and ends within
            // 1.2 s without digging.
            Press(KeyCode.R);
            Assert.True(sniff.sniffAnimationPlaying);
            EngineHost.Seconds(1.2f);
            Assert.False(sniff.sniffAnimationPlaying || sniff.digging || dug);
        }

        [Fact]
        public void PathObjectKeepsItsDistanceWithinThePathAndSitsOnIt()
        {
            var creator = new GameObject("Path").AddComponent<PathCreation.PathCreator>();
            // The path runs 10 m along z, then 10 m along x, for a total length of 20 m.
            creator.path = new PathCreation.VertexPath(new[] { Vector3.zero, new Vector3(0f, 0f, 10f), new Vector3(10f, 0f, 10f) });
            var chaser = new GameObject("Chased").AddComponent<PathObject>();
            Set(chaser, "_path", creator);

            // Setting 5 m and then moving 10 m gives 15 m, which is 5 m into the second leg, so
            // the object sits at (5, 0, 10).
            chaser.SetPathDistance(5f);
            chaser.MoveAlongPath(10f);
            Assert.Equal(15f, chaser.distanceOnPath, 3);
            Assert.Equal(new Vector3(5f, 0f, 10f), chaser.transform.position);
            // Moving past the end clamps the distance to the path length of 20, and a negative
            // distance clamps to 0.
            chaser.MoveAlongPath(100f);
            Assert.Equal(20f, chaser.distanceOnPath, 3);
            chaser.SetPathDistance(-3f);
            Assert.Equal(0f, chaser.distanceOnPath);
        }

        [Fact]
        public void AFlammableLightsOnlyFromNormalAndOneThatResetsBurnsAgain()
        {
            var crate = new GameObject("Crate").AddComponent<Flammable>();
            // With reset on burn, the crate goes back to Normal after burning, so it can be lit
            // again.
            Set(crate, "_resetOnBurn", true);
            int lit = 0;
            crate.burnStartEvent.AddListener(() => lit++);
            EngineHost.Frame();

            // The second SetOnFire call finds the crate already alight and raises no second
            // burn-start event.
            crate.SetOnFire(0.5f);
            crate.SetOnFire(0.5f);
            Assert.Equal(1, lit);
            // A 0.5 s burn is over by 0.6 s, and the reset puts the crate back in Normal as a
            // valid target.
            EngineHost.Seconds(0.6f);
            Assert.Equal(Flammable.FlammableState.Normal, crate.flammableState);
            Assert.True(crate.IsValidTarget());
            // Called with no duration, SetOnFire lights the reset crate again, which raises the
            // burn-start event a second time.
            crate.SetOnFire();
            Assert.Equal(2, lit);
        }
    }
}
