/*
 * Tracks three timed consumable buffs (power, health and luck) as static state shared by the whole
 * game. UseConsumable sets a buff's timer, max time and strength, then raises useConsumableEvent.
 * CanUseConsumable refuses a new item for a buff whose timer is still above zero. A countdown
 * coroutine, started before the first scene loads, drains every timer by frame time only while a
 * local player exists and no conversation has stopped gameplay, and zeroes a buff's strength once
 * its timer runs out. Quitting to the menu clears all timers and strengths.
 */
using System.Collections;
using UnityEngine;

public class ItemDataEvent : PRIDETIX.Common.Utility.SecureEvent<ItemData>
{
}

public class Consumables
{
    /// <summary>
    /// Raised after every UseConsumable call, including for items that match none of the six
    /// consumables.
    /// </summary>
    public static ItemDataEvent useConsumableEvent { get; private set; } = new ItemDataEvent();

    /// <summary>
    /// Seconds left on each buff. The countdown lets them fall as low as -1, so zero or below means
    /// the buff is inactive.
    /// </summary>
    public static float powerTimer { get; private set; }
    public static float healthTimer { get; private set; }
    public static float luckTimer { get; private set; }

    /// <summary>
    /// Duration the buff was started with, kept beside the timer so a ratio of time left to full
    /// time can be taken. QuitReceived leaves these unchanged.
    /// </summary>
    public static float powerMaxTime { get; private set; }
    public static float healthMaxTime { get; private set; }
    public static float luckMaxTime { get; private set; }

    /// <summary>
    /// Buff strength: 4 for a normal item, 7 for an XL one, and 0 once the timer has run out.
    /// </summary>
    public static int powerStrength { get; private set; }
    public static int healthStrength { get; private set; }
    public static int luckStrength { get; private set; }

    /// <summary>
    /// Matches by reference against the six items held in GlobalReferences; any other item yields
    /// false.
    /// </summary>
    public static bool IsConsumable(ItemData itemData)
    {
        if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.powerConsumableItem)
        {
            return true;
        }

        if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.healthConsumableItem)
        {
            return true;
        }

        if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.luckConsumableItem)
        {
            return true;
        }

        if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.xlPowerConsumableItem)
        {
            return true;
        }

        if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.xlHealthConsumableItem)
        {
            return true;
        }

        if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.xlLuckConsumableItem)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Normal and XL items share one timer per stat, so while either is running neither can be
    /// used. Items that are not consumables always pass.
    /// </summary>
    public static bool CanUseConsumable(ItemData itemData)
    {
        if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.powerConsumableItem
            || itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.xlPowerConsumableItem)
        {
            if (powerTimer > 0.0f)
            {
                return false;
            }
        }
        else if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.healthConsumableItem
            || itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.xlHealthConsumableItem)
        {
            if (healthTimer > 0.0f)
            {
                return false;
            }
        }
        else if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.luckConsumableItem
            || itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.xlLuckConsumableItem)
        {
            if (luckTimer > 0.0f)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Overwrites the timer, max time and strength of the matched stat, so an XL item replaces a
    /// running normal one rather than stacking. Example: an XL power item sets powerTimer and
    /// powerMaxTime to 200 and powerStrength to 7.
    /// </summary>
    public static void UseConsumable(ItemData itemData)
    {
        if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.powerConsumableItem)
        {
            powerTimer = 120.0f;
            powerMaxTime = 120.0f;
            powerStrength = 4;
        }
        else if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.healthConsumableItem)
        {
            healthTimer = 120.0f;
            healthMaxTime = 120.0f;
            healthStrength = 4;
        }
        else if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.luckConsumableItem)
        {
            luckTimer = 120.0f;
            luckMaxTime = 120.0f;
            luckStrength = 4;
        }
        else if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.xlPowerConsumableItem)
        {
            powerTimer = 200.0f;
            powerMaxTime = 200.0f;
            powerStrength = 7;
        }
        else if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.xlHealthConsumableItem)
        {
            healthTimer = 200.0f;
            healthMaxTime = 200.0f;
            healthStrength = 7;
        }
        else if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.xlLuckConsumableItem)
        {
            luckTimer = 200.0f;
            luckMaxTime = 200.0f;
            luckStrength = 7;
        }

        useConsumableEvent.Invoke(itemData);
    }

    /// <summary>
    /// Only the first entry in Actor_Player.players is checked for a conversation that has stopped
    /// gameplay.
    /// </summary>
    private static bool TimersCountingDown()
    {
        var localPlayers = Actor_Player.players;
        if (localPlayers.Count <= 0)
        {
            return false;
        }
        var conversation = localPlayers[0].GetBehaviour<Actor_Conversation>();
        if ((conversation != null) && conversation.gameplayStopped)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs once before the first scene loads, so the countdown is already running before any
    /// consumable can be used.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void AddListener()
    {
        Quitting.quitToMenuEvent.AddListener(QuitReceived);

        PRIDETIX.Common.Utility.CoroutineRunner.RunCoroutine(CountdownRoutine());
    }

    private static IEnumerator CountdownRoutine()
    {
        while (true)
        {
            if (TimersCountingDown())
            {
                // MoveTowards clamps at -1. A timer of 0.01 with a 0.016 frame step lands at
                // -0.006, and later frames settle it at -1 rather than letting it drop without
                // bound.
                powerTimer = Mathf.MoveTowards(powerTimer, -1.0f, Time.deltaTime);
                healthTimer = Mathf.MoveTowards(healthTimer, -1.0f, Time.deltaTime);
                luckTimer = Mathf.MoveTowards(luckTimer, -1.0f, Time.deltaTime);

                if (powerTimer <= 0.0f)
                {
                    powerStrength = 0;
                }

                if (healthTimer <= 0.0f)
                {
                    healthStrength = 0;
                }

                if (luckTimer <= 0.0f)
                {
                    luckStrength = 0;
                }
            }

            // Yielding a value that is not a yield instruction resumes the loop on the next frame.
            yield return 0.0f;
        }
    }

    /// <summary>
    /// Clears every buff when quitting to the menu so none carries over into the next session.
    /// </summary>
    private static void QuitReceived()
    {
        powerTimer = 0.0f;
        healthTimer = 0.0f;
        luckTimer = 0.0f;

        powerStrength = 0;
        healthStrength = 0;
        luckStrength = 0;
    }
}
