/*
 * Runs the last Hex fight once the castle sequence is done. StartFinalFight subscribes to
 * CustomValues updates. When HexFight_CastleSequenceComplete is 1, the listener removes itself and
 * begins the fight: finalFightEvent is raised, the start triggers run, and the hex gets combat
 * points and Stage3_Fight_A. Damage then moves the hex to later stages by remaining health, and
 * death runs the end triggers once.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

public class HexFight_FinalFightController : MonoBehaviour
{
    [SerializeField] Actor_EnemyAI_Hex _hexAi;
    [SerializeField] Actor_HealthAndDeath _hexHealth;
    [SerializeField] List<Transform> finalFightPositions;
    [SerializeField] List<GameEventTrigger> _startOfFinalFightTriggers;
    [SerializeField] List<GameEventTrigger> _endOfHexFightTriggers;

    public SecureEvent finalFightEvent { get; private set; } = new SecureEvent();
    public void StartFinalFight() {
        Debug.Log("Hex is waiting for player to enter castle");
        CustomValues.valueUpdatedEvent.AddListener(CheckFightStartValue);
    }

    private void CheckFightStartValue() {
        if(CustomValues.GetCustomValue("HexFight_CastleSequenceComplete") == 1) {
            CustomValues.valueUpdatedEvent.RemoveListener(CheckFightStartValue);

            BeginFinalFight();
        }
    }

    private void BeginFinalFight() {
        Debug.Log("HEXFIGHTBEGINS");
        finalFightEvent?.Invoke();
        GameEventManager.Execute(_startOfFinalFightTriggers);
        _hexAi.SetCombatZonePoints(finalFightPositions);
        _hexAi.SetStage(Actor_EnemyAI_Hex.HexStage.Stage3_Fight_A);
        _hexHealth.damageEvent.AddListener(CheckHexHealthState);
        _hexHealth.dieEvent.AddListener(HexDies);
    }

    void HexDies(DamageInfo info) {
        _hexHealth.dieEvent.RemoveListener(HexDies);
        Debug.Log("HexDies for good");
        GameEventManager.Execute(_endOfHexFightTriggers);
    }

    void CheckHexHealthState(DamageInfo info) {
        // The lowest band is checked first so the later stage wins. For example, with max health
        // 300, 90 gives Fight_C, 150 gives Fight_B and 250 only logs.
        if(_hexHealth.currentHealth < _hexHealth.maxHealth * 0.333f) {
            _hexAi.SetStage(Actor_EnemyAI_Hex.HexStage.Stage3_Fight_C);
        } else if(_hexHealth.currentHealth < _hexHealth.maxHealth * 0.666f) {
            _hexAi.SetStage(Actor_EnemyAI_Hex.HexStage.Stage3_Fight_B);
        } else {
            Debug.Log("None!");
        }
    }
}
