using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The start: plays the game as the Unity player would, on the stand-in engine. Reads keys from standard
    /// input, one a line ("Return", or "W 30" to hold W for 30 frames; "Wait 60" runs 60 frames).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            PhysicsSettings();
            Scenes.Register();
            EngineHost.Boot(typeof(PRIDETIX.Common.Utility.Logster).Assembly, "Splash");
            Console.WriteLine("scene loaded: " + SceneManager.GetActiveScene().name);
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
            SceneManager.sceneUnloaded += scene => Console.WriteLine("scene unloaded: " + scene.name);
            EngineHost.Frame();
            string line;
            while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
            {
                string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                int frames = parts.Length > 1 ? int.Parse(parts[1]) : 1;
                bool isKey = Enum.TryParse(parts[0], true, out KeyCode key) && !parts[0].Equals("Wait", StringComparison.OrdinalIgnoreCase);
                if (isKey) Input.SetKey(key, true);
                for (int i = 0; i < frames; i++) Step();
                if (isKey) Input.SetKey(key, false);
                Step();
            }
            Console.WriteLine(EngineHost.quitRequested ? "quit" : "end of input");
        }

        /// <summary>The project's physics settings: the Hitbox layer takes part in no collision; queries still find it.</summary>
        public static void PhysicsSettings()
        {
            for (int layer = 0; layer < 32; layer++) Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Hitbox"), layer);
        }

        private static void Step()
        {
            EngineHost.Frame();
            if (Time.frameCount % 60 == 0) Scenes.Report();
        }
    }
}
