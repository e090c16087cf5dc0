using System.Collections;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// A scripted conversation: started by an actor, it brings in that actor and every live actor
/// whose character appears in its actions, runs its actions in order (each is announced to the
/// actors as it starts), then stops them and ends. An instance made for one run is destroyed when
/// it ends.
/// </summary>
public class Conversation : MonoBehaviour
{
    public enum ConversationType { Normal, Tutorial, MissionDialogue, Cutscene }

    public class ConversationEvent : SecureEvent<Conversation> { }

    [SerializeField] private ConversationType _conversationType = ConversationType.Normal;
    [SerializeField] private List<ConversationAction> _actions;
    [SerializeField] private bool _useRegionLoadingOnCamera = false;
    [SerializeField] private bool _useDepthOfField = true;
    [SerializeField] private bool _forceTransformToBen = false;
    [SerializeField] private bool _transformBackAfter = false;
    [SerializeField] private bool _destroyOnEnd = true;

    private Coroutine _routine;

    public ConversationType conversationType { get { return _conversationType; } }
    public List<ConversationAction> actions { get { return _actions; } }
    public bool useRegionLoadingOnCamera { get { return _useRegionLoadingOnCamera; } }
    public bool useDepthOfField { get { return _useDepthOfField; } }
    public bool forceTransformToBen { get { return _forceTransformToBen; } }
    public bool transformBackAfter { get { return _transformBackAfter; } }

    public Actor sourceActor { get; private set; }
    public List<Actor_Conversation> actors { get; private set; } = new List<Actor_Conversation>();
    public ConversationAction currentAction { get; private set; }
    public bool running { get { return _routine != null; } }

    public ConversationEvent conversationEndedEvent { get; private set; } = new ConversationEvent();
    public Actor_Conversation.ConversationActionEvent conversationActionEvent { get; private set; } = new Actor_Conversation.ConversationActionEvent();

    private void Awake()
    {
        // Without a list set, the actions are those under this object, in hierarchy order.
        if (_actions.Count == 0)
            _actions.AddRange(GetComponentsInChildren<ConversationAction>(true));
    }

    public void StartConversation(Actor newSourceActor)
    {
        if (running)
            return;

        sourceActor = newSourceActor;
        actors.Clear();
        AddActor(sourceActor != null ? sourceActor.GetBehaviour<Actor_Conversation>() : null);
        foreach (ConversationAction action in _actions)
        {
            if (action is ConAct_Speak)
                AddActor(Actor_Conversation.GetActorByCharacterData(((ConAct_Speak)action).characterData));
            else if (action is ConAct_Animation)
                AddActor(Actor_Conversation.GetActorByCharacterData(((ConAct_Animation)action).characterData));
        }

        foreach (Actor_Conversation actor in actors)
            actor.StartConversation(this);

        _routine = StartCoroutine(RunActions());
    }

    /// <summary>
    /// Ends the conversation early, cancelling the action that is running.
    /// </summary>
    public void StopConversation()
    {
        if (!running)
            return;

        StopCoroutine(_routine);
        if (currentAction != null)
            currentAction.Cancel();
        EndConversation();
    }

    private void AddActor(Actor_Conversation actor)
    {
        if (actor != null && !actors.Contains(actor))
            actors.Add(actor);
    }

    private IEnumerator RunActions()
    {
        foreach (ConversationAction action in _actions.ToArray())
        {
            if (action == null)
                continue;

            currentAction = action;
            // The action knows its conversation before the actors that are told of it read it.
            IEnumerator run = action.Run(this);
            foreach (Actor_Conversation actor in actors)
                actor.ConversationActionStarted(action);
            conversationActionEvent.Invoke(action);

            yield return run;
        }

        EndConversation();
    }

    private void EndConversation()
    {
        _routine = null;
        currentAction = null;

        foreach (Actor_Conversation actor in actors)
        {
            if (actor != null && actor.currentConversation == this)
                actor.StopConversation();
        }

        conversationEndedEvent.Invoke(this);

        if (_destroyOnEnd)
            Destroy(gameObject);
    }
}
