using Example;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Job 6: only unlocked map pins show and can be reached; confirming one moves the players there.</summary>
    public class FastTravelTests : EngineTest
    {
        /// <summary>
        /// Gives the pin its own PositionData named like the pin, a pin Image and a text with a
        /// CanvasGroup, because the last test reads that CanvasGroup's alpha and the text's
        /// anchored position; the caller wires navigation and then activates it.
        /// </summary>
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
        public void ConfirmingAnUnlockedPinMovesThePlayerThere()
        {
            Example.Scenes.Register();
            EngineHost.Boot(typeof(GameMenu_FastTravel).Assembly, null);
            // Loaded alongside the current scene rather than replacing it.
            SceneManager.LoadScene("CameraFade", LoadSceneMode.Additive);
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            player.SetActive(true);
            PlayerBuilder.Ground(Vector3.zero, new Vector3(400f, 1f, 400f));
            CustomValues.ClearAllValues();
            CustomValues.SetCustomValue("FastTravel.Plaza", 1);
            CustomValues.SetCustomValue("FastTravel.Docks", 1);
            CustomValues.SetCustomValue("FastTravel.location", 0);
            // Registers a builder for the menu scene, so its pins and GameMenu_FastTravel exist
            // only once the open event loads that scene; Park has no custom value and stays
            // locked.
            EngineHost.RegisterScene("FastTravelMenu", () =>
            {
                GameMenu_FastTravelLocation plaza = Pin("Plaza"), park = Pin("Park"), docks = Pin("Docks");
                // Only Docks gets a position, so landing at x 50, z 20 proves Docks was the pin
                // confirmed.
                docks.posData.position = new Vector3(50f, 0.5f, 20f);
                // Only right links are set: Right from Plaza passes over locked Park to Docks, as
                // the last test checks directly.
                plaza.nav.right = park;
                park.nav.right = docks;
                GameObject map = Inactive("FastTravelMenu", typeof(GameMenu_FastTravel));
                // The accept trigger raises the global accept-fast-travel event, the same event
                // confirming a pin is expected to set off.
                var acceptTrigger = new PRIDETIX.Common.GameEvents.GameEventTrigger { gameEventData = GlobalReferences.instance.acceptFastTravelEvent };
                Set(map.GetComponent<GameMenu_FastTravel>(), "_pins", new[] { plaza, park, docks });
                Set(map.GetComponent<GameMenu_FastTravel>(), "_acceptTriggers", new List<PRIDETIX.Common.GameEvents.GameEventTrigger> { acceptTrigger });
                foreach (var pin in new[] { plaza, park, docks }) pin.gameObject.SetActive(true);
                map.SetActive(true);
            });
            EngineHost.Frames(5);

            GlobalReferences.instance.openFastTravelEvent.Invoke();
            EngineHost.Seconds(0.5f);
            Assert.True(SceneManager.GetSceneByName("FastTravelMenu").isLoaded);
            Press(KeyCode.RightArrow);
            Press(KeyCode.Return);
            // Leaves time for the move and the menu's unload to finish before anything is checked.
            EngineHost.Seconds(6f);

            Assert.False(SceneManager.GetSceneByName("FastTravelMenu").isLoaded);
            // Checked to one decimal place; y is left out because the player stands on the ground.
            Assert.Equal(50f, player.transform.position.x, 1);
            Assert.Equal(20f, player.transform.position.z, 1);
            CustomValues.ClearAllValues();
        }

        [Fact]
        public void TheRustBucketOpensTheMapAndRightHighlightsTheNextMarkerToTheRight()
        {
            PlayerBuilder.Ground(Vector3.zero, new Vector3(40f, 1f, 40f));
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            player.SetActive(true);
            // World z maps to map x as -z: these points sit at map x -6, 0 and 6.
            foreach (float z in new[] { 50f, 0f, -50f }) new GameObject("Point").AddComponent<FastTravelPoint>().transform.position = new Vector3(0f, 0f, z);
            GameObject map = HudTests.Prefab("FastTravelMap", typeof(FastTravelUI));
            GameObject marker = new GameObject("Marker", typeof(RectTransform), typeof(Image), typeof(FastTravelPointUI));
            marker.transform.SetParent(map.transform.parent);
            Set(marker.GetComponent<FastTravelPointUI>(), "_image", marker.GetComponent<Image>());
            Set(marker.GetComponent<FastTravelPointUI>(), "_hoveringColor", Color.red);
            Set(marker.GetComponent<FastTravelPointUI>(), "_notHoveringColor", Color.white);
            Set(map.GetComponent<FastTravelUI>(), "_fastTravelPointPrefab", marker);
            Set(map.GetComponent<FastTravelUI>(), "_fastTravelPointsParent", new GameObject("Markers").transform);
            GlobalReferences.instance.fastTravelUIPrefab = map;
            GameObject bucket = Inactive("RustBucket", typeof(Interactable_RustBucket), typeof(BoxCollider));
            bucket.GetComponent<BoxCollider>().isTrigger = true;
            Set(bucket.GetComponent<Interactable_RustBucket>(), "_interactableData", ScriptableObject.CreateInstance<InteractableData>());
            bucket.SetActive(true);
            EngineHost.Frames(2);

            Press(KeyCode.E);
            Press(KeyCode.RightArrow);
            // The hovered marker is the one whose Image took the red _hoveringColor; every other
            // marker stays white.
            FastTravelPointUI hovered = System.Array.Find(Object.FindObjectsOfType<FastTravelPointUI>(), m => m.GetComponent<Image>().color == Color.red);
            // Expects the marker at map x 0, which belongs to the point at world z 0.
            Assert.Equal(0f, hovered.GetComponent<RectTransform>().anchoredPosition.x, 3);

            // Backspace closes the map, and no FastTravelUI may remain.
            Press(KeyCode.Backspace);
            Assert.Empty(Object.FindObjectsOfType<FastTravelUI>());
        }

        [Fact]
        public void DestroyingOnePointKeepsTheOthersOnTheMap()
        {
            var kept = new GameObject("Kept").AddComponent<FastTravelPoint>();
            var gone = new GameObject("Gone").AddComponent<FastTravelPoint>();
            EngineHost.Frame();

            // Destroy takes effect at the end of the frame, so the next frame is needed before the
            // list is checked.
            Object.Destroy(gone.gameObject);
            EngineHost.Frame();

            // Removing one point from the static fastTravelPoints list must leave the other in it.
            Assert.Contains(kept, FastTravelPoint.fastTravelPoints);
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
            // Park has no unlock value, so it turns itself off when activated.
            Assert.False(park.gameObject.activeSelf);
            // GetLocation follows the right links past the locked Park; Up has no link and gives
            // null.
            Assert.Same(docks, plaza.nav.GetLocation(TravelNav.Direction.right));
            Assert.Same(plaza, docks.nav.GetLocation(TravelNav.Direction.left));
            Assert.Null(plaza.nav.GetLocation(TravelNav.Direction.up));

            // Selecting with no previous pin; after half a second the text is fully shown and has
            // moved to y -10, checked to three decimal places.
            plaza.Select(null);
            EngineHost.Seconds(0.5f);
            Assert.Equal(1f, plaza.text.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(-10f, plaza.text.rectTransform.anchoredPosition.y, 3);
            CustomValues.ClearAllValues();
        }
    }
}
