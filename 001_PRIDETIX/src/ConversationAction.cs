using System.Collections;
using UnityEngine;

/// <summary>
/// One step of a conversation. The conversation runs its actions in order, each until its
/// Perform routine ends; Cancel is called on the running one if the conversation is stopped.
/// </summary>
public abstract class ConversationAction : MonoBehaviour
{
    [SerializeField] private bool _maintainDOF = false;

    /// <summary>Keeps depth of field on through this action.</summary>
    public bool maintainDOF { get { return _maintainDOF; } }
    public Conversation parentConversation { get; private set; }

    /// <summary>Sets the action's conversation at once; the routine returned performs it.</summary>
    public IEnumerator Run(Conversation conversation)
    {
        parentConversation = conversation;
        return Perform();
    }

    protected abstract IEnumerator Perform();

    public virtual void Cancel() { }
}
