/*
 * Watches player health from a coroutine that starts before the first scene loads and never stops.
 * Each frame it rebuilds alivePlayers from Actor_Player.players. On the first frame the set is
 * empty, it sets allPlayersDead, fires allPlayersDieEvent and waits 3 s. It then clears the flag,
 * fires allPlayersResetEvent and waits 3 more seconds before polling again.
 */
using System.Collections;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

// ReSharper disable CommentTypo

public class Death
{
    // Fields
    private static IEnumerator _deathCheckRoutine;
    
    // Properties
    public static SecureEvent allPlayersDieEvent { get; private set; } = new SecureEvent();
    public static SecureEvent allPlayersResetEvent { get; private set; } = new SecureEvent();
    public static HashSet<Actor> alivePlayers { get; private set; } = new HashSet<Actor>();
    public static bool allPlayersDead { get; private set; }
    
    // Methods
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Initialize()
    {
        _deathCheckRoutine = DeathCheckRoutine();
        CoroutineRunner.RunCoroutine(_deathCheckRoutine);
    }

    private static IEnumerator DeathCheckRoutine()
    {
        while (true)
        {
            // With no players, the flag is simply cleared each frame.
            if (Actor_Player.players != null && Actor_Player.players.Count > 0)
            {
                alivePlayers.Clear();
                foreach (var player in Actor_Player.players)
                {
                    // Players without an Actor_HealthAndDeath are never added, so a roster where
                    // none has one counts as all dead.
                    var healthAndDeath = player.GetBehaviour<Actor_HealthAndDeath>();
                    if (healthAndDeath != null)
                    {
                        if (healthAndDeath.dead)
                        {
                            alivePlayers.Remove(player);
                        }
                        else
                        {
                            alivePlayers.Add(player);
                        }
                    }
                }

                // The final 3 s wait keeps a still-empty set from triggering again right after the
                // reset event.
                if (alivePlayers.Count <= 0 && !allPlayersDead)
                {
                    allPlayersDead = true;
                    allPlayersDieEvent.Invoke();
                    yield return new WaitForSeconds(3f);
                    allPlayersDead = false;
                    allPlayersResetEvent.Invoke();
                    yield return new WaitForSeconds(3f);
                }
            }
            else
            {
                allPlayersDead = false;
            }
            
            yield return 0f;
        }
    }

    private static void QuitReceived()
    {
        alivePlayers.Clear();
    }
}
