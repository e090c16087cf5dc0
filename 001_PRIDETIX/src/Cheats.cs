/*
 * Outside release mode, polls the keyboard every frame and, when K, I, L, L are pressed in that
 * order, hits every hitbox root with a very large damage value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using PRIDETIX.Common.Utility;

public class Cheats
{
    private static int _killProgress = 0;

    public static bool onePunchManMode = false;

    /// <summary>
    /// Runs once after the first scene loads; the coroutine then loops for the rest of the session.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.AfterSceneLoad)]
    static void Initialize()
    {
        if (ScriptableObjectSingleton<ApplicationConfigData>.instance.releaseMode) return;
        CoroutineRunner.RunCoroutine(CheatsRoutine());
    }

    static IEnumerator CheatsRoutine()
    {
        while (true)
        {
            // Only one key counts per frame, checked in the order K, I, L. K starts the sequence
            // from step 0 but resets it from any other step, so pressing K twice clears it.
            if (Input.GetKeyDown(KeyCode.K))
            {
                if (_killProgress == 0)
                {
                    _killProgress = 1;
                }
                else
                {
                    _killProgress = 0;
                }
            }
            else if (Input.GetKeyDown(KeyCode.I))
            {
                if (_killProgress == 1)
                {
                    _killProgress = 2;
                }
                else
                {
                    _killProgress = 0;
                }
            }
            else if (Input.GetKeyDown(KeyCode.L))
            {
                // The first L advances step 2 to 3 and the second L fires, so the full sequence is
                // K, I, L, L. Any out-of-order key returns to 0.
                if (_killProgress == 2)
                {
                    _killProgress = 3;
                }
                else if (_killProgress == 3)
                {
                    KillAllEnemies();
                    _killProgress = 0;
                }
                else
                {
                    _killProgress = 0;
                }
            }
            yield return 0f;
        }
    }


    static void KillAllEnemies()
    {
        var hitboxRoots = MonoBehaviour.FindObjectsOfType<HitboxRoot>();
        foreach (var hitboxRoot in hitboxRoots)
        {
            // The hit is credited to the Player1 team; whether each hitbox root takes the damage
            // is decided by Hit.
            hitboxRoot.Hit(new DamageInfo() { amount = 100000f, damageTeam = DamageTeam.Player1 });
        }
    }
}
