using UnityEngine;
using PRIDETIX.Common.GameEvents;


// Unlocks and enables all aliens for the first player, then closes the menu
public class OptionsElement_UnlockAllAliens : OptionsElement_Activate
{
    #region Values

    [SerializeField]
    private GameEventTrigger
        _closeMenuEvent;

    #endregion

    #region Unity

    protected override void Activate()
    {
        base.Activate();
        // With no player, nothing is unlocked but the menu still closes.
        if (Actor_Player.players.Count > 0)
        {
            Actor_Player.players[0].GetBehaviour<Actor_Transformation>().UnlockAllAliens();
            // Unlock comes first, then enable, for the first player only.
            Actor_Player.players[0].GetBehaviour<Actor_Transformation>().EnableAllAliens();
        }

        _closeMenuEvent.Trigger();
    }

    #endregion
}
