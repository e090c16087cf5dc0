using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Static purse of the player's coins, persisted through its own save chunk, and the registry of the
/// coins lying in the world.
/// </summary>
public static class Coins
{
    private static SaveChunk _saveChunk = default;
    private static string _fileID = "coins";

    public static List<Coin> allCoins { get; private set; } = new List<Coin>();

    public static int coins { get; private set; }

    /// <summary>
    /// Raised with the amount each time coins are added.
    /// </summary>
    public static SecureEvent<int> coinsAddedEvent { get; private set; } = new SecureEvent<int>();

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
    private static void Initialize()
    {
        _saveChunk = new(_fileID);
        _saveChunk.chunkSaveEvent.AddListener(ChunkSaved);
        _saveChunk.chunkLoadEvent.AddListener(ChunkLoaded);
        Saving.AddSaveChunk(_saveChunk);

        Quitting.quitToMenuEvent.AddListener(QuitReceived);
    }

    private static void ChunkLoaded()
    {
        coins = _saveChunk.savableValues.GetInt("coins");
    }

    private static void ChunkSaved()
    {
        _saveChunk.savableValues.SetInt("coins", coins);
    }

    /// <summary>
    /// Coins are saved with the autosave (SaveCoins), not on every pickup.
    /// </summary>
    public static void AddCoins(int amount)
    {
        coins += amount;
        coinsAddedEvent.Invoke(amount);
    }

    /// <summary>
    /// Takes the amount only when the purse holds at least that much; returns whether it did.
    /// A spend saves right away, like an inventory change.
    /// </summary>
    public static bool SpendCoins(int amount)
    {
        if (amount > coins)
        {
            return false;
        }

        coins -= amount;
        SaveCoins();
        return true;
    }

    public static void SaveCoins()
    {
        Saving.SaveChunk(_saveChunk);
    }

    private static void QuitReceived()
    {
        coins = 0;
        allCoins.Clear();
    }
}
