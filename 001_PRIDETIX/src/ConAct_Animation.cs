using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a clip on a character's animator (through its Actor_Animation) and waits for it.
/// </summary>
public class ConAct_Animation : ConversationAction
{
    [SerializeField] private CharacterData _characterData = null;
    [SerializeField] private AnimationClip _animationClip = null;
    [SerializeField] private bool _loop = false;
    [SerializeField] private float _duration = 1f;

    public CharacterData characterData { get { return _characterData; } }
    public AnimationClip animationClip { get { return _animationClip; } }
    public bool loop { get { return _loop; } }

    protected override IEnumerator Perform()
    {
        yield return new WaitForSeconds(_duration);
    }
}
