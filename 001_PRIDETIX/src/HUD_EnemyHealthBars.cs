using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Hud Element that displays a list of health bars for enemies that are aggro'ed below them
/// </summary>
public class HUD_EnemyHealthBars : HUD_Element
{
	[SerializeField] private GameObject _healthBarPrefab = null;
	[SerializeField] private GameObject _eliteHealthBarPrefab = null;
	[SerializeField] private RectTransform _parent = null;

	Actor_Conversation _conversation = null;
	List<HUD_EnemyHealthBar> _currentHealthBars = new List<HUD_EnemyHealthBar>();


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
        if (_conversation != null && _conversation.gameplayStopped) { return false; }

        return base.CanDisplay();
    }

	
    /// <summary>
    /// Calls every frame by Unity's Update
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // There is nothing to place bars against until the hud has both a camera and an actor.
        if (_parentHud.currentCamera == null) { return; }
        if (_parentHud.currentActor == null) { return; }


        //Generate a new health bar for each enemy that ISNT in the list of health bars; the player
        //has no entry until an enemy first aggroes him
        foreach (var enemy in Actor_Enemy.aggroedEnemies.ContainsKey(_parentHud.currentActor) ? Actor_Enemy.aggroedEnemies[_parentHud.currentActor] : new HashSet<Actor_Enemy>())
        {
            if (enemy.actor == null) { continue; }

			// There is one bar per actor. This linear search runs for every aggroed enemy every
			// frame.
			if (_currentHealthBars.Find(x => x.parentActor == enemy.actor) == null)
            {
				// Elite enemies use the elite prefab. _parent is both the bars' parent and the
				// rect used for screen mapping.
				HUD_EnemyHealthBar newHealthBar = Instantiate((enemy.elite) ? _eliteHealthBarPrefab : _healthBarPrefab, _parent).GetComponent<HUD_EnemyHealthBar>();

                if (newHealthBar != null)
                {
					newHealthBar.Initialize(enemy.actor, _parentHud.currentCamera, _parent);
					_currentHealthBars.Add(newHealthBar);
                }
            }
        }


        //Clean up health bars of actors that are destroyed
        for (int i = _currentHealthBars.Count - 1; i >= 0; i--)
        {
            // A bar destroyed elsewhere compares equal to null under Unity's overloaded ==, so it
            // is just dropped.
            if (_currentHealthBars[i] == null)
            {
				_currentHealthBars.RemoveAt(i);
				continue;
            }

            // A bar is removed only when its actor is gone.
            if (_currentHealthBars[i].parentActor == null)
            {
                Destroy(_currentHealthBars[i].gameObject);
				_currentHealthBars.RemoveAt(i);
            }
        }
    }


}
