/*
 * Checks debug features through simulated input and time: flying on the backquote key, the
 * god-mode and camera-mode option rows, and the camera-mode row reached through the pause menu of
 * the booted Game scene. Rows are toggled by calling ReceiveSelect directly, and the second call
 * in each test is expected to undo the first. Shared statics are reset or checked back at their
 * normal values so later tests are not affected.
 */
using Example;
using UnityEngine;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Job 34: debug fly, and the trailer camera tools that the camera-mode row spawns.</summary>
    public class DebugTests : EngineTest
    {
        [Fact]
        public void DebugFlyRisesOnJumpAndExitFallsBack()
        {
            // A 40 by 40 ground lets the player settle for 0.5 s, which gives the grounded height
            // used as the reference.
            PlayerBuilder.Ground(Vector3.zero, new Vector3(40f, 1f, 40f));
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            player.SetActive(true);
            EngineHost.Seconds(0.5f);
            float groundY = player.transform.position.y;

            // Backquote turns flying on; holding Space for 0.5 s must lift the player more than 10
            // units, and after release the height must hold to two decimals.
            Press(KeyCode.BackQuote);
            Input.SetKey(KeyCode.Space, true);
            EngineHost.Seconds(0.5f);
            Input.SetKey(KeyCode.Space, false);
            EngineHost.Frames(2);
            float flownY = player.transform.position.y;
            Assert.True(flownY > groundY + 10f);
            EngineHost.Seconds(0.5f);
            Assert.Equal(flownY, player.transform.position.y, 2);

            // A second backquote ends flying, and 5 s is expected to be enough to fall back to the
            // ground height within one decimal.
            Press(KeyCode.BackQuote);
            EngineHost.Seconds(5f);
            Assert.Equal(groundY, player.transform.position.y, 1);
        }

        [Fact]
        public void GodModeRowStopsDamageToThePlayer()
        {
            // The static flag outlives each test, so it is reset first.
            Cheats.onePunchManMode = false;
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            Actor_HealthAndDeath health = HudTests.AddHealth(player);
            player.SetActive(true);
            var row = Inactive("GodMode", typeof(OptionsElement_GodMode)).GetComponent<OptionsElement_GodMode>();
            Set(row, "_onText", new GameObject("On").AddComponent<TMPro.TextMeshProUGUI>());
            Set(row, "_offText", new GameObject("Off").AddComponent<TMPro.TextMeshProUGUI>());
            row.gameObject.SetActive(true);
            EngineHost.Seconds(0.5f);

            // The first select turns god mode on, and a 30-point hit leaves the 100 from AddHealth
            // untouched; the second select turns it off, and after a second the same hit drops
            // health to 70.
            row.ReceiveSelect();
            health.hitboxRoot.Hit(new DamageInfo { amount = 30f, damageTeam = DamageTeam.Enemy });
            Assert.Equal(100f, health.currentHealth, 3);

            row.ReceiveSelect();
            EngineHost.Seconds(1f);
            health.hitboxRoot.Hit(new DamageInfo { amount = 30f, damageTeam = DamageTeam.Enemy });
            Assert.Equal(70f, health.currentHealth, 3);
        }

        [Fact]
        public void CameraModeRowSpawnsTrailerToolsThatChangeTimeAndHideTheHud()
        {
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            player.AddComponent<Actor_Debug>();
            player.SetActive(true);
            HUD hud = HudTests.Hud<HUD_PopupController>(out _);
            // Two timescales with matching timesteps: RightArrow is expected to move from 1 to
            // 0.25, and turning the tools off restores 1.
            GameObject prefab = HudTests.Prefab("TrailerTools", typeof(Camera_TrailerTools), typeof(Camera));
            var tools = prefab.GetComponent<Camera_TrailerTools>();
            Set(tools, "_camera", prefab.GetComponent<Camera>());
            foreach (string rotator in new[] { "_pivot", "_yawRotator", "_pitchRotator", "_rollRotator" })
                Set(tools, rotator, new GameObject(rotator).transform);
            Set(tools, "_timescales", new[] { 1f, 0.25f });
            Set(tools, "_timesteps", new[] { 0.02f, 0.005f });
            // The test's prefab is stored on the shared GlobalReferences instance, where the row
            // is expected to find it.
            GlobalReferences.instance.trailerToolsPrefab = prefab;
            var row = Inactive("CameraMode", typeof(OptionsElement_CameraMode)).GetComponent<OptionsElement_CameraMode>();
            Set(row, "_onText", new GameObject("On").AddComponent<TMPro.TextMeshProUGUI>());
            Set(row, "_offText", new GameObject("Off").AddComponent<TMPro.TextMeshProUGUI>());
            row.gameObject.SetActive(true);
            EngineHost.Seconds(0.5f);

            row.ReceiveSelect();
            EngineHost.Frame();
            Assert.True(Camera_TrailerTools.trailerToolsEnabled);
            Press(KeyCode.RightArrow);
            Assert.Equal(0.25f, Time.timeScale);
            // While the tools are on, U hides the HUD and disables the player's debug component.
            Press(KeyCode.U);
            Assert.False(hud.isActive);
            Assert.False(player.GetComponent<Actor_Debug>().enabled);

            row.ReceiveSelect();
            EngineHost.Frame();
            Assert.False(Camera_TrailerTools.trailerToolsEnabled);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void CameraModeRowOnThePauseMenusDebugSubpageBringsUpTheGameScenesTrailerCamera()
        {
            // Registers the scenes and boots Game, so this test goes through the scene's own pause
            // menu instead of a hand-built row.
            Scenes.Register();
            EngineHost.Boot(typeof(Camera_TrailerTools).Assembly, "Game");
            EngineHost.Seconds(0.5f);

            // Pause, tab to the options page, down past the settings and quit subpages to the debug one, to its camera-mode row.
            PressPauseOptionsRow(5, 4);

            Assert.True(Camera_TrailerTools.trailerToolsEnabled);
            // The tools' child camera must be active in the hierarchy, not merely present.
            Assert.True(Object.FindObjectOfType<Camera_TrailerTools>().GetComponentInChildren<Camera>().gameObject.activeInHierarchy);
        }
    }
}
