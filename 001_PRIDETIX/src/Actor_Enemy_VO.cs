/*
 * Plays this enemy's spawn, attack, get-hit and death voice events as FMOD one-shots at the
 * actor's position, each gated by its own probability; an empty event path plays nothing.
 */
using UnityEngine;

public class Actor_Enemy_VO : ActorBehaviour
{
    [SerializeField] [FMODUnity.EventRef] protected string _spawnEvent;
    [SerializeField] protected float _spawnProbability;

    [Space(20)]
    [SerializeField] [FMODUnity.EventRef] protected string _attackEvent;
    [SerializeField] protected float _attackProbability;

    [Space(20)]
    [SerializeField] [FMODUnity.EventRef] protected string _getHitEvent;
    [SerializeField] protected float _getHitProbability;

    [Space(20)]
    [SerializeField] [FMODUnity.EventRef] protected string _dieEvent;
    [SerializeField] protected float _dieProbability;

    public void PlaySpawnSound()
    {
        PlayFMODEventOneShot(_spawnEvent, _spawnProbability);
    }

    public void PlayAttackSound()
    {
        PlayFMODEventOneShot(_attackEvent, _attackProbability);
    }

    public void PlayGetHitSound()
    {
        PlayFMODEventOneShot(_getHitEvent, _getHitProbability);
    }

    public void PlayDieSound()
    {
        PlayFMODEventOneShot(_dieEvent, _dieProbability);
    }

    /// <summary>
    /// Above 0.99 always passes and below 0.01 never does; otherwise it passes with that chance,
    /// e.g. 0.3 passes about 30% of the time.
    /// </summary>
    protected bool ProbabilityCheck(float probability)
    {
        if (probability > 0.99f) 
        {
            return true;
        }
        else if (probability < 0.01f)
        {
            return false;
        }
        return (Random.value < probability);
    }

    /// <summary>
    /// The one-shot plays at the actor's position when called and doesn't follow the actor
    /// afterwards.
    /// </summary>
    protected void PlayFMODEventOneShot(string eventPath, float probability)
    {
        if (!string.IsNullOrEmpty(eventPath) &&
            ProbabilityCheck(probability))
        {
            FMODUnity.RuntimeManager.PlayOneShot(eventPath, actor.transform.position);
        }
    }
}
