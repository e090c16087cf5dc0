/*
 * Drives the game's start-up through EngineHost, from the splash and legal screens to the main
 * menu, a new game, a continued save, quitting from the pause menu and queued scene transitions.
 * Each test calls Boot, advances time with EngineHost.Frame, Frames or Seconds, and sends keys
 * through Press. Assertions then read which scenes are loaded, MainMenu.menuMode and which
 * "Selector" objects exist. _loaded keeps the order in which scenes load, so tests can compare
 * sequences as well as end states.
 */
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;

namespace PRIDETIX.Tests
{
    /// <summary>Jobs 1 and 2: the start, from the splash screen through the main menu.</summary>
    public class StartTests : EngineTest
    {
        /// <summary>
        /// Scene names in load order, filled by the handler that Boot adds. The handler is attached
        /// only after EngineHost.Boot, so the "Splash" scene that Boot loads never appears here;
        /// the first name the splash test sees is CameraFade.
        /// </summary>
        private readonly List<string> _loaded = new List<string>();

        private void Boot()
        {
            Example.Scenes.Register();
            // MainMenu.hasLoaded is a static field, so without this reset its value from an
            // earlier boot in the same process would carry into this one.
            MainMenu.hasLoaded = false;
            EngineHost.Boot(typeof(SplashScreenController).Assembly, "Splash");
            // Each call adds another handler. A test that boots twice therefore records every
            // later load twice, which is why only tests that boot once assert on _loaded.
            SceneManager.sceneLoaded += (scene, mode) => _loaded.Add(scene.name);
        }

        [Fact]
        public void SplashPlaysItsVideosInOrderFadesAndLoadsTheLegalScene()
        {
            // startedEvents is a static list, so it is cleared before booting to leave only the
            // events this splash starts.
            RuntimeManager.startedEvents.Clear();
            Boot();
            VideoPlayer[] players = Object.FindObjectsOfType<VideoPlayer>();
            Assert.Equal(2, players.Length);

            // After one frame, the first video's sound event has started and CameraFade has loaded
            // alongside the splash.
            EngineHost.Frame();
            Assert.Equal(new[] { "event:/Splash/Publisher" }, RuntimeManager.startedEvents);
            Assert.Equal(new List<string> { "CameraFade" }, _loaded);

            // Half a second later, Legal has loaded and Splash has unloaded, while the fade UI
            // instance from CameraFade persists.
            EngineHost.Seconds(0.5f);
            Assert.Equal(new List<string> { "CameraFade", "Legal" }, _loaded);
            Assert.False(SceneManager.GetSceneByName("Splash").isLoaded);
            Assert.NotNull(CameraFadeUI.instance);
        }

        /// <summary>
        /// A menu row counts as selected while an object named after it plus "Selector" exists; for
        /// example, "NewGame" looks for "NewGameSelector".
        /// </summary>
        private static bool Selected(string entry) { return GameObject.Find(entry + "Selector") != null; }

