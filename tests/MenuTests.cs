/*
 * Drives the game menu scene and its option rows: opening it through game events or the Escape
 * key, sliding its pages, a cash row that grants coins and resumes, rows that step, clamp, wrap
 * and flip settings and save them, and the rumble option gating pad rumble from screen shakes. The
 * menu scene is registered with EngineHost under "GameMenu" so that a GameMenuReceiver listening
 * on an open-menu event can load it. The tests expect the HUD to hide while the menu is open and
 * come back after. Rows are built inactive so their private fields can be set before activation.
 */
using Example;
using System;
using System.Collections.Generic;
using FMODUnity;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Input;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Jobs 3 (option rows), 5 (pause menu) and 34 (cash now): the menu scene, its pages and rows.</summary>
    public class MenuTests : EngineTest
    {
        /// <summary>
        /// Builds a row inactive, named after its type, and sets _savableValuesId, the key its
        /// values are read back under after Save.
        /// </summary>
        private static T Row<T>(string id) where T : OptionsElement
        {
            GameObject go = Inactive(typeof(T).Name, typeof(T));
            T row = go.GetComponent<T>();
            Set(row, "_savableValuesId", id);
            return row;
        }

        /// <summary>
        /// The receiver is activated only after its event is set, so it listens on the given
        /// open-menu event.
        /// </summary>
        private static GameMenuReceiver MenuReceiver(GameEventData openMenu)
        {
            GameObject receiver = Inactive("GameMenuReceiver", typeof(GameMenuReceiver));
            Set(receiver.GetComponent<GameMenuReceiver>(), "_gameEventData", openMenu);
            receiver.SetActive(true);
            return receiver.GetComponent<GameMenuReceiver>();
        }

        [Fact]
        public void DebugRowGrantsCashThenResumes()
        {
            EngineHost.Boot(typeof(GameMenu).Assembly, null);
            HudTests.Player(out InputSystem_Menu input);
            var coinText = new GameObject("CoinText").AddComponent<TextMeshProUGUI>();
            // The coin HUD gets its text, box, save icon and a linear motion curve before use.
            HUD hud = HudTests.Hud<HUD_Coins>(out _, c =>
            {
                Set(c, "_coinText", coinText);
                Set(c, "_coinBox", Scenes.Ui("CoinBox").transform);
                Set(c, "_saveIcon", Scenes.Ui("SaveIcon").transform);
                Set(c, "_motionCurve", AnimationCurve.Linear(0, 0, 1, 1));
            });
            var godRow = Inactive("GodMode", typeof(OptionsElement_GodMode)).GetComponent<OptionsElement_GodMode>();
            Set(godRow, "_onText", new GameObject("On").AddComponent<TextMeshProUGUI>());
            Set(godRow, "_offText", new GameObject("Off").AddComponent<TextMeshProUGUI>());
            var cashRow = Inactive("CashNow", typeof(OptionsElement_CashNow)).GetComponent<OptionsElement_CashNow>();
            // Both rows get a hover object before they activate.
            foreach (OptionsElement row in new OptionsElement[] { godRow, cashRow })
            {
                Set(row, "_hoverObject", new GameObject("Hover"));
                row.gameObject.SetActive(true);
            }
            // The scene is built with the god-mode row first and the cash row second.
            EngineHost.RegisterScene("GameMenu", () => Scenes.GameMenuScene(new List<OptionsElement> { godRow, cashRow }));
            var openMenu = ScriptableObject.CreateInstance<GameEventData>();
            MenuReceiver(openMenu);
            int coinsBefore = Coins.coins;

            // Invoking the event opens the menu; a second later the HUD is expected to be hidden.
            openMenu.Invoke();
            EngineHost.Seconds(1f);
            Assert.False(hud.isActive);
            // The presses switch page, enter the rows, step down from the god-mode row to the cash
            // row and confirm it.
            HudTests.Press(input.tabRight);
            HudTests.Press(input.confirm);
            HudTests.Press(input.moveDown);
            HudTests.Press(input.confirm);
            EngineHost.Seconds(1.5f);

            // The cash row is expected to add 1000000 coins, close the menu, bring the HUD back
            // and refresh the coin text to the new total.
            Assert.Equal(coinsBefore + 1000000, Coins.coins);
            Assert.False(GameMenu.open);
            Assert.True(hud.isActive);
            Assert.Equal(Coins.coins.ToString(), coinText.text);
        }

        [Fact]
        public void PauseInputOpensTheMenuPagesSlideAndBackResumes()
        {
            EngineHost.Boot(typeof(GameMenu).Assembly, null);
            List<RectTransform> pages = null;
            // The page transforms are caught when the scene loads, for the slide checks below.
            EngineHost.RegisterScene("GameMenu", () => pages = Scenes.GameMenuScene());
            var openMenu = ScriptableObject.CreateInstance<GameEventData>();
            MenuReceiver(openMenu);
            // The pause receiver listens on the pause trigger's event, the same one the menu actor
            // fires.
            GameObject pause = Inactive("Pause", typeof(PauseReceiver));
            Set(pause.GetComponent<PauseReceiver>(), "_gameEventData", GlobalReferences.instance.pauseGameTrigger.gameEventData);
            pause.SetActive(true);

            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            Actor_GameMenu gameMenu = player.AddComponent<Actor_GameMenu>();
            var menuTrigger = new GameEventTrigger { gameEventData = openMenu };
            // The "Player" int starts at -1; after Escape it is expected to read 0.
            menuTrigger.ints.Add(new GameEventTrigger.IntIDPair { id = "Player", value = -1 });
            Set(gameMenu, "_pauseGameTrigger", GlobalReferences.instance.pauseGameTrigger);
            Set(gameMenu, "_gameMenuTrigger", menuTrigger);
            player.SetActive(true);
            HUD hud = HudTests.Hud<HUD_PopupController>(out _);
            EngineHost.Seconds(0.5f);

            // Escape is expected to load the menu scene, freeze game time, hide the HUD and show
            // page 1 first.
            Press(KeyCode.Escape);
            EngineHost.Seconds(1f);
            Assert.True(SceneManager.GetSceneByName("GameMenu").isLoaded);
            Assert.Equal(0, menuTrigger.ints[0].value);
            Assert.True(GameTime.TimeFrozen());
            Assert.False(hud.isActive);
            Assert.Equal(0f, pages[1].anchoredPosition.x, 1);

            // Each E slides one page on: page 2 comes in at x 0 while page 1 moves to -2880, and a
            // second E wraps round to page 0.
            Press(KeyCode.E);
            EngineHost.Seconds(1f);
            Assert.Equal(0f, pages[2].anchoredPosition.x, 1);
            Assert.Equal(-2880f, pages[1].anchoredPosition.x, 1);
            Press(KeyCode.E);
            EngineHost.Seconds(1f);
            Assert.Equal(0f, pages[0].anchoredPosition.x, 1);

            // Backspace is expected to unload the scene, close the menu, unfreeze time and bring
            // the HUD back.
            Press(KeyCode.Backspace);
            EngineHost.Seconds(1f);
            Assert.False(SceneManager.GetSceneByName("GameMenu").isLoaded);
            Assert.False(GameMenu.open);
            Assert.False(GameTime.TimeFrozen());
            Assert.True(hud.isActive);
        }

        [Fact]
        public void RowsStepClampWrapFlipAndReachSettings()
        {
            // Brightness starts at 8 against a maximum of 9, with ten step images.
            Settings.brightness = 8;
            var slider = Row<OptionsElement_Brightness>("Brightness");
            var images = new List<Image>();
            for (int i = 0; i < 10; i++) images.Add(new GameObject("Step").AddComponent<Image>());
            Set(slider, "_maxValue", 9);
            Set(slider, "_sliderImages", images);

            var scroller = Row<OptionsElement_Resolution>("Resolution");
            Set(scroller, "_text", new GameObject("Text").AddComponent<TextMeshProUGUI>());

            // The screen starts at 1920 × 1080 and rumple starts on.
            Screen.SetResolution(1920, 1080, true);
            Settings.rumple = true;
            var toggle = Row<OptionsElement_Rumble>("Rumble");
            var label = new GameObject("Labels");
            var rumbleText = new GameObject("RumbleText");
            // The rumble text sits under a parent label object.
            rumbleText.transform.SetParent(label.transform);
            Set(toggle, "_rumbleText", rumbleText);
            Set(toggle, "_vibrationText", new GameObject("VibrationText"));
            Set(toggle, "_onText", new GameObject("On").AddComponent<TextMeshProUGUI>());
            Set(toggle, "_offText", new GameObject("Off").AddComponent<TextMeshProUGUI>());

            foreach (OptionsElement row in new OptionsElement[] { slider, scroller, toggle }) row.gameObject.SetActive(true);
            EngineHost.Frame();

            // Two rights clamp at the maximum: 8 → 9 → 9; one left gives 8.
            slider.ReceiveRight();
            slider.ReceiveRight();
            Assert.Equal(9, Settings.brightness);
            slider.ReceiveLeft();
            Assert.Equal(8, Settings.brightness);

            // Right then select is expected to apply a 1280-wide resolution; after a left, the
            // saved index is expected to be 2.
            scroller.ReceiveRight();
            scroller.ReceiveSelect();
            Assert.Equal(1280, Screen.currentResolution.width);
            scroller.ReceiveLeft();
            var values = new SaveChunk.SavableValues();
            scroller.Save(values);
            Assert.Equal(2, values.GetInt("Resolution"));

            // Select flips rumple off, and left flips it back on.
            toggle.ReceiveSelect();
            Assert.False(Settings.rumple);
            toggle.ReceiveLeft();
            Assert.True(Settings.rumple);

            // Saving writes each row's value under its id: brightness 8, rumble true.
            slider.Save(values);
            toggle.Save(values);
            Assert.Equal(8, values.GetInt("Brightness"));
            Assert.True(values.GetBool("Rumble"));
        }

        /// <summary>A console pad's rumble that counts what it is asked for.</summary>
        private class CountingRumble : PRIDETIX.Common.Platform.PlatformRumble
        {
            /// <summary>
            /// Counts how many times the rumble coroutine has started.
            /// </summary>
            public int rumbles;
            /// <summary>
            /// As an iterator, the body runs, and the count rises, only when the enumerator is
            /// first advanced, not when Rumble is merely called.
            /// </summary>
            public override System.Collections.IEnumerator Rumble(int controller, float power) { rumbles++; yield break; }
        }

        [Fact]
        public void ScreenShakeRumblesThePadOnlyWhileTheRumbleOptionIsOn()
        {
            var pad = new CountingRumble();
            // Platform's static rumble property is set through reflection; the finally block
            // clears it and turns rumple back on for later tests.
            var rumble = typeof(PRIDETIX.Common.Platform.Platform).GetProperty("rumble");
            rumble.SetValue(null, pad);
            try
            {
                GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
                var shake = new GameEventTrigger { gameEventData = ScriptableObject.CreateInstance<GameEventData>() };
                // The shake carries an "Amount" of 1.
                shake.floats.Add(new GameEventTrigger.FloatIDPair { id = "Amount", value = 1f });
                // The player's camera listens on the shake event.
                Set(player.GetComponent<Actor_Camera2>(), "_screenShakeEvent", shake.gameEventData);
                player.SetActive(true);
                EngineHost.Seconds(0.5f);

                // One shake rumbles the pad once; with rumple off, a second shake adds no rumble.
                shake.Trigger(true);
                EngineHost.Frame();
                Assert.Equal(1, pad.rumbles);
                Settings.rumple = false;
                shake.Trigger(true);
                EngineHost.Frame();
                Assert.Equal(1, pad.rumbles);
            }
            finally
            {
                rumble.SetValue(null, null);
                Settings.rumple = true;
            }
        }
    }
}
