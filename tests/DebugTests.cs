using UnityEngine;
using Xunit;

namespace PRIDETIX.Tests
{
    /// <summary>Job 34: debug fly lifts the player off gravity's hold and lets it fall again on exit.</summary>
    public class DebugTests : EngineTest
    {
        private static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            EngineHost.Frame();
            Input.SetKey(key, false);
            EngineHost.Frames(2);
        }

        [Fact]
        public void DebugFlyRisesOnJumpAndExitFallsBack()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(40f, 1f, 40f));
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            player.AddComponent<Actor_DebugFly>();
            player.SetActive(true);
            EngineHost.Seconds(0.5f);
            float groundY = player.transform.position.y;

            Press(KeyCode.BackQuote);
            Input.SetKey(KeyCode.Space, true);
            EngineHost.Seconds(0.5f);
            Input.SetKey(KeyCode.Space, false);
            EngineHost.Frames(2);
            float flownY = player.transform.position.y;
            Assert.True(flownY > groundY + 10f);
            EngineHost.Seconds(0.5f);
            Assert.Equal(flownY, player.transform.position.y, 2);

            Press(KeyCode.BackQuote);
            EngineHost.Seconds(5f);
            Assert.Equal(groundY, player.transform.position.y, 1);
        }
    }
}
