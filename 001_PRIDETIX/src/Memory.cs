using UnityEngine;

/// <summary>
/// Frees what the last scene change left behind.
/// </summary>
public static class Memory
{
    public static AsyncOperation BeginUnloadUnusedAssets()
    {
        System.GC.Collect();
        return Resources.UnloadUnusedAssets();
    }
}
