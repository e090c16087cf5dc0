// Stand-in for SteamManager, the Steamworks.NET sample component (outside code: Steamworks.NET).
using UnityEngine;

/// <summary>Keeps the Steam client running; the stand-in client is always up.</summary>
public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get { return true; } }
}
