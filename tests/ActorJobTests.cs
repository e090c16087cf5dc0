/*
 * Builds players and scenes, drives them through simulated keys, mouse axes and menu presses, and
 * checks the outcomes: movement relative to the camera's heading, a jump that lands, the camera
 * following and being taken over by a static zone, coin pickup, and the co-op flow of split
 * cameras, tethering, a shared revive, split HUDs and a water rescue. Every step sets input or
 * scene state, then advances simulated time with EngineHost.Frame or Seconds before asserting.
 * Tests that start multiplayer end it in a finally block, so a failed assertion still leaves one
 * player for the next test.
 */
using Example;
using UnityEngine;
using Xunit;

namespace PRIDETIX.Tests
{
    /// <summary>Jobs 7, 8, 23 (coins) and 32 through the player as its prefab joins the classes.</summary>
    public class ActorJobTests : EngineTest
    {
        /// <summary>
        /// Zeroes the height so angles and distances compare ground-plane positions only; a jump or
        /// camera pitch would otherwise skew them.
        /// </summary>
        private static Vector3 Flat(Vector3 v) { v.y = 0f; return v; }

        /// <summary>
        /// Activates the built player and runs half a second of frames, so its components have
        /// started and updated before the test reads or moves it.
        /// </summary>
        private static GameObject SpawnPlayer(Vector3 position)
        {
            GameObject player = PlayerBuilder.Player("Player", position);
            player.SetActive(true);
            EngineHost.Seconds(0.5f);
            return player;
        }

        /// <summary>The co-op row: three rows down on the pause menu options' first subpage.</summary>
        private static void PressTheCoopRow() { PressPauseOptionsRow(0, 3); }

        /// <summary>
        /// Camera-relative movement: the mouse turns the camera first, so a run that followed world
        /// forward instead of the camera's heading would fail the angle check.
        /// </summary>
        [Fact]
        public void Job7_KeysMoveThePlayerCameraRelativeAndJumpLandsOnTheBox()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(200f, 1f, 200f));
            GameObject player = SpawnPlayer(Vector3.zero);
            // The yaw rotator's flattened forward is the heading that forward input is expected to
            // follow.
            Transform cameraYaw = player.GetComponent<Actor_Camera2>().yawRotator;

            // Turn the camera with the mouse, then run forward.
            Input.SetAxis("Mouse X", 1f);
            EngineHost.Seconds(0.5f);
            Input.SetAxis("Mouse X", 0f);
            EngineHost.Seconds(0.5f);
            Vector3 cameraForward = Flat(cameraYaw.forward);
            // Half a second of mouse X must turn the heading more than 20 degrees from world
            // forward; otherwise both directions would match and the test would prove nothing.
            Assert.True(Vector3.Angle(cameraForward, Vector3.forward) > 20f);

            Vector3 start = player.transform.position;
            Input.SetKey(KeyCode.W, true);
            EngineHost.Seconds(1f);
            Input.SetKey(KeyCode.W, false);
            Vector3 moved = Flat(player.transform.position - start);
            // One second of W must cover more than 4 units within 10 degrees of the camera's
            // heading, while the height stays 0 to one decimal place.
            Assert.True(moved.magnitude > 4f, "ran " + moved.magnitude);
            Assert.True(Vector3.Angle(moved, cameraForward) < 10f);
            Assert.Equal(0f, player.transform.position.y, 1);

