using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PRIDETIX.OpenWorld.RegionLoading
{
    /// <summary>
    /// Streams the world's region scenes in beside the persistent game scene. One region scene is
    /// current at a time; changing to another unloads the old one, loads the new one and, when a
    /// position is given, places the players there once it has loaded.
    /// </summary>
    public static class RegionLoading
    {
        public static List<string> regionsCurrentlyLoading { get; private set; } = new List<string>();
        public static string currentRegionScene { get; private set; } = "";

        /// <summary>
        /// Registers after the first scene loads so that GlobalReferences.instance exists; doors and
        /// puzzles raise the change-scene event with "SceneName" and "NewPosition".
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void AddListeners()
        {
            GlobalReferences.instance.changeSceneEvent.AddListener(info => ChangeToScene(info.GetString("SceneName"), (PositionData)info.GetObject("NewPosition")));
        }

        public static void ChangeToScene(string sceneName, PositionData position = null)
        {
            if (string.IsNullOrEmpty(sceneName) || regionsCurrentlyLoading.Contains(sceneName))
                return;

            if (!string.IsNullOrEmpty(currentRegionScene) && currentRegionScene != sceneName && SceneManager.GetSceneByName(currentRegionScene).isLoaded)
                SceneManager.UnloadSceneAsync(currentRegionScene);

            currentRegionScene = sceneName;
            regionsCurrentlyLoading.Add(sceneName);

            AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            operation.completed += o =>
            {
                regionsCurrentlyLoading.Remove(sceneName);
                if (position != null)
                    PlacePlayers(position);
            };
        }

        /// <summary>
        /// The lead player stands on the position; the others stand beside it.
        /// </summary>
        private static void PlacePlayers(PositionData position)
        {
            Quaternion rotation = Quaternion.Euler(0f, position.angle, 0f);
            for (int i = 0; i < Actor_Player.players.Count; i++)
            {
                Actor player = Actor_Player.players[i];
                if (player == null)
                    continue;
                player.transform.position = position.position + rotation * Vector3.right * (1.5f * i);
                player.transform.rotation = rotation;
            }
        }
    }
}
