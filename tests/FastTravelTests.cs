using PRIDETIX.Common.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PRIDETIX.Tests.MenuTests;

namespace PRIDETIX.Tests
{
    /// <summary>Job 6, the part that stands without the teleport: only unlocked map pins show and can be reached.</summary>
    public class FastTravelTests : EngineTest
    {
        private static GameMenu_FastTravelLocation Pin(string name)
        {
            GameObject go = Inactive(name, typeof(GameMenu_FastTravelLocation));
            var pin = go.GetComponent<GameMenu_FastTravelLocation>();
            var posData = ScriptableObject.CreateInstance<PositionData>();
            posData.name = name;
            pin.posData = posData;
            pin.pin = new GameObject("Pin").AddComponent<Image>();
            var text = new GameObject("Text", typeof(RectTransform));
            text.AddComponent<CanvasGroup>();
            pin.text = text.AddComponent<TextMeshProUGUI>();
            return pin;
        }

        [Fact]
        public void OnlyUnlockedPinsShowAndNavigationSkipsLockedOnes()
        {
            CustomValues.ClearAllValues();
            CustomValues.SetCustomValue("FastTravel.Plaza", 1);
            CustomValues.SetCustomValue("FastTravel.Docks", 1);
            GameMenu_FastTravelLocation plaza = Pin("Plaza"), park = Pin("Park"), docks = Pin("Docks");
            plaza.nav.right = park;
            park.nav.right = docks;
            docks.nav.left = park;
            park.nav.left = plaza;

            foreach (var pin in new[] { plaza, park, docks }) pin.gameObject.SetActive(true);

            Assert.True(plaza.gameObject.activeSelf);
            Assert.False(park.gameObject.activeSelf);
            Assert.Same(docks, plaza.nav.GetLocation(TravelNav.Direction.right));
            Assert.Same(plaza, docks.nav.GetLocation(TravelNav.Direction.left));
            Assert.Null(plaza.nav.GetLocation(TravelNav.Direction.up));

            plaza.Select(null);
            EngineHost.Seconds(0.5f);
            Assert.Equal(1f, plaza.text.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(-10f, plaza.text.rectTransform.anchoredPosition.y, 3);
            CustomValues.ClearAllValues();
        }
    }
}
