/*
 * On Start, while the named custom value is still 0, runs the rewards and sets the value to 1.
 * Once it is nonzero, spawns the enemy group instead, at this object's position and rotation and
 * under the same parent.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class RewardOrEnemies : MonoBehaviour
{
    [SerializeField] private string _customValue =  default;
    [SerializeField] private GameObject _enemySpawnGroup = default;
    [SerializeField] private List<GameEventTrigger> _rewards = default;

    private void Start()
    {
        if (CustomValues.GetCustomValue(_customValue) == 0)
        {
            GameEventManager.Execute(_rewards);
            CustomValues.SetCustomValue(_customValue, 1);
        }
        else
        {
            Instantiate(_enemySpawnGroup, transform.position, transform.rotation, transform.parent);
        }
    }
}
