using System;
using System.Collections.Generic;
using System.Reflection;
using FMODUnity;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Input;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PRIDETIX.Tests
{
    /// <summary>Jobs 3 (option rows) and 5 (pause menu): rows step, wrap and flip into Settings.</summary>
    public class MenuTests : EngineTest
    {
        internal static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new ArgumentException(field);
        }

        private static T Row<T>(string id) where T : OptionsElement
        {
            GameObject go = Inactive(typeof(T).Name, typeof(T));
            T row = go.GetComponent<T>();
            Set(row, "_savableValuesId", id);
            return row;
        }

        private static GameObject Ui(string name, Transform parent = null)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent);
            return go;
        }

        /// <summary>The GameMenu scene as it is built: a canvas, three pages side by side and their headers.</summary>
        private static List<RectTransform> BuildGameMenuScene()
        {
            GameObject root = Ui("GameMenu");
            root.SetActive(false);
            var canvasRect = (RectTransform)root.transform;
            canvasRect.sizeDelta = new Vector2(1920, 1080);
            GameMenu menu = root.AddComponent<GameMenu>();
            var pages = new List<GameMenuPage>();
            var pageRects = new List<RectTransform>();
            var headers = new List<RectTransform>();
            var headerTexts = new List<TextMeshProUGUI>();
            for (int i = 0; i < 3; i++)
            {
                GameObject page = Ui("Page" + i, root.transform);
                GameMenuPage gameMenuPage = page.AddComponent<GameMenuPage>();
                Set(gameMenuPage, "_pageParent", page.transform);
                pages.Add(gameMenuPage);
                pageRects.Add((RectTransform)page.transform);
                GameObject header = Ui("Header" + i, root.transform);
                headers.Add((RectTransform)header.transform);
                headerTexts.Add(header.AddComponent<TextMeshProUGUI>());
            }
            Set(menu, "_canvas", root.AddComponent<Canvas>());
            Set(menu, "_canvasTransform", canvasRect);
            Set(menu, "_gameMenuPages", pages);
            Set(menu, "_headerTransforms", headers);
            Set(menu, "_headerSelectionTransform", Ui("Selection", root.transform).transform);
            Set(menu, "_headerTexts", headerTexts);
            Set(menu, "_resumeEvent", ScriptableObject.CreateInstance<GameEventData>());
            Set(menu, "_tabFmodEvent", root.AddComponent<StudioEventEmitter>());
            Set(menu, "_backFmodEvent", root.AddComponent<StudioEventEmitter>());
            Set(menu, "_tutorialRoot", Ui("Tutorial", root.transform));
            Set(menu, "_pagesScaler", root.AddComponent<CanvasScaler>());
            Set(menu, "_headerScaler", root.AddComponent<CanvasScaler>());
            GameObject background = Ui("Background", root.transform);
            Set(menu, "_bgCanvas", background.AddComponent<Canvas>());
            root.SetActive(true);
            return pageRects;
        }

        [Fact]
        public void PauseMenuOpensSlidesBetweenPagesAndResumes()
        {
            EngineHost.Boot(typeof(GameMenu).Assembly, null);
            HudTests.Player(out InputSystem_Menu input);
            List<RectTransform> pages = null;
            EngineHost.RegisterScene("GameMenu", () => pages = BuildGameMenuScene());
            GameObject receiver = Inactive("GameMenuReceiver", typeof(GameMenuReceiver));
            var openMenu = ScriptableObject.CreateInstance<GameEventData>();
            Set(receiver.GetComponent<GameMenuReceiver>(), "_gameEventData", openMenu);
            receiver.SetActive(true);

            openMenu.Invoke();
            openMenu.Invoke();
            EngineHost.Seconds(1f);
            Assert.True(SceneManager.GetSceneByName("GameMenu").isLoaded);
            Assert.True(GameMenu.open);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<GameMenu>());
            Assert.Equal(0f, pages[1].anchoredPosition.x, 1);

            HudTests.Press(input.tabRight);
            EngineHost.Seconds(1f);
            Assert.Equal(0f, pages[2].anchoredPosition.x, 1);
            Assert.Equal(-2880f, pages[1].anchoredPosition.x, 1);
            HudTests.Press(input.tabRight);
            EngineHost.Seconds(1f);
            Assert.Equal(0f, pages[0].anchoredPosition.x, 1);

            HudTests.Press(input.back);
            EngineHost.Seconds(1f);
            Assert.False(SceneManager.GetSceneByName("GameMenu").isLoaded);
            Assert.False(GameMenu.open);
            Assert.False(GameTime.TimeFrozen());
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void RowsStepClampWrapFlipAndReachSettings()
        {
            Settings.brightness = 8;
            var slider = Row<OptionsElement_Brightness>("Brightness");
            var images = new List<Image>();
            for (int i = 0; i < 10; i++) images.Add(new GameObject("Step").AddComponent<Image>());
            Set(slider, "_maxValue", 9);
            Set(slider, "_sliderImages", images);

            var scroller = Row<OptionsElement_Resolution>("Resolution");
            Set(scroller, "_text", new GameObject("Text").AddComponent<TextMeshProUGUI>());

            Screen.SetResolution(1920, 1080, true);
            Settings.rumple = true;
            var toggle = Row<OptionsElement_Rumble>("Rumble");
            var label = new GameObject("Labels");
            var rumbleText = new GameObject("RumbleText");
            rumbleText.transform.SetParent(label.transform);
            Set(toggle, "_rumbleText", rumbleText);
            Set(toggle, "_vibrationText", new GameObject("VibrationText"));
            Set(toggle, "_onText", new GameObject("On").AddComponent<TextMeshProUGUI>());
            Set(toggle, "_offText", new GameObject("Off").AddComponent<TextMeshProUGUI>());

            foreach (OptionsElement row in new OptionsElement[] { slider, scroller, toggle }) row.gameObject.SetActive(true);
            EngineHost.Frame();

            slider.ReceiveRight();
            slider.ReceiveRight();
            Assert.Equal(9, Settings.brightness);
            slider.ReceiveLeft();
            Assert.Equal(8, Settings.brightness);

            scroller.ReceiveRight();
            scroller.ReceiveSelect();
            Assert.Equal(1280, Screen.currentResolution.width);
            scroller.ReceiveLeft();
            var values = new SaveChunk.SavableValues();
            scroller.Save(values);
            Assert.Equal(2, values.GetInt("Resolution"));

            toggle.ReceiveSelect();
            Assert.False(Settings.rumple);
            toggle.ReceiveLeft();
            Assert.True(Settings.rumple);

            slider.Save(values);
            toggle.Save(values);
            Assert.Equal(8, values.GetInt("Brightness"));
            Assert.True(values.GetBool("Rumble"));
        }
    }
}
