/*
 * A pickup worth a set number of coins that registers in Coins.allCoins while it exists. It can be
 * collected only after a short randomized delay and only once. Proximity is tested by squared
 * distance, and ActivateEffect credits the coins.
 */
using System.Collections.Generic;
using BansheeGz.BGDatabase;
using UnityEngine;
using UnityEngine.Events;

using PRIDETIX.Common.Utility;
using PRIDETIX.Common.Serialization;
using PRIDETIX.Interface.Popup;
using PRIDETIX.Interface;

public class Coin : MonoBehaviour
{
    public float timeCreated { get; private set; }

    [SerializeField]
    private int _value = 1;

    [SerializeField]
    private float _pickupDistance = 5f;

    [SerializeField]
    private bool _triggerVOClip;

    /// <summary>
    /// Start adds random jitter, so the delay ends up between 1.25 and 1.75 s.
    /// </summary>
    private float _pickupDelay = 1.5f;

    private float _pickupDistanceSquared;

    void Start()
    {
        Coins.allCoins.Add(this);
        timeCreated = Time.time;
        // Squared once here so IsCloseTo avoids a square root; the default 5 gives 25. Before
        // Start runs the value is 0 and IsCloseTo returns false.
        _pickupDistanceSquared = _pickupDistance * _pickupDistance;

        _pickupDelay += Random.Range(-0.25f, 0.25f);
    }

    void OnDestroy()
    {
        Coins.allCoins.Remove(this);
    }

    public bool collected { get; private set; }

    public bool CanBeCollected()
    {
        if (Time.time < timeCreated + _pickupDelay)
        {
            return false;
        }
        if (collected)
        {
            return false;
        }
        return true;
    }

    public bool IsCloseTo(Vector3 position)
    {
        if (Vector3.SqrMagnitude(position - transform.position) < _pickupDistanceSquared)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only sets the flag; the coin total changes in ActivateEffect.
    /// </summary>
    public void Collect()
    {
        collected = true;
    }

    public virtual void ActivateEffect(Actor actor)
    {
        Coins.AddCoins(_value);

        // Raises the shared collectable event only for coins marked to play a voice clip.
        if (_triggerVOClip)
        {
            TriggerObject_Collectable.collectableCollectedEvent.Invoke();
        }
    }
}
