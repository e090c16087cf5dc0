using System;
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using UnityEngine;
using Xunit;

namespace PRIDETIX.Tests
{
    /// <summary>Base of tests that run on the stand-in engine: a clean engine before and after each test.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected EngineTest()
        {
            EngineHost.Reset();
            Example.Program.PhysicsSettings();
            // The game's static state (inventory, collectables, missions...) clears as on quitting to the menu.
            Quitting.QuitToMenu();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        /// <summary>Fails the test on any exception the game logged that the test did not expect.</summary>
        public virtual void Dispose()
        {
            var unexpected = new List<Exception>(EngineHost.exceptions);
            unexpected.RemoveAll(e => _expected.Exists(t => t.IsInstanceOfType(e)));
            EngineHost.Reset();
            Assert.Empty(unexpected);
        }

        private readonly List<Type> _expected = new List<Type>();
        /// <summary>The test expects the game to log exceptions of this type.</summary>
        protected void Expect<T>() where T : Exception { _expected.Add(typeof(T)); }

        /// <summary>An inactive object with the given components, so fields can be set before Awake;
        /// SetActive(true) then wakes it as a scene would.</summary>
        protected static GameObject Inactive(string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>Holds the key for one frame, then lets two frames pass.</summary>
        protected static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            EngineHost.Frame();
            Input.SetKey(key, false);
            EngineHost.Frames(2);
        }

        /// <summary>In the Game scene: pause, tab to the options page, into the subpage that many rows down, press the row that many
        /// rows down in it; then close the subpage and the menu.</summary>
        protected static void PressPauseOptionsRow(int subpage, int row)
        {
            Press(KeyCode.Escape);
            EngineHost.Seconds(1f);
            Press(KeyCode.E);
            for (int i = 0; i < subpage; i++) Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            for (int i = 0; i < row; i++) Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            Press(KeyCode.Backspace);
            Press(KeyCode.Backspace);
            EngineHost.Seconds(1f);
        }

        /// <summary>The player prefab's Actor_Transformation with the given aliens: the first alien is Ben's.</summary>
        protected static Actor_Transformation AddTransformation(GameObject player, params AlienData[] aliens)
        {
            var transformation = player.GetComponent<Actor_Transformation>();
            Example.PlayerBuilder.Set(transformation, "_benAlien", aliens[0]);
            Example.PlayerBuilder.Set(transformation, "_aliens", new List<AlienData>(aliens));
            return transformation;
        }
    }
}
