using UnityEngine;

/// <summary>
/// The fill light rig of conversations: the scene's rig is moved to light the speaker's face
/// from the camera's side.
/// </summary>
public class ConversationLightingRig : MonoBehaviour
{
    private static ConversationLightingRig _instance;

    private void Awake()
    {
        _instance = this;
    }

    public static void PlaceLightingRig(Vector3 position, Quaternion rotation)
    {
        if (_instance == null)
            return;

        _instance.transform.position = position;
        _instance.transform.rotation = rotation;
    }
}
