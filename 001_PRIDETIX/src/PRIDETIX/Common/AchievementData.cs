using UnityEngine;

namespace PRIDETIX.Common
{
    [CreateAssetMenu( fileName = "AchievementData", menuName = "PRIDETIX/Achievement Data", order = 0 )]
    public class AchievementData : ScriptableObject
    {
        /// <summary>
        /// Key that AchievementSender looks up in the database.
        /// </summary>
        public string id;
        public string achievementName;
        public string description;
        public Sprite icon;

        /// <summary>
        /// Must be non-zero, since Achievement divides by it for percentages.
        /// </summary>
        public int requiredValue;
        public int reward;

        /// <summary>
        /// Do not use this from the editor, instead tie this to an stat via code
        /// </summary>
        public string statId;
    }
}
