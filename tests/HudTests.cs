/*
 * Builds HUD canvases, players and prefabs by hand, then checks the alien health display, the
 * letterbox, choice popups and full-screen prompts against simulated frames, seconds and button
 * presses. The helpers are internal so other test classes reuse them: Player gives a lead player
 * with menu input, Prefab makes templates that stay asleep, Hud wakes a canvas holding one
 * element, and AddHealth delays recharge so damage stays visible. The popup and prompt tests
 * expect GameTime.TimeFrozen to be set while one is open and cleared once it closes.
 */
using Example;
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Input;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Job 27: the player HUD and its letterbox, popups and full-screen prompts.</summary>
    public class HudTests : EngineTest
    {
        /// <summary>A lead player whose menu buttons the test presses.</summary>
        internal static Actor Player(out InputSystem_Menu menu)
        {
            // All input parts go on one object, and Actor_Input is wired to both input systems by
            // field before activation.
            GameObject go = Inactive("Player", typeof(Actor), typeof(Actor_Player), typeof(Actor_Input), typeof(InputSystem_Character), typeof(InputSystem_Menu));
            menu = go.GetComponent<InputSystem_Menu>();
            Set(go.GetComponent<Actor_Input>(), "_inputSystem_Menu", menu);
            Set(go.GetComponent<Actor_Input>(), "_inputSystem_Character", go.GetComponent<InputSystem_Character>());
            go.SetActive(true);
            // One frame is run so the player has started before it is returned.
            EngineHost.Frame();
            return go.GetComponent<Actor>();
        }

        /// <summary>A prefab: active itself under an inactive holder, so it never wakes but its clones do.</summary>
        internal static GameObject Prefab(string name, params System.Type[] components)
        {
            var holder = new GameObject("Prefabs");
            // With the holder inactive, the child is inactive in the hierarchy although active
            // itself; Instantiate of the child makes a root copy that is active and does wake.
            holder.SetActive(false);
            var go = new GameObject(name);
            go.transform.SetParent(holder.transform);
            foreach (System.Type t in components) go.AddComponent(t);
            return go;
        }

        internal static void Press(InputButton button)
        {
            // The button is down for exactly one frame and then released, so a single press is
            // seen.
            button.UpdateButton(true);
            EngineHost.Frame();
            button.UpdateButton(false);
        }

        /// <summary>A player HUD canvas holding one element of type T, woken as its scene would.</summary>
        internal static HUD Hud<T>(out T element, System.Action<T> setup = null) where T : HUD_Element
        {
            GameObject go = Inactive("HUD", typeof(Canvas), typeof(HUD));
            // The canvas reference and any setup of the element are applied before activation, so
            // the HUD wakes with everything in place.
            Set(go.GetComponent<HUD>(), "_canvas", go.GetComponent<Canvas>());
            var child = new GameObject(typeof(T).Name);
            child.transform.SetParent(go.transform);
            element = child.AddComponent<T>();
            setup?.Invoke(element);
            go.SetActive(true);
            return go.GetComponent<HUD>();
        }

        /// <summary>The player's own 100 health, recharging only after 100 s.</summary>
        internal static Actor_HealthAndDeath AddHealth(GameObject player)
        {
            var health = player.GetComponent<Actor_HealthAndDeath>();
            // Recharge waits 100 s, longer than any of these tests run, so health lost to a hit
            // stays lost during the checks.
            Set(health, "_rechargeWaitTime", 100f);
            return health;
        }

        private static Transform Rect(string name) { return new GameObject(name, typeof(RectTransform)).transform; }

        [Fact]
        public void AlienHudShowsCurrentFormAndHealth()
        {
            // The alien form needs a Transformation prefab linked both ways to its data before the
            // player is given it.
            PlayerBuilder.Ground(Vector3.zero, new Vector3(40f, 1f, 40f));
            GameObject player = PlayerBuilder.Player("Player", Vector3.zero);
            AlienData alien = ScriptableObject.CreateInstance<AlienData>();
            alien.icon = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
            GameObject form = new GameObject("Form");
            form.AddComponent<Transformation>().alienData = alien;
            alien.transformationPrefab = form;
            AddTransformation(player, alien);
            Actor_HealthAndDeath health = AddHealth(player);
            player.SetActive(true);

            Image portrait = new GameObject("Portrait").AddComponent<Image>();
            var mask = (RectTransform)Rect("Mask");
            Hud<HUD_Alien>(out _, a =>
            {
                Set(a, "_alienBox", new GameObject("Box"));
                Set(a, "_alienImage", portrait);
                foreach (string image in new[] { "_favoriteLeftImage", "_favoriteRightImage", "_favoriteUpImage", "_favoriteDownImage", "_ablityLeftImage", "_abilityRightImage", "_leftAbilityTriggerImage", "_rightAbilityTriggerImage" })
                    Set(a, image, new GameObject(image).AddComponent<Image>());
                Set(a, "_hpBarParent", Rect("Bar"));
                Set(a, "_hpBarMask", mask);
                Set(a, "_hpBar", Rect("Fill"));
                Set(a, "_barBubblesTransform", Rect("Bubbles"));
                Set(a, "_edgeBubblesParticles", new GameObject("Edge").AddComponent<ParticleSystem>());
                Set(a, "_barBubbleParticles", new GameObject("Bar").AddComponent<ParticleSystem>());
            });
            EngineHost.Seconds(0.5f);
            Assert.Same(alien.icon, portrait.sprite);
            // At full health the mask sits at x = -38; losing 50 of 100 health moves it by 73.75,
            // to -111.75.
            Assert.Equal(-38f, mask.anchoredPosition.x, 2);

            health.hitboxRoot.Hit(new DamageInfo { amount = 50f, damageTeam = DamageTeam.Enemy });
            EngineHost.Frame();
            Assert.Equal(-111.75f, mask.anchoredPosition.x, 2);
        }

        [Fact]
        public void LetterboxEventSetsCutsceneFlagAndFillsBars()
        {
            Actor player = Player(out _);
            HUD hud = Hud(out HUD_Letterbox letterbox);
            var top = new GameObject("Top").AddComponent<Image>();
            Set(letterbox, "_topBar", top);
            Set(letterbox, "_bottomBar", new GameObject("Bottom").AddComponent<Image>());
            EngineHost.Frame();
            // The HUD is expected under the lead player in HUD.playerHUDs, and GetElement is
            // expected to find the letterbox among its children.
            Assert.Same(hud, HUD.playerHUDs[player]);
            Assert.Same(letterbox, hud.GetElement<HUD_Letterbox>());

            // The same trigger is fired again with its Enable flag flipped to false to turn the
            // bars off.
            var trigger = new GameEventTrigger { gameEventData = GlobalReferences.instance.letterboxEvent };
            trigger.bools.Add(new GameEventTrigger.BoolIDPair { id = "Enable", value = true });
            trigger.Trigger();
            EngineHost.Seconds(1f);
            // After 1 s with Enable true, the top bar is fully filled and the cutscene flag is
            // set; after 1 s with false, the bar is back at 0 and the flag is cleared.
            Assert.True(Cutscenes.inCutscene);
            Assert.Equal(1f, top.fillAmount);

            trigger.bools[0].value = false;
            trigger.Trigger();
            EngineHost.Seconds(1f);
            Assert.False(Cutscenes.inCutscene);
            Assert.Equal(0f, top.fillAmount);
        }

        /// <summary>A HUD popup controller that opens a yes/no popup on the returned event.</summary>
        private static GameEventData PopupSetup(out HUD_PopupController controller, out InputSystem_Menu menu, List<string> chosen)
        {
            // A yes is observed through a separate channel whose listener writes "yes" into the
            // caller's list.
            Player(out menu);
            var open = ScriptableObject.CreateInstance<GameEventData>();
            var yes = ScriptableObject.CreateInstance<GameEventData>();
            yes.AddListener(info => chosen.Add("yes"));

            GameObject prefab = Prefab("Popup", typeof(HUD_ChoicePopup));
            Set(prefab.GetComponent<HUD_ChoicePopup>(), "_eventsOnYes", new List<GameEventTrigger> { new GameEventTrigger { gameEventData = yes } });
            // The controller maps the open channel to the popup prefab.
            Hud(out controller, c => Set(c, "_popups", new List<HUD_PopupController.Popup> { new HUD_PopupController.Popup { popupEvent = open, popupPrefab = prefab } }));
            EngineHost.Frame();
            return open;
        }

        [Fact]
        public void ChoicePopupFreezesTimeAndRunsChosenEvents()
        {
            var chosen = new List<string>();
            GameEventData open = PopupSetup(out HUD_PopupController controller, out InputSystem_Menu menu, chosen);

            // Two opens still yield one popup, so a second open while one is present does not
            // stack.
            open.Invoke();
            open.Invoke();
            Assert.True(controller.popupPresent);
            Assert.True(GameTime.TimeFrozen());
            Assert.Single(Object.FindObjectsOfType<HUD_ChoicePopup>());

            // The confirm pressed at once is ignored; after 0.4 s the next confirm chooses yes and
            // the third adds nothing, so one "yes" is recorded.
            Press(menu.confirm);
            Assert.Empty(chosen);
            EngineHost.Seconds(0.4f);
            Press(menu.confirm);
            Press(menu.confirm);
            Assert.Equal(new[] { "yes" }, chosen);

            // After 0.6 s the popup is gone, HUD.currentPopup reads as null through Unity
            // equality, and time runs again.
            EngineHost.Seconds(0.6f);
            Assert.False(controller.popupPresent);
            Assert.True(HUD.currentPopup == null);
            Assert.False(GameTime.TimeFrozen());
        }

        [Fact]
        public void PopupTakesNoAnswerWhilePlatformIsSuspended()
        {
            PRIDETIX.Common.Platform.Platform.Initialize();
            var chosen = new List<string>();
            GameEventData open = PopupSetup(out HUD_PopupController controller, out InputSystem_Menu menu, chosen);
            open.Invoke();
            EngineHost.Seconds(0.4f);

            // A confirm pressed while the platform is suspended chooses nothing; after resuming,
            // the next press does.
            PRIDETIX.Common.Platform.Platform.suspension.SuspendTest();
            Press(menu.confirm);
            Assert.Empty(chosen);

            PRIDETIX.Common.Platform.Platform.suspension.ResumeTest();
            Press(menu.confirm);
            Assert.Equal(new[] { "yes" }, chosen);
        }

        [Fact]
        public void FullScreenPromptPausesUntilConfirmed()
        {
            Player(out InputSystem_Menu menu);
            // The receiver is bound to the channel of pauseGameTrigger, the same trigger the
            // prompt is given, so the prompt's pause reaches it.
            GameObject pause = Inactive("Pause", typeof(PauseReceiver));
            Set(pause.GetComponent<PauseReceiver>(), "_gameEventData", GlobalReferences.instance.pauseGameTrigger.gameEventData);
            pause.SetActive(true);
            GameObject prefab = Prefab("Prompt", typeof(Animator), typeof(FullScreenPromptUI));
            var ui = prefab.GetComponent<FullScreenPromptUI>();
            Set(ui, "_pauseTrigger", GlobalReferences.instance.pauseGameTrigger);
            Set(ui, "_unpauseTrigger", GlobalReferences.instance.unpauseGameTrigger);
            Set(ui, "_uiAnimator", prefab.GetComponent<Animator>());
            Set(ui, "_titleText", new GameObject("Title").AddComponent<TextMeshProUGUI>());
            Set(ui, "_textText", new GameObject("Text").AddComponent<TextMeshProUGUI>());
            GlobalReferences.instance.fullScreenPromptUIPrefab = prefab;

            // players[0] is expected to be the player made at the start of this test.
            FullScreenPromptUI.OpenUI(Actor_Player.players[0], "Tip", "Press to go on");
            EngineHost.Frame();
            Assert.True(GameTime.TimeFrozen());

            // Time stays frozen after a second without input; a confirm then closes the prompt,
            // and 0.6 s later time runs and no prompt remains.
            EngineHost.Seconds(1f);
            Assert.True(GameTime.TimeFrozen());
            Press(menu.confirm);
            EngineHost.Seconds(0.6f);
            Assert.False(GameTime.TimeFrozen());
            Assert.Empty(Object.FindObjectsOfType<FullScreenPromptUI>());
        }
    }
}
