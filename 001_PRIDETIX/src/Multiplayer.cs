using UnityEngine;

/// <summary>
/// Local co-op state. Beginning it brings the second player in beside the lead and splits the
/// screen; ending it removes every player but the lead.
/// </summary>
public static class Multiplayer
{
    public static bool multiplayer { get; private set; }
    public static bool cameraSplit { get; private set; } = true;
    public static bool canAttackEachOther { get; set; }

    public static void BeginMultiplayer()
    {
        if (multiplayer)
            return;
        multiplayer = true;
        PCInput.SetTwoPlayer(true);
        JoinSecondPlayer();
    }

    /// <summary>
    /// Brings the second player in beside the lead, when co-op is on and only the lead is there;
    /// a lead player that starts while co-op is on calls it too.
    /// </summary>
    public static void JoinSecondPlayer()
    {
        GameObject prefab = GlobalReferences.instance.secondPlayerPrefab;
        if (multiplayer && Actor_Player.players.Count == 1 && prefab != null)
        {
            Transform lead = Actor_Player.players[0].transform;
            GameObject secondPlayer = Object.Instantiate(prefab, lead.position + lead.right * 1.5f, lead.rotation);
            secondPlayer.SetActive(true);
        }
    }

    public static void EndMultiplayer()
    {
        if (!multiplayer)
            return;
        multiplayer = false;
        PCInput.SetTwoPlayer(false);

        for (int i = Actor_Player.players.Count - 1; i > 0; i--)
        {
            Object.Destroy(Actor_Player.players[i].gameObject);
            Actor_Player.players.RemoveAt(i);
        }
    }

    public static void SplitCamera()
    {
        cameraSplit = true;
    }

    public static void UnsplitCamera()
    {
        cameraSplit = false;
    }
}
