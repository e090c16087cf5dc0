using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One attack: a timeline of AttackAction children sampled every frame from the moment it is
/// played. It is finished after _length seconds and destroys itself at _lifetime, so effects can
/// outlast the swing.
/// </summary>
public class Attack : MonoBehaviour
{
    [SerializeField] private float _length = 1f;
    [SerializeField] private float _lifetime = 2f;
    [SerializeField] private float _comboStartTime = 0.3f;
    [SerializeField] private AnimationClip _characterAnimation;

    public Actor parentActor { get; private set; }
    public float currentTime { get; private set; }
    public bool attackFinished { get; private set; }
    public bool playing { get; private set; }
    public float comboStartTime => _comboStartTime;
    public AnimationClip characterAnimation => _characterAnimation;
    public List<AttackAction> attackActions { get; private set; } = new List<AttackAction>();

    /// <summary>
    /// Hands every action its parent and samples time 0, so actions at the very start fire on the
    /// frame the attack is played.
    /// </summary>
    public void PlayAttack(Actor newParentActor)
    {
        parentActor = newParentActor;
        attackActions = new List<AttackAction>(GetComponentsInChildren<AttackAction>(true));

        foreach (AttackAction action in attackActions)
        {
            action.Initialize(this);
        }

        currentTime = 0f;
        attackFinished = false;
        playing = true;

        SampleActions();
    }

    private void Update()
    {
        if (!playing)
        {
            return;
        }

        currentTime += Time.deltaTime;

        if (!attackFinished && currentTime >= _length)
        {
            attackFinished = true;
        }

        SampleActions();

        if (currentTime >= Mathf.Max(_length, _lifetime))
        {
            playing = false;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Ends the attack now: one last sample with attackFinished set closes every range, then the
    /// instance is destroyed.
    /// </summary>
    public void TerminateAttack()
    {
        attackFinished = true;

        if (playing)
        {
            SampleActions();
        }

        playing = false;
        Destroy(gameObject);
    }

    private void SampleActions()
    {
        foreach (AttackAction action in attackActions)
        {
            if (action != null)
            {
                action.SampleTime(currentTime);
            }
        }
    }
}
