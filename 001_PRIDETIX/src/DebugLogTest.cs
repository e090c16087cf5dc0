/*
 * Each frame sets the logger filter from the bitwise OR of _mask1 and _mask2, then logs one Log,
 * one Warning, one Error and one message of type _mask3, to show which types pass.
 */
using UnityEngine;

public class DebugLogTest : MonoBehaviour
{
    [SerializeField] int _mask1;
    [SerializeField] int _mask2;
    [SerializeField] int _mask3;

    void Start() {

    }

    // Update is called once per frame
    void Update()
    {
        Debug.unityLogger.filterLogType = (LogType)(_mask1 | _mask2);
        Debug.Log("OK");
        Debug.LogWarning("WARNINGS");
        Debug.LogError("ERRORS");

        Debug.unityLogger.Log((LogType)_mask3, "LOGSTERS");
    }
}
