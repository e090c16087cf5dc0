// Stand-in for UnityEngine.LayerMask (outside code: Unity engine).
using System;

namespace UnityEngine
{
    /// <summary>A bit mask of layers; layer names come from a fixed table of the layers the game uses.</summary>
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] _names = new string[32];

        static LayerMask()
        {
            _names[0] = "Default"; _names[1] = "TransparentFX"; _names[2] = "Ignore Raycast"; _names[4] = "Water"; _names[5] = "UI";
            string[] game = { "Actor", "AlienAbilityDetection", "EnemyKillZone", "FreeRunning", "GameMenu", "Ground", "Hitbox", "Overloadable", "Smashable", "Trigger" };
            for (int i = 0; i < game.Length; i++) _names[8 + i] = game[i];
        }

        [SerializeField] private int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        /// <summary>The layer's index, or -1 for a name not in the table.</summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(_names, layerName); }
    }
}
