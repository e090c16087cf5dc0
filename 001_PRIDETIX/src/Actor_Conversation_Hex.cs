/*
 * Conversation behaviour with an animator override that also clears movement sources after every
 * base update.
 */
using UnityEngine;

public class Actor_Conversation_Hex : Actor_Conversation_AnimatorOverride
{
    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        //Clean up movement sources.
        CleanUpMovementSources();
    }
}
