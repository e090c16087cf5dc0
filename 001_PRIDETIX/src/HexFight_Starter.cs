/*
 * On Start, hands the fight-start trigger list to GameEventManager to run once.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.GameEvents;

public class HexFight_Starter : MonoBehaviour
{
	[SerializeField] private List<GameEventTrigger> _fightStartTriggers = null;

	private void Start()
    {
		GameEventManager.Execute(_fightStartTriggers);
    }
}
