/*
 * Moves the boss between movement and fight stages from up to three trigger controllers; only A is
 * required. Each Triggered call raises followEvent and sends the boss to a point. FinalTrigger
 * raises platformFightEvent and sends it to the fight position, then sets combat zone points and
 * the fight stage. When the boss dies, MoveNextStage revives it, returns it to movement, runs that
 * fight's beat list and counts the fight. With _stage3 set, the final trigger starts the final
 * fight controller instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

public class HexFight_HexMover : MonoBehaviour
{
	[SerializeField] private Actor_EnemyAI_Hex _hexAi = null;
	[SerializeField] private Actor_HealthAndDeath _hexHealth = null;

	[SerializeField] private HexFight_TriggerController _phaseATriggersController = null;
	[SerializeField] private HexFight_TriggerController _phaseBTriggersController = null;
	[SerializeField] private HexFight_TriggerController _phaseCTriggersController = null;

	[SerializeField] private Actor_EnemyAI_Hex.HexStage _movementStage;
	[SerializeField] private Actor_EnemyAI_Hex.HexStage _fightStage;

	[SerializeField] private List<GameEventTrigger> _start_seq = null;
	[SerializeField] private List<GameEventTrigger> _hexBeat_seq_1 = null;
	[SerializeField] private List<GameEventTrigger> _hexBeat_seq_2 = null;
	[SerializeField] private List<GameEventTrigger> _hexBeat_seq_3 = null;
	[SerializeField] private List<GameEventTrigger> _hexStartFight_seq_1 = null;
	[SerializeField] private List<GameEventTrigger> _hexStartFight_seq_2 = null;
	[SerializeField] private List<GameEventTrigger> _hexStartFight_seq_3 = null;

	[SerializeField] private bool _stage3 = false;

	[SerializeField] private HexFight_FinalFightController _finalFightController = null;

	/// <summary>
	/// Progress raises followEvent and Fight raises platformFightEvent; HexFight_Music listens to
	/// these to switch music sections.
	/// </summary>
	public SecureEvent followEvent { get; private set; } = new SecureEvent();
	public SecureEvent platformFightEvent { get; private set; } = new SecureEvent();
	public SecureEvent finalFightEvent { get; private set; } = new SecureEvent();

	private IEnumerator _moveRoutine = null;
	/// <summary>
	/// Counts completed fights and picks the start and beat trigger lists. Only counts 0, 1 and 2
	/// have lists, so any later fight runs none.
	/// </summary>
	private int _timesFought = 0;
	private bool _tempPause = false;

	private void Start()
	{
		GameEventManager.Execute(_start_seq);

		_phaseATriggersController.Triggered += Progress;
		_phaseATriggersController.FinalTrigger += Fight;

		if(_phaseBTriggersController != null)
		{
			_phaseBTriggersController.Triggered += Progress;
			_phaseBTriggersController.FinalTrigger += Fight;
		}

		if(_phaseCTriggersController != null)
		{
			_phaseCTriggersController.Triggered += Progress;
			_phaseCTriggersController.FinalTrigger += Fight;
		}
	}

	private void Progress(Vector3 pos)
	{
		Debug.Log("HEX MOVES");
		followEvent?.Invoke();
		_hexAi.SetStage(_movementStage);
		_hexAi.MoveToPoint(pos, () => { }, 25f);
	}

	private void Fight(Vector3 pos, List<Transform> positions)
	{
		Debug.Log("FIGHT");

		if (_stage3)
		{
			_hexAi.MoveToPoint(pos, () => { _finalFightController.StartFinalFight();  }, 25f);
			// Unsubscribes from phase A's final trigger so that path does not start the final
			// fight again.
			_phaseATriggersController.FinalTrigger -= Fight;
			return;
		}

		platformFightEvent?.Invoke();
		_hexAi.MoveToPoint(pos, () => { HexCombatSetup(positions); }, 20f);
		// Subscribed once per fight and removed in MoveNextStage, so each death advances exactly
		// one stage.
		_hexHealth.dieEvent.AddListener(MoveNextStage);
	}

    private void HexCombatSetup(List<Transform> positions)
    {
        if(_timesFought == 0)
		{
			GameEventManager.Execute(_hexStartFight_seq_1);
		}
		else if(_timesFought == 1)
		{
			GameEventManager.Execute(_hexStartFight_seq_2);
		}
		else if (_timesFought == 2)
		{
			GameEventManager.Execute(_hexStartFight_seq_3);
		}

		_hexAi.SetCombatZonePoints(positions);
		_hexAi.SetStage(_fightStage);
	}

	private void MoveNextStage(DamageInfo info)
	{
		_hexHealth.dieEvent.RemoveListener(MoveNextStage);
		// Reviving restores the same boss actor so it carries on into the next movement phase
		// instead of staying dead.
		_hexHealth.Revive();
		_hexAi.SetStage(_movementStage);
		if (_timesFought == 0)
		{
			GameEventManager.Execute(_hexBeat_seq_1);
		}
		else if (_timesFought == 1)
		{
			GameEventManager.Execute(_hexBeat_seq_2);
		}
		else if (_timesFought == 2)
		{
			GameEventManager.Execute(_hexBeat_seq_3);
		}

		// Incremented after the lists run, so the first death (count 0) plays _hexBeat_seq_1 and
		// the next fight starts with _hexStartFight_seq_2.
		_timesFought++;
	}
}
