/// <summary>
/// Allows an attack only when the actor is alive and is not staggering, grappling or interacting,
/// gameplay isn't stopped by a conversation, and the game isn't paused; a check is skipped when its
/// behaviour reference is null.
/// </summary>
public class Actor_Attack_Hex : Actor_Attack
{
    protected override bool CanAttack()
    {
        if (_healthAndDeath != null)
        {
            if (_healthAndDeath.dead)
            {
                return false;
            }

            if (_healthAndDeath.staggering)
            {
                return false;
            }
        }

        if (_grapple != null)
        {
            if (_grapple.grappling)
            {
                return false;
            }
        }

        if (_interaction != null)
        {
            if (_interaction.interacting)
            {
                return false;
            }
        }

        if (_conversation != null)
        {
            if (_conversation.gameplayStopped)
            {
                return false;
            }
        }

        if (PauseReceiver.paused)
        {
            return false;
        }

        return true;
    }
}