            // Jump: up off the ground, then down onto the box again.
            float highest = 0f;
            Input.SetKey(KeyCode.Space, true);
            // Space is held for frames 0 to 5 (released after the sixth), then 90 frames in total
            // must reach a height above 1 unit and end back at 0 and grounded.
            for (int i = 0; i < 90; i++)
            {
                EngineHost.Frame();
                highest = Mathf.Max(highest, player.transform.position.y);
                if (i == 5) Input.SetKey(KeyCode.Space, false);
            }
            Assert.True(highest > 1f, "jumped " + highest);
            Assert.Equal(0f, player.transform.position.y, 1);
            Assert.True(player.GetComponent<Actor_Movement>().IsGrounded());
        }

        [Fact]
        public void Job8_CameraFollowsAndAZoneTakesOverThenGivesBack()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(200f, 1f, 200f));
            GameObject player = SpawnPlayer(Vector3.zero);
            Camera camera = player.GetComponent<Actor_Camera2>().camera;
            // Distance from the camera to a point 1.6 units above the player's feet; it must lie
            // between 4 and 6 after settling and again after the player runs away from the origin.
            float FollowDistance() => Vector3.Distance(camera.transform.position, player.transform.position + Vector3.up * 1.6f);
            EngineHost.Seconds(4f);
            Assert.InRange(FollowDistance(), 4f, 6f);

            Input.SetKey(KeyCode.W, true);
            EngineHost.Seconds(1f);
            Input.SetKey(KeyCode.W, false);
            EngineHost.Seconds(1f);
            Assert.True(player.transform.position.magnitude > 4f);
            Assert.InRange(FollowDistance(), 4f, 6f);

            // A static camera zone around the player takes over while the player is inside.
            var zone = new GameObject("Zone");
            // Kept inactive while its collider and fields are set, so the zone's components first
            // run with the shot and field of view already in place.
            zone.SetActive(false);
            zone.layer = LayerMask.NameToLayer("Trigger");
            zone.transform.position = player.transform.position;
            zone.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
            zone.GetComponent<BoxCollider>().isTrigger = true;
            var shot = new GameObject("Shot").transform;
            // The shot sits 12 units above the player, pitched 90 degrees to look straight down.
            shot.position = player.transform.position + new Vector3(0f, 12f, 0f);
            shot.rotation = Quaternion.Euler(90f, 0f, 0f);
            CameraZone_Static cameraZone = zone.AddComponent<CameraZone_Static>();
            PlayerBuilder.Set(cameraZone, "_cameraPosition", shot);
            PlayerBuilder.Set(cameraZone, "_fov", 40f);
            zone.AddComponent<TriggerObject_CameraZone>();
            zone.SetActive(true);
            EngineHost.Seconds(0.25f);
            // Within a quarter second the camera must sit exactly at the shot with a 40-degree
            // field of view.
            Assert.Equal(shot.position, camera.transform.position);
            Assert.Equal(40f, camera.fieldOfView);

            // Leaving the zone gives the camera back to the orbit.
            zone.transform.position += new Vector3(100f, 0f, 0f);
            EngineHost.Seconds(0.5f);
            Assert.InRange(FollowDistance(), 4f, 6f);
            Assert.Equal(60f, camera.fieldOfView);
        }

        [Fact]
        public void Job8_AZoneEnteredThroughTwoTriggersGivesTheCameraBackWhenDestroyed()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(200f, 1f, 200f));
            GameObject player = SpawnPlayer(Vector3.zero);
            Camera camera = player.GetComponent<Actor_Camera2>().camera;
            var zone = new GameObject("Zone");
            var shot = new GameObject("Shot").transform;
            shot.position = new Vector3(0f, 12f, 0f);
            CameraZone_Static cameraZone = zone.AddComponent<CameraZone_Static>();
            PlayerBuilder.Set(cameraZone, "_cameraPosition", shot);
            PlayerBuilder.Set(cameraZone, "_fov", 40f);
            // Two trigger volumes share the zone, so the player enters it twice.
            for (int i = 0; i < 2; i++)
            {
                // Each trigger is built inactive and pointed at the same zone through _cameraZone
                // before activation, so the player is inside two triggers for one zone.
                GameObject trigger = Inactive("Trigger" + i, typeof(BoxCollider), typeof(TriggerObject_CameraZone));
                trigger.layer = LayerMask.NameToLayer("Trigger");
                trigger.GetComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
                trigger.GetComponent<BoxCollider>().isTrigger = true;
                PlayerBuilder.Set(trigger.GetComponent<TriggerObject_CameraZone>(), "_cameraZone", cameraZone);
                trigger.SetActive(true);
            }
            EngineHost.Seconds(0.25f);
            Assert.Equal(40f, camera.fieldOfView);

            // Destroying the zone, not leaving it, must still restore 60 degrees even though it
            // was entered twice.
            Object.Destroy(zone);
            EngineHost.Seconds(0.5f);
            Assert.Equal(60f, camera.fieldOfView);
        }

        [Fact]
        public void Job23_ACoinNearThePlayerFliesToHimAndCounts()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(40f, 1f, 40f));
            SpawnPlayer(Vector3.zero);
            var coin = new GameObject("Coin").AddComponent<Coin>();
            coin.transform.position = new Vector3(0f, 0.5f, 3f);
            // Read first because the count is static and can hold totals from earlier tests; it
            // must rise by exactly one.
            int before = Coins.coins;

            EngineHost.Seconds(3f);
            Assert.Equal(before + 1, Coins.coins);
            // The coin 3 units ahead must be gone after three seconds as well as counted.
            Assert.True(coin == null);
        }

        [Fact]
        public void Job32_TheCoopRowBringsInASecondPlayerWhoSplitsTheScreenAndIsTetheredBack()
        {
            Scenes.Register();
            // Boots the "Game" scene from the assembly that holds Multiplayer; the first
            // registered player is the lead.
            EngineHost.Boot(typeof(Multiplayer).Assembly, "Game");
            EngineHost.Seconds(0.5f);
            GameObject lead = Actor_Player.players[0].gameObject;
            try
            {
                PressTheCoopRow();
                Assert.Equal(2, Actor_Player.players.Count);
                Actor second = Actor_Player.players[1];
                Assert.False(second.GetBehaviour<Actor_Player>().isLeadPlayer);
                // Viewport rects: the lead takes the left half of the screen and the second player
                // the right half.
                Assert.Equal(new Rect(0f, 0f, 0.5f, 1f), lead.GetComponent<Actor_Camera2>().camera.rect);
                Assert.Equal(new Rect(0.5f, 0f, 0.5f, 1f), second.GetBehaviour<Actor_Camera2>().camera.rect);

                // Wandering too far brings the second player back beside the lead.
                second.transform.position = new Vector3(60f, 0f, 0f);
                // Placed 60 units away, the second player must be back within 12 units of the lead
                // on the ground plane after 1.5 seconds.
                EngineHost.Seconds(1.5f);
                float distance = Vector3.Distance(Flat(second.transform.position), Flat(lead.transform.position));
                Assert.True(distance < 12f, "second player is " + distance + " away");
            }
            finally
            {
                Multiplayer.EndMultiplayer();
            }
            // After ending multiplayer and one frame, only the lead remains and its camera covers
            // the whole screen again.
            EngineHost.Frame();
            Assert.Single(Actor_Player.players);
            Assert.Equal(new Rect(0f, 0f, 1f, 1f), lead.GetComponent<Actor_Camera2>().camera.rect);
        }

        [Fact]
        public void Job32_WhenBenAndPlayer2AreDownedTheSharedResetBringsBothBack()
        {
            Scenes.Register();
            EngineHost.Boot(typeof(Multiplayer).Assembly, "Game");
            EngineHost.Seconds(0.5f);
            try
            {
                PressTheCoopRow();

                // A hit downs Ben and one downs player 2 in the same frame: all players are dead, and the shared reset revives both.
                foreach (Actor player in Actor_Player.players)
                    player.GetBehaviour<Actor_HealthAndDeath>().hitboxRoot.Hit(new DamageInfo { amount = 500f, damageTeam = DamageTeam.Enemy });
                EngineHost.Frame();
                Assert.True(Death.allPlayersDead);
                EngineHost.Seconds(4f);
                foreach (Actor player in Actor_Player.players)
                    Assert.Equal(100f, player.GetBehaviour<Actor_HealthAndDeath>().currentHealth, 3);
            }
            finally
            {
                Multiplayer.EndMultiplayer();
            }
        }

        [Fact]
        public void Job32_EachHudTakesItsPlayersHalfAndAWaterRescueMovesOnlyThePlayerInTheWater()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(200f, 1f, 200f));
            GameObject lead = SpawnPlayer(Vector3.zero);
            // Cleared in the finally block so later tests do not inherit this test's second-player
            // prefab.
            GlobalReferences.instance.secondPlayerPrefab = PlayerBuilder.Player("Player 2", Vector3.zero);
            var scalers = new RectTransform[2];
            for (int i = 0; i < 2; i++)
            {
                // Two 1920 by 1080 HUD canvases, one per player index, each with a child Scaler
                // that HUD_Multiplayer resizes within its canvas.
                var hud = new GameObject("HUD" + i, typeof(RectTransform), typeof(Canvas));
                ((RectTransform)hud.transform).sizeDelta = new Vector2(1920f, 1080f);
                PlayerBuilder.Set(hud.AddComponent<HUD>(), "_playerIndex", i);
                scalers[i] = (RectTransform)new GameObject("Scaler", typeof(RectTransform)).transform;
                scalers[i].SetParent(hud.transform);
                var split = scalers[i].gameObject.AddComponent<HUD_Multiplayer>();
                PlayerBuilder.Set(split, "_canvasRect", hud.transform);
                PlayerBuilder.Set(split, "_scaler", scalers[i]);
            }
            try
            {
                EngineHost.Frame();
                // With one player, the second HUD's left edge is offset 10000 units, placing it
                // far outside the 1920-wide canvas.
                Assert.Equal(new Vector2(10000f, 0f), scalers[1].offsetMin);
                Multiplayer.BeginMultiplayer();
                EngineHost.Seconds(0.5f);
                // After multiplayer begins, each scaler gives up 960 units, half the canvas width:
                // HUD 0 keeps the left half and HUD 1 the right.
                Assert.Equal(new Vector2(-960f, 0f), scalers[0].offsetMax);
                Assert.Equal(new Vector2(960f, 0f), scalers[1].offsetMin);

                // The lead wades into water and is brought back to safe ground; the second player stays put.
                Transform second = Actor_Player.players[1].transform;
                Vector3 secondAt = second.position;
                var water = new GameObject("Water");
                water.layer = LayerMask.NameToLayer("Trigger");
                water.transform.position = new Vector3(0f, 0f, 10f);
                // A 4-unit trigger box at z 10 carries both the water and unsafe-land zones; the
                // lead is moved into it and must register as in water after 0.2 seconds.
                water.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
                water.GetComponent<BoxCollider>().isTrigger = true;
                water.AddComponent<WaterZone>();
                water.AddComponent<UnsafeDryLandZone>();
                lead.transform.position = new Vector3(0f, 0f, 10f);
                EngineHost.Seconds(0.2f);
                Assert.True(lead.GetComponent<Actor_Water>().inWater);
                lead.GetComponent<Actor_Water>().ResetToSafety();
                EngineHost.Seconds(1.5f);
                // After the rescue the lead is back near the start, outside the water, while the
                // second player's position has not changed at all.
                Assert.True(lead.transform.position.z < 1f);
                Assert.Equal(secondAt, second.position);
            }
            finally
            {
                Multiplayer.EndMultiplayer();
                GlobalReferences.instance.secondPlayerPrefab = null;
            }
        }
    }
}
