using UnityEngine;

/// <summary>
/// Base of every piece of a player HUD: knows its parent HUD and the actor it shows, fetches that
/// actor's behaviours, and answers whether it may be shown now.
/// </summary>
public abstract class HUD_Element : MonoBehaviour
{
    [SerializeField] protected GameObject _parentObject = null;
    [SerializeField] private bool _showInCutscenes = false;

    protected HUD _parentHud;
    protected Actor _currentActor;

    public virtual void Initialize(HUD newParentHud)
    {
        _parentHud = newParentHud;
        _currentActor = newParentHud.currentActor;

        if (_currentActor != null)
        {
            AssignActorBehaviours();
        }
    }

    /// <summary>Overrides fetch their behaviours from _currentActor.</summary>
    public virtual void AssignActorBehaviours()
    {
    }

    /// <summary>
    /// Hidden while the HUD is off, without an actor, and during cutscenes unless set to show in them.
    /// </summary>
    public virtual bool CanDisplay()
    {
        if (_parentHud == null || !_parentHud.isActive || _currentActor == null)
        {
            return false;
        }

        if (Cutscenes.inCutscene && !_showInCutscenes)
        {
            return false;
        }

        return true;
    }

    /// <summary>Follows the HUD when it is bound to another actor (a form change replaces none, a new player does).</summary>
    protected virtual void Update()
    {
        if (_parentHud != null && _parentHud.currentActor != null && _parentHud.currentActor != _currentActor)
        {
            _currentActor = _parentHud.currentActor;
            AssignActorBehaviours();
        }
    }
}
