/*
 * Declares an event type whose listeners receive an Actor_Enemy; it adds nothing to SecureEvent.
 */
using PRIDETIX.Common.Utility;

public class EnemyEvent : SecureEvent<Actor_Enemy>
{   
}
