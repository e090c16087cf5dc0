/*
 * Describes one conversation line as inspector data: speaker, listener, text, animation and camera
 * settings, all exposed read-only. Perform only waits _duration seconds. The other values are for
 * other code to read, such as Actor_Conversation.IsSpeaking, which compares characterData with the
 * actor's own.
 */
using System.Collections;
using PRIDETIX.Texto;
using UnityEngine;

/// <summary>
/// A line spoken by one character to another, held for its duration, with how the speaker
/// animates and how the camera and depth of field frame it.
/// </summary>
public class ConAct_Speak : ConversationAction
{
    /// <summary>
    /// IsSpeaking counts this line as a character's only when this is set and equals that
    /// character's data, so a null speaker leaves every actor not speaking.
    /// </summary>
    [SerializeField] private CharacterData _characterData = null;
    [SerializeField] private CharacterData _speakingTo = null;
    [SerializeField] private TextoData _line = null;
    /// <summary>
    /// Seconds Perform waits before returning; the line is held for that long.
    /// </summary>
    [SerializeField] private float _duration = 3f;

    [Header("Animation")]
    [SerializeField] private AnimationClip _speakerAnimationClip = null;
    /// <summary>
    /// When _loopAnim is set, _loopAnimationClip is exposed alongside it; nothing here plays either
    /// clip.
    /// </summary>
    [SerializeField] private bool _loopAnim = false;
    [SerializeField] private AnimationClip _loopAnimationClip = null;
    [SerializeField] private bool _playDefaultConvoAnim = true;
    [SerializeField] private bool _useLipFlap = true;
    [SerializeField] private bool _lookAt = true;

    [Header("Camera")]
    [SerializeField] private ConversationCameraShot _cameraShot = null;
    [SerializeField] private bool _useFillLight = false;
    /// <summary>
    /// Both a DOF character and a DOF transform can be set; nothing here chooses between them.
    /// </summary>
    [SerializeField] private CharacterData _manualDOFCharacter = null;
    [SerializeField] private Transform _manualDOFObject = null;

    public CharacterData characterData { get { return _characterData; } }
    public CharacterData speakingTo { get { return _speakingTo; } }
    public TextoData line { get { return _line; } }
    public AnimationClip speakerAnimationClip { get { return _speakerAnimationClip; } }
    public bool loopAnim { get { return _loopAnim; } }
    public AnimationClip loopAnimationClip { get { return _loopAnimationClip; } }
    public bool playDefaultConvoAnim { get { return _playDefaultConvoAnim; } }
    public bool useLipFlap { get { return _useLipFlap; } }
    public bool lookAt { get { return _lookAt; } }
    public ConversationCameraShot cameraShot { get { return _cameraShot; } }
    public bool useFillLight { get { return _useFillLight; } }
    public CharacterData manualDOFCharacter { get { return _manualDOFCharacter; } }
    public Transform manualDOFObject { get { return _manualDOFObject; } }

    /// <summary>
    /// WaitForSeconds runs on scaled game time, so with a time scale of 0 the line is held
    /// indefinitely.
    /// </summary>
    protected override IEnumerator Perform()
    {
        yield return new WaitForSeconds(_duration);
    }
}
