using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// An actor's part in conversations: who it is (its character data), whether it is in a
/// conversation and whether that conversation stops gameplay, and the events other behaviours
/// follow as the conversation starts, runs its actions and stops.
/// </summary>
public class Actor_Conversation : ActorBehaviour
{
    public class ConversationEvent : SecureEvent<Conversation> { }
    public class ConversationActionEvent : SecureEvent<ConversationAction> { }

    private static readonly List<Actor_Conversation> _actors = new List<Actor_Conversation>();

    [SerializeField] protected CharacterData _characterData;
    [SerializeField] private float _headHeight = 1.75f;

    public CharacterData characterData { get { return _characterData; } }
    /// <summary>Height of the head above the actor's root, where cameras and looks aim.</summary>
    public float headHeight { get { return _headHeight; } }

    public Conversation currentConversation { get; private set; }
    public bool conversing { get { return currentConversation != null; } }
    /// <summary>Every conversation but a tutorial takes control from the player.</summary>
    public bool gameplayStopped { get { return conversing && currentConversation.conversationType != Conversation.ConversationType.Tutorial; } }

    public ConversationEvent startConversationEvent { get; private set; } = new ConversationEvent();
    public ConversationEvent stopConversationEvent { get; private set; } = new ConversationEvent();
    public ConversationActionEvent conversationActionEvent { get; private set; } = new ConversationActionEvent();

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        if (!_actors.Contains(this))
            _actors.Add(this);
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        _actors.Remove(this);
    }

    /// <summary>
    /// The live actor playing this character, or null.
    /// </summary>
    public static Actor_Conversation GetActorByCharacterData(CharacterData characterData)
    {
        if (characterData == null)
            return null;

        return _actors.Find(a => a != null && a.characterData == characterData);
    }

    public virtual void StartConversation(Conversation conversation)
    {
        currentConversation = conversation;
        startConversationEvent.Invoke(conversation);
    }

    public virtual void StopConversation()
    {
        Conversation conversation = currentConversation;
        currentConversation = null;

        if (conversation != null)
            stopConversationEvent.Invoke(conversation);
    }

    /// <summary>
    /// Destroys every movement source of the actor, so nothing moves it while it talks.
    /// </summary>
    protected void CleanUpMovementSources()
    {
        Actor_Movement movement = GetBehaviour<Actor_Movement>();
        if (movement == null)
            return;

        foreach (MovementSource source in movement.movementGroup.movementSources.ToArray())
            source.Destroy();
    }

    public void ConversationActionStarted(ConversationAction conversationAction)
    {
        conversationActionEvent.Invoke(conversationAction);
    }

    /// <summary>
    /// True while the conversation's current action is a line spoken by this character.
    /// </summary>
    public bool IsSpeaking()
    {
        if (!conversing)
            return false;

        ConAct_Speak speak = currentConversation.currentAction as ConAct_Speak;
        return speak != null && speak.characterData != null && speak.characterData == _characterData;
    }
}
