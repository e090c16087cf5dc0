/*
 * Flags each enabled instance so unused-asset unloading keeps it loaded.
 */
using UnityEngine;

public class MutableScriptableObject : ScriptableObject
{
    void OnEnable()
    {
        this.hideFlags = HideFlags.DontUnloadUnusedAsset;
    }
}
