/*
 * Tracks one achievement's progress as an integer counter measured against its data's
 * requiredValue. Progress adds to the counter, logs it and asks GenericAchievements to push it to
 * the platform, while LoadValue and LoadCurrentValue restore saved state without that push.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

namespace PRIDETIX.Common
{
    [System.Serializable]
    public class Achievement
    {
        public AchievementData achievementData { get; private set; }

        [HideInInspector]
        [SerializeField]
        private int _currentValue;

        public int currentValue { get { return _currentValue; } }
        /// <summary>
        /// Integer math truncates, so 7 of 20 gives 700 / 20 = 35; a requiredValue of zero throws a
        /// divide-by-zero exception.
        /// </summary>
        public int percentCompleted { get { return _currentValue * 100 / achievementData.requiredValue; } }
        public bool complete { get { return _currentValue >= achievementData.requiredValue; } }

        public Achievement( AchievementData newAchievementData )
        {
            achievementData = newAchievementData;
            _currentValue = 0;
        }

        public void Reset()
        {
            _currentValue = 0;
        }

        public void LoadValue( int percentComplete )
        {
            // Scales a 0-100 percentage back to a count, dropping any fractional part.
            _currentValue = (int)(percentComplete * .01f * achievementData.requiredValue);
        }

        public void LoadCurrentValue( int currentValue )
        {
            _currentValue = currentValue;
        }

        public void Progress( int amount )
        {
            // Nothing clamps the counter, so it can pass requiredValue and percentCompleted can
            // exceed 100.
            _currentValue += amount;

            Logster.Log( "Achievements", "Progress " + ToString() );
            GenericAchievements.UpdateAchievementOnPlatform( achievementData );
        }

        public override string ToString()
        {
            return string.Format( "Achievement: ID: {0} \t Name: {1} \t Progress: {2} / {3} ", achievementData.id, achievementData.achievementName, _currentValue, achievementData.requiredValue );
        }
    }
}
