using PRIDETIX.Texto;
using UnityEngine;

/// <summary>
/// A named place: a player entering it makes its zone the current one and, on a change of place,
/// has that player's HUD show the place's name and icon.
/// </summary>
public class TriggerObject_NamedLocation : TriggerObject
{
    public static MissionData.MissionZone currentZone { get; private set; } = MissionData.MissionZone.Neutral;
    public static TriggerObject_NamedLocation currentLocation { get; private set; }

    [SerializeField] private TextoData _locationName;
    [SerializeField] private Sprite _icon;
    [SerializeField] private MissionData.MissionZone _zone;

    public TextoData locationName { get { return _locationName; } }
    public Sprite icon { get { return _icon; } }

    public override bool CanTrigger(Actor actor)
    {
        return base.CanTrigger(actor) && actor.GetBehaviour<Actor_Player>() != null;
    }

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);
        currentZone = _zone;
        if (currentLocation == this) return;

        currentLocation = this;
        if (HUD.playerHUDs.TryGetValue(actor, out HUD hud))
        {
            HUD_Location hudLocation = hud.GetElement<HUD_Location>();
            if (hudLocation != null) hudLocation.EnterLocation(this);
        }
    }
}
