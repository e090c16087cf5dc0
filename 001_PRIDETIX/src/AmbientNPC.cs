using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

/// <summary>
/// A townsperson who reacts out loud to a nearby hero: the line depends on the hero's form and on
/// whether it is Ben (lead player) or Kevin. After a line the NPC keeps quiet for _cooldown seconds.
/// </summary>
public class AmbientNPC : MonoBehaviour
{
    [Serializable]
    public class AlienReaction
    {
        public AlienData alienData;
        [EventRef] public string fmodEventBen;
        [EventRef] public string fmodEventKevin;
    }

    [SerializeField] private List<AlienReaction> _reactions;
    [SerializeField] private float _cooldown = 20f;

    private float _lastPlayTime = float.NegativeInfinity;

    public bool canPlay => enabled && Time.time - _lastPlayTime >= _cooldown;

    public void PlayIdleSound(AlienData alienData, bool leadPlayer)
    {
        foreach (AlienReaction reaction in _reactions)
        {
            if (reaction.alienData == alienData)
            {
                string fmodEvent = leadPlayer ? reaction.fmodEventBen : reaction.fmodEventKevin;

                if (!string.IsNullOrEmpty(fmodEvent))
                {
                    RuntimeManager.PlayOneShot(fmodEvent, transform.position);
                    _lastPlayTime = Time.time;
                }

                return;
            }
        }
    }
}
