using System;
using System.Collections.Generic;
using System.Reflection;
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
