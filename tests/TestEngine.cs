using System;
using UnityEngine;

namespace PRIDETIX.Tests
{
    /// <summary>Base of tests that run on the stand-in engine: a clean engine before and after each test.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected EngineTest()
        {
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        public virtual void Dispose()
        {
            EngineHost.Reset();
        }

        /// <summary>An inactive object with the given components, so fields can be set before Awake;
        /// SetActive(true) then wakes it as a scene would.</summary>
        protected static GameObject Inactive(string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }
    }
}
