/*
 * Player makes a root that stays inactive while all its components are added and their fields
 * filled through Set, then hangs child objects for the model, hitbox, input, orbit rig, camera and
 * region agents under it. Form builds the movement forms the AlienData holds, and Ground makes
 * level boxes. Child places a new object at a local offset, and Set passes a field name and value
 * on to the target. The two CharacterData assets sit in static fields, so every player built
 * shares them until they are destroyed.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.OpenWorld.RegionLoading;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Builds the objects of the game's scenes as their prefabs hold them: the player (behaviours, hitbox and
    /// health, character controller, input, camera rig) and plain level geometry. Built inactive, so SetActive(true)
    /// wakes them as a scene load would; an inactive player also serves as the prefab that Multiplayer clones.
    /// </summary>
    public static class PlayerBuilder
    {
        public static GameObject Player(string name, Vector3 position)
        {
            var root = new GameObject(name);
            // Deactivated before any AddComponent, so the added behaviours do not wake until
            // SetActive(true), by which time the fields below have been filled.
            root.SetActive(false);
            root.layer = LayerMask.NameToLayer("Actor");
            root.transform.position = position;

            var rigidbody = root.AddComponent<Rigidbody>();
            // Rigidbody gravity is off, while the movement behaviour gets its own _gravity of -30
            // further down.
            rigidbody.useGravity = false;
            var capsule = root.AddComponent<CapsuleCollider>();
            capsule.height = 2f;
            capsule.radius = 0.4f;
            // With height 2 and centre at y 1, the capsule spans y 0 to 2, so the root's origin
            // sits at the feet.
            capsule.center = new Vector3(0f, 1f, 0f);
            var controller = root.AddComponent<CustomCharacterController>();
            Set(controller, "_rigidbody", rigidbody);
            Set(controller, "_capsuleCollider", capsule);
            Set(controller, "_groundedStepHeight", 0.3f);
            Set(controller, "_inAirStepHeight", 0.1f);

            root.AddComponent<Actor>();
            root.AddComponent<Actor_Player>();
            var input = root.AddComponent<Actor_Input>();
            var movement = root.AddComponent<Actor_Movement>();
            var camera2 = root.AddComponent<Actor_Camera2>();
            var playerCamera = root.AddComponent<Actor_PlayerCamera>();
            var teleport = root.AddComponent<Actor_Teleport>();
            var water = root.AddComponent<Actor_Water>();
            root.AddComponent<Actor_SafeGroundDetection>();
            var triggerObjects = root.AddComponent<Actor_TriggerObjects>();
            var tether = root.AddComponent<Actor_MultiplayerTether>();
            root.AddComponent<Actor_Interaction>();
            // The Set calls chain on the behaviour; benData and player2Data make their assets on
            // first read.
            root.AddComponent<Actor_Conversation_Player>().Set("_player1Data", benData).Set("_player2Data", player2Data);
            root.AddComponent<Actor_Rumple>();
            root.AddComponent<Actor_DebugFly>();
            // The Animator goes on the Model child while Actor_Animation stays on the root; the
            // next line fetches that same behaviour with GetComponent to fill its override
            // controller.
            Set(root.AddComponent<Actor_Animation>(), "_animator", Child(root, "Model", Vector3.zero).AddComponent<Animator>());
            Set(root.GetComponent<Actor_Animation>(), "_aoc", new AnimatorOverrideController());
            Set(root.AddComponent<Actor_DeathReset>(), "_reviveInteractable", Child(root, "ReviveInteractable", Vector3.zero));
            // The hitbox child sits 1 up and its box is 2 tall, so it covers y 0 to 2 like the
            // capsule.
            GameObject body = Child(root, "Hitbox", Vector3.up);
            body.layer = LayerMask.NameToLayer("Hitbox");
            body.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
            body.AddComponent<HitboxCollider>();
            Set(body.AddComponent<HitboxRoot>(), "_damageTeam", DamageTeam.Player1);
            var health = root.AddComponent<Actor_HealthAndDeath_Character>();
            Set(health, "_maxHealth", 100f);
            Set(health, "_rechargeWaitTime", 3f);
            Set(health, "_rechargeRate", 20f);
            Set(health, "_hitboxRoot", body.GetComponent<HitboxRoot>());
            Set(health, "_staggerTime", 0.5f);
            Set(health, "_movementRecoverySpeed", 20f);
            Set(health, "_additiveMovementMaximum", 2f);
            Set(root.AddComponent<Actor_Attack>(), "_yawRotator", root.transform);
            root.AddComponent<Actor_PlayerAttackControl>();
            var coins = root.AddComponent<Actor_Coins>();
            Set(coins, "_attractCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
            // The height curve rises from 0 to 1 at its midpoint and falls back to 0 at its end.
            Set(coins, "_heightCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)));
            Set(coins, "_heightOffset", 1f);
            Set(coins, "_collectTime", 0.5f);
            Set(coins, "_coinTrailPrefab", new GameObject("CoinTrail"));

            // Each form brings its own movement control: Ben's (the lead's) and Kevin's (the other players').
            var ben = ScriptableObject.CreateInstance<AlienData>();
            ben.name = "Ben";
            // Both forms come from the same AlienData; only the movement control type differs
            // between them.
            ben.transformationPrefab = Form(ben, typeof(Actor_PlayerMovementControl_Ben));
            ben.transformationPrefabKevin = Form(ben, typeof(Actor_PlayerMovementControl));
            var transformation = root.AddComponent<Actor_Transformation>();
            Set(transformation, "_benAlien", ben);
            // Ben is the only alien listed, so the transformation behaviour has one form set to
            // choose from.
            Set(transformation, "_aliens", new List<AlienData> { ben });
            Set(transformation, "_transformParticles", new GameObject("TransformParticles"));
            // Each event field gets its own new GameEventData, so no two of these events share an
            // asset.
            foreach (string field in new[] { "_enableEvent", "_disableEvent", "_enableAllEvent", "_disableAllEvent", "_unlockEvent", "_lockEvent", "_unlockAllEvent", "_lockAllEvent", "_transformEvent" })
                Set(transformation, field, ScriptableObject.CreateInstance<GameEventData>());

            Set(movement, "_customCharacterController", controller);
            Set(movement, "_gravity", -30f);

            // Input: the systems the behaviours read and the keyboard controllers that feed them.
            GameObject inputObject = Child(root, "Input", Vector3.zero);
            var characterInput = inputObject.AddComponent<InputSystem_Character>();
            var menuInput = inputObject.AddComponent<InputSystem_Menu>();
            var keyboardCharacter = inputObject.AddComponent<InputController_Keyboard_Character>();
            // Both keyboard controllers read the same keyboard device from GlobalReferences but
            // feed separate input systems.
            Set(keyboardCharacter, "_inputDevice", GlobalReferences.instance.keyboardDevice);
            Set(keyboardCharacter, "_inputSystem_Character", characterInput);
            var keyboardMenu = inputObject.AddComponent<InputController_Keyboard_Menu>();
            Set(keyboardMenu, "_inputDevice", GlobalReferences.instance.keyboardDevice);
            Set(keyboardMenu, "_inputSystemMenu", menuInput);
            Set(input, "_inputSystem_Character", characterInput);
            Set(input, "_inputSystem_Menu", menuInput);

            // Camera: the orbit rig that makes the free-roam source, and the camera that blends the sources.
            GameObject orbit = Child(root, "Orbit", new Vector3(0f, 1.6f, 0f));
            GameObject pitch = Child(orbit, "Pitch", Vector3.zero);
            // The holder is 5 units behind the pitch pivot, which the orbit lifts 1.6 up, so the
            // free-roam camera starts at (0, 1.6, -5) from the root.
            GameObject orbitHolder = Child(pitch, "OrbitHolder", new Vector3(0f, 0f, -5f));
            Set(playerCamera, "_yawRotator", orbit.transform);
            Set(playerCamera, "_pitchRotator", pitch.transform);
            Set(playerCamera, "_cameraHolder", orbitHolder.transform);
            Set(playerCamera, "_sensitivity", new Vector2(120f, 120f));

            // This holder starts at the same place the orbit rig's holder has while unrotated: 1.6
            // + 0 up and -5 back.
            GameObject holder = Child(root, "CameraHolder", new Vector3(0f, 1.6f, -5f));
            var gameCamera = holder.AddComponent<Camera>();
            var lodCamera = Child(holder, "LODCamera", Vector3.zero).AddComponent<Camera>();
            var lodEffect = holder.AddComponent<LODEffect>();
            foreach (string material in new[] { "_materialSinglePlayer", "_materialMultiplayer1", "_materialMultiplayer2" })
                Set(lodEffect, material, new Material((Shader)null));
            foreach (string texture in new[] { "_rtSinglePlayer", "_rtMultiplayer1", "_rtMultiplayer2" })
                Set(lodEffect, texture, new RenderTexture(16, 16, 16));
            Set(lodEffect, "_lodCamera", lodCamera);
            Set(lodEffect, "_gameCamera", gameCamera);
            Set(lodEffect, "_ppLayer", holder.AddComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>());
            // This region agent rides with the camera holder; a second one, on the root, goes to
            // the teleport behaviour below.
            GameObject regionAgent = Child(holder, "RegionAgent", Vector3.zero);
            regionAgent.AddComponent<RegionAgent>();
            Set(camera2, "_cameraHolder", holder.transform);
            Set(camera2, "_gameCamera", gameCamera);
            Set(camera2, "_lodCamera", lodCamera);
            Set(camera2, "_raycastSource", Child(root, "RaycastSource", new Vector3(0f, 1.6f, 0f)).transform);
            Set(camera2, "_lodEffect", lodEffect);
            Set(camera2, "_yawRotator", Child(root, "CameraYaw", Vector3.zero).transform);
            Set(camera2, "_cameraRenderEvents", holder.AddComponent<CameraRenderEvents>());
            Set(camera2, "_screenShakeEvent", ScriptableObject.CreateInstance<GameEventData>());
            Set(camera2, "_regionAgent", regionAgent);
            Set(camera2, "_fmodListener", holder.AddComponent<FMODUnity.StudioListener>());

            GameObject playerAgent = Child(root, "PlayerRegionAgent", Vector3.zero);
            Set(teleport, "_regionAgent", playerAgent.AddComponent<RegionAgent>());
            Set(teleport, "_teleportBeacon", Child(root, "TeleportBeacon", Vector3.zero).transform);
            Set(water, "_waterRipples", Child(root, "WaterRipples", Vector3.zero).AddComponent<ParticleSystem>());
            // The trigger box is 0.8 wide, the capsule's diameter, and spans y 0 to 2 from its
            // centre at 1.
            var triggerBox = Child(root, "TriggerBox", Vector3.zero).AddComponent<BoxCollider>();
            triggerBox.isTrigger = true;
            triggerBox.center = new Vector3(0f, 1f, 0f);
            triggerBox.size = new Vector3(0.8f, 2f, 0.8f);
            Set(triggerObjects, "_boxCollider", triggerBox);
            // The warning radius is set below the teleport radius: 12 against 20.
            Set(tether, "_warningRadius", 12f);
            Set(tether, "_teleportRadius", 20f);
            return root;
        }

        /// <summary>A form of the alien, kept like a prefab asset (active, under an inactive holder, so its copies
        /// are active), whose movement control walks, runs and jumps.</summary>
        private static GameObject Form(AlienData alien, System.Type movementControl)
        {
            var holder = new GameObject(alien.name + "Prefab");
            holder.SetActive(false);
            // Passing the type to the GameObject constructor adds the Transformation component as
            // the object is made.
            var form = new GameObject(alien.name + "Form", typeof(Transformation));
            form.transform.SetParent(holder.transform, false);
            form.GetComponent<Transformation>().alienData = alien;
            // The cast requires movementControl to be Actor_PlayerMovementControl or a subclass of
            // it; any other component type throws here.
            var control = (Actor_PlayerMovementControl)form.AddComponent(movementControl);
            Set(control, "_jumpPower", 10f);
            Set(control, "_walkSpeed", 3f);
            Set(control, "_runSpeed", 7f);
            // Listing the control in the Transformation's behaviours ties it to this form.
            form.GetComponent<Transformation>().behaviours.Add(control);
            // The form is returned rather than its holder, so it stays under the inactive holder,
            // kept like a prefab asset as the summary above describes.
            return form;
        }

        /// <summary>A solid box on the Ground layer whose top face is at the given height.</summary>
        public static GameObject Ground(Vector3 topCentre, Vector3 size)
        {
            var ground = new GameObject("Ground");
            ground.layer = LayerMask.NameToLayer("Ground");
            // The box is centred half its height below the top; for example, topCentre y 0 with
            // size y 2 puts the centre at -1 and the top face at 0.
            ground.transform.position = topCentre - new Vector3(0f, size.y / 2f, 0f);
            ground.AddComponent<BoxCollider>().size = size;
            return ground;
        }

        private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
        {
            var child = new GameObject(name);
            // Parenting without keeping the world position, then setting localPosition, places the
            // child at the offset from its parent.
            child.transform.SetParent(parent.transform, false);
            child.transform.localPosition = localPosition;
            return child;
        }

        public static void Set(object target, string field, object value)
        {
            target.Set(field, value);
        }

        /// <summary>
        /// The properties below test these fields with Unity's != null, so an asset that has been
        /// destroyed is made again on the next read.
        /// </summary>
        private static CharacterData _benData, _player2Data;

        /// <summary>The character data assets that the player prefab's conversation behaviour holds, made when first asked after a reset:
        /// the lead's (Ben's) and player 2's. Conversations find the players by them.</summary>
        public static CharacterData benData { get { return _benData != null ? _benData : (_benData = ScriptableObject.CreateInstance<CharacterData>()); } }
        public static CharacterData player2Data { get { return _player2Data != null ? _player2Data : (_player2Data = ScriptableObject.CreateInstance<CharacterData>()); } }
    }
}
