using System.Collections;
using UnityEngine;

/// <summary>
/// A pause in the conversation, optionally framed by an authored camera shot.
/// </summary>
public class ConAct_Wait : ConversationAction
{
    [SerializeField] private float _duration = 1f;
    [SerializeField] private ConversationCameraShot _cameraShot = null;

    public ConversationCameraShot cameraShot { get { return _cameraShot; } }

    protected override IEnumerator Perform()
    {
        yield return new WaitForSeconds(_duration);
    }
}