        [Fact]
        public void MainMenuRefusesContinueWithoutASaveAndNewGameReachesTheGameScene()
        {
            Boot();
            // Six seconds covers the splash and legal screens and lands on the title screen.
            EngineHost.Seconds(6f);
            var menu = Object.FindObjectOfType<MainMenu>();
            Assert.Equal(MainMenu.MenuMode.TitleScreen, menu.menuMode);

            Press(KeyCode.Return);
            Assert.Equal(MainMenu.MenuMode.MainMenu, menu.menuMode);
            Assert.True(Selected("NewGame"));
            // Up from New Game wraps to Quit, and Down from Quit returns to New Game. With no
            // save, the Continue row is skipped both ways.
            Press(KeyCode.UpArrow);
            Assert.True(Selected("Quit"));
            Press(KeyCode.DownArrow);
            Assert.False(Selected("Continue"));
            Assert.True(Selected("NewGame"));

            Press(KeyCode.Return);
            // 1.5 seconds lets the cinematic load and the menu unload; the next Return then skips
            // the cinematic into the Game scene.
            EngineHost.Seconds(1.5f);
            Assert.True(SceneManager.GetSceneByName("Cinematic").isLoaded);
            Assert.False(SceneManager.GetSceneByName("MainMenu").isLoaded);
            Press(KeyCode.Return);
            EngineHost.Seconds(1.5f);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void OptionsOpenAndBackspaceLeavesThemAndQuitEndsThePlayer()
        {
            Boot();
            EngineHost.Seconds(6f);
            var menu = Object.FindObjectOfType<MainMenu>();
            Press(KeyCode.Return);
            // Down from New Game reaches the Options row.
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            Assert.Equal(MainMenu.MenuMode.Options, menu.menuMode);
            Assert.True(GameObject.Find("OptionsMenuCanvas") != null);

            Press(KeyCode.Backspace);
            Assert.Equal(MainMenu.MenuMode.MainMenu, menu.menuMode);
            // Two presses of Up go from Options to New Game and then wrap to Quit, skipping
            // Continue again.
            Press(KeyCode.UpArrow);
            Press(KeyCode.UpArrow);
            Assert.True(Selected("Quit"));
            Press(KeyCode.Return);
            // Choosing Quit only sets EngineHost.quitRequested, which the test reads in place of
            // the player closing.
            Assert.True(EngineHost.quitRequested);
        }

        [Fact]
        public void ContinueWithASaveLoadsTheGameFromTheSlot()
        {
            // A New Game saved, then a restart.
            Boot();
            EngineHost.Seconds(6f);
            Press(KeyCode.Return);
            Press(KeyCode.Return);
            EngineHost.Seconds(1.5f);
            Press(KeyCode.Return);
            EngineHost.Seconds(1.5f);
            Saving.SaveActiveSlot();
            // Booting again without an engine reset keeps the slot saved on the previous line,
            // while the menu starts over.
            Boot();
            EngineHost.Seconds(6f);
            Press(KeyCode.Return);
            // Once a save exists, the main menu opens on Continue rather than New Game.
            Assert.True(Selected("Continue"));

            Press(KeyCode.Return);
            EngineHost.Seconds(1.5f);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            // After the load, loadFromSlot is false again, while the slot's chunk still exists and
            // the player's save data has been applied.
            Assert.False(LoadSlotReceiver.loadFromSlot);
            Assert.True(PRIDETIX.Common.Platform.Platform.serialization.ChunkExists(LoadSlotReceiver.chunkName));
            Assert.True(Actor_Saving.hasLoadedSaveData);
        }

        [Fact]
        public void QuitRowOfThePauseMenuLandsOnTheMainMenuWithContinueOffered()
        {
            // New Game, the intro skipped, and play until the autosave 45 seconds in.
            Boot();
            EngineHost.Seconds(6f);
            Press(KeyCode.Return);
            Press(KeyCode.Return);
            EngineHost.Seconds(1.5f);
            Press(KeyCode.Return);
            // 46 seconds runs one second past the 45-second autosave, which is what later makes
            // the menu offer Continue.
            EngineHost.Seconds(46f);

            // Pause, tab to the options page and down to the quit subpage; entering it quits.
            Press(KeyCode.Escape);
            EngineHost.Seconds(1f);
            Press(KeyCode.E);
            // Four Downs from the options page's first row reach the quit subpage, the same path
            // PressPauseOptionsRow(4, …) takes before pressing a row.
            for (int i = 0; i < 4; i++) Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            EngineHost.Seconds(2f);

            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.False(SceneManager.GetSceneByName("Game").isLoaded);
            Assert.False(SceneManager.GetSceneByName("GameMenu").isLoaded);
            Assert.False(SceneManager.GetSceneByName("Overworld").isLoaded);
            // The menu comes back in MainMenu mode, not on the title screen.
            Assert.Equal(MainMenu.MenuMode.MainMenu, Object.FindObjectOfType<MainMenu>().menuMode);
            Assert.True(Selected("Continue"));
        }

        [Fact]
        public void TransitionsRunOneAfterAnotherAndSetTheActiveScene()
        {
            Boot();
            SceneTransition.Transition(new SceneTransitionRequest { loadScenes = new List<string> { "A" }, activeSceneName = "A" });
            // The second request is made while the first is still running, and transitioning stays
            // true until both are done.
            SceneTransition.Transition(new SceneTransitionRequest { loadScenes = new List<string> { "B" }, unloadScenes = new List<string> { "A" } });
            Assert.True(SceneTransition.transitioning);

            EngineHost.Frames(10);
            Assert.False(SceneTransition.transitioning);
            // A is recorded as loaded and then found unloaded by the second request, so the two
            // requests ran one after the other rather than the second replacing the first.
            Assert.Contains("A", _loaded);
            Assert.True(SceneManager.GetSceneByName("B").isLoaded);
            Assert.False(SceneManager.GetSceneByName("A").isLoaded);
        }
    }
}
