/*
 * Polls every frame for combat, starting before the first scene loads, and fades a zone-specific
 * combat music event and mixer snapshot in and out. Combat means a miniboss is aggroed or an
 * actor's aggroed-enemy list is non-empty, and the zone comes from the first non-null enemy found.
 * The static flag makes start and stop fire once per transition, and stopping waits two seconds
 * after combat ends. Both FMOD paths come from CombatMusicDatabase, and the event instance is
 * registered with FMODEventManager so parameter changes reach it while it plays.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class CombatMusic
{
    /// <summary>
    /// True from StartCombatMusic until the stop step begins; it keeps a second snapshot and event
    /// pair from being created while one is live.
    /// </summary>
    private static bool _combatMusicPlaying;
    private static FMOD.Studio.EventInstance _snapshotInstance;
    private static FMOD.Studio.EventInstance _eventInstance;

    private static EnemyZone _currentZone;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Initialize()
    {
        CoroutineRunner.RunCoroutine(CheckCombatMusicRoutine());
    }

    private static IEnumerator CheckCombatMusicRoutine()
    {
        while (true)
        {
            bool inCombat = false;
            if (Miniboss.minibossAggro)
            {
                inCombat = true;
            }
            else if (Actor_Enemy.aggroedEnemies.Count > 0)
            {
                foreach (Actor actor in Actor_Enemy.aggroedEnemies.Keys)
                {
                    // The first actor with a non-empty list decides combat even if every entry in
                    // it is null, and in that case _currentZone keeps its previous value.
                    if (Actor_Enemy.aggroedEnemies[actor].Count > 0)
                    {
                        foreach (Actor_Enemy enemy in Actor_Enemy.aggroedEnemies[actor])
                        {
                            if (enemy != null)
                            {
                                _currentZone = enemy.enemyZone; 
                                break;
                            }
                        }

                        inCombat = true;
                        break;
                    }
                }
            }

            if (inCombat)
            {
                if (!_combatMusicPlaying)
                {
                    _combatMusicPlaying = true;
                    StartCombatMusic();
                }
            }
            else
            {
                if (_combatMusicPlaying)
                {
                    _combatMusicPlaying = false;
                    
                    // The flag is already cleared and the loop is paused during this wait, so
                    // combat that resumes within two seconds is only seen on the next pass, after
                    // the music has stopped.
                    yield return new WaitForSeconds(2f);

                    StopCombatMusic();
                }
            }

            yield return 0;
        }
    }

    static void StartCombatMusic()
    {
        _snapshotInstance = RuntimeManager.CreateInstance(CombatMusicDatabase.instance.GetSnapshotByZone(_currentZone));
        _snapshotInstance.start();
        _eventInstance = RuntimeManager.CreateInstance(CombatMusicDatabase.instance.GetEventByZone(_currentZone));
        _eventInstance.start();

        FMODEventManager.RegisterEvent(CombatMusicDatabase.instance.GetEventByZone(_currentZone), _eventInstance);
    }

    static void StopCombatMusic()
    {
        FMODEventManager.DeregisterEvent(CombatMusicDatabase.instance.GetEventByZone(_currentZone), _eventInstance);
        _eventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        _eventInstance.release();

        _snapshotInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        _snapshotInstance.release();
    }
}
