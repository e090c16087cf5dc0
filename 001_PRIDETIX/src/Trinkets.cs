/*
 * Keeps one OwnedCollection of TrinketData under the save names "trinkets" and "trinketIDs",
 * turning each trinket into an ID and back through the TrinketDatabase singleton. Each public
 * member passes straight through to that collection, and Initialize registers it once at startup.
 */
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Static list of the trinkets the player owns, each at most once, persisted through its own save
/// chunk.
/// </summary>
public static class Trinkets
{
    /// <summary>
    /// The two lambdas look the database up each time they run, not when this field is made.
    /// </summary>
    private static readonly OwnedCollection<TrinketData> _trinkets = new OwnedCollection<TrinketData>("trinkets", "trinketIDs",
        t => ScriptableObjectSingleton<TrinketDatabase>.instance.GetIDFromTrinket(t),
        id => ScriptableObjectSingleton<TrinketDatabase>.instance.GetTrinketFromID(id));

    public static List<TrinketData> ownedTrinkets { get { return _trinkets.owned; } }

    public static SecureEvent<TrinketData> trinketCollectedEvent { get { return _trinkets.collectedEvent; } }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
    private static void Initialize()
    {
        _trinkets.Register();
    }

    public static bool HasTrinket(TrinketData trinketData)
    {
        return _trinkets.Has(trinketData);
    }

    public static bool CollectTrinket(TrinketData trinketData)
    {
        return _trinkets.Collect(trinketData);
    }
}
