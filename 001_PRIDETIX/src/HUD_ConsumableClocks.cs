using UnityEngine;
using UnityEngine.UI;
using PRIDETIX.Common.Utility;

/// <summary>
/// The hud element that displays information about consumables like buffs and debuffs that are active and their remaining time and stuff
/// </summary>
public class HUD_ConsumableClocks : HUD_Element
{
	[SerializeField] private GameObject _powerObject = null;
	[SerializeField] private GameObject _luckObject = null;
	[SerializeField] private GameObject _healthObject = null;
	[SerializeField] private Image _powerImage = null;
	[SerializeField] private Image _luckImage = null;
	[SerializeField] private Image _healthImage = null;
	
	Actor_Conversation _conversation = null;


    /// <summary>
    /// Calls when we assign our hud to an actor, cache components etc
    /// </summary>
    public override void AssignActorBehaviours()
    {
        base.AssignActorBehaviours();

        _conversation = _currentActor.GetBehaviour<Actor_Conversation>();
    }


    /// <summary>
    /// Calls when we ask HUD element whether or not it can be currently displayed, return false here to forbid showing it
    /// </summary>
    public override bool CanDisplay()
    {
        // Hidden while a conversation has stopped gameplay. Actors without a conversation
        // behaviour skip this check.
        if (_conversation != null && _conversation.gameplayStopped) { return false; }

        return base.CanDisplay();
    }


    /// <summary>
    /// Calls every frame by Unity's Update
    /// </summary>
    protected override void Update()
    {
        base.Update();


        // A strength of zero or below means the consumable is inactive, so its clock is hidden
        // instead of showing a stale fill.
        if (Consumables.powerStrength > 0)
        {
			_powerObject.SetActive(true);
			// The remaining timer is mapped from 0..powerMaxTime onto the Image fill range 0..1.
			_powerImage.fillAmount = ExtraMath.Map(Consumables.powerTimer, 0f, Consumables.powerMaxTime, 0f, 1f);
        }
        else
        {
			_powerObject.SetActive(false);
        }


        if (Consumables.luckStrength > 0)
        {
			_luckObject.SetActive(true);
			// Same rule as power: the fill follows luckTimer over 0..luckMaxTime.
			_luckImage.fillAmount = ExtraMath.Map(Consumables.luckTimer, 0f, Consumables.luckMaxTime, 0f, 1f);
        }
        else
        {
			_luckObject.SetActive(false);
        }


        if (Consumables.healthStrength > 0)
        {
			_healthObject.SetActive(true);
			// Same rule as power: the fill follows healthTimer over 0..healthMaxTime.
			_healthImage.fillAmount = ExtraMath.Map(Consumables.healthTimer, 0f, Consumables.healthMaxTime, 0f, 1f);
        }
        else
        {
			_healthObject.SetActive(false);
        }
    }


}
