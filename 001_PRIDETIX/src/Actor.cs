using System;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Root of a character. Holds its behaviours, answers GetBehaviour by type, and runs each
/// behaviour's reference assignment, initialization, per-frame updates and termination.
/// Behaviours added later (a transformation's set) are initialized on the next update, after the
/// adder has refreshed the dictionary and reassigned references.
/// </summary>
public class Actor : MonoBehaviour
{
    public class ActorEvent : SecureEvent<Actor> { }

    [SerializeField] private List<ActorBehaviour> _actorBehaviours;
    [SerializeField] private bool _initializeOnStart = true;
    [SerializeField] private bool _debug;

    private readonly Dictionary<Type, ActorBehaviour> _behaviourDictionary = new Dictionary<Type, ActorBehaviour>();

    public List<ActorBehaviour> actorBehaviours { get { return _actorBehaviours; } }
    public bool debug { get { return _debug; } set { _debug = value; } }
    public bool initialized { get; private set; }

    private void Start()
    {
        if (_initializeOnStart)
            InitializeActor();
    }

    /// <summary>
    /// Runs once: an empty list is filled with the behaviours found on this object and its
    /// children, then every behaviour gets its references before any is initialized.
    /// </summary>
    public void InitializeActor()
    {
        if (initialized)
            return;
        initialized = true;

        if (_actorBehaviours.Count == 0)
            _actorBehaviours.AddRange(GetComponentsInChildren<ActorBehaviour>(true));

        RefreshDictionary();
        AssignActorReferences();
        InitializePendingBehaviours();
    }

    public T GetBehaviour<T>() where T : ActorBehaviour
    {
        ActorBehaviour behaviour;
        if (_behaviourDictionary.TryGetValue(typeof(T), out behaviour) && behaviour != null)
            return (T)behaviour;
        return null;
    }

    public void AddBehaviours(List<ActorBehaviour> behaviours)
    {
        foreach (ActorBehaviour behaviour in behaviours)
        {
            if (behaviour != null && !_actorBehaviours.Contains(behaviour))
                _actorBehaviours.Add(behaviour);
        }
    }

    /// <summary>
    /// Removed behaviours are terminated and no longer updated.
    /// </summary>
    public void RemoveBehaviours(List<ActorBehaviour> behaviours)
    {
        foreach (ActorBehaviour behaviour in behaviours)
        {
            if (_actorBehaviours.Remove(behaviour) && behaviour != null && behaviour.initialized)
                behaviour.TerminateBehaviour();
        }
    }

    /// <summary>
    /// Maps each behaviour's type and base types to it; the first behaviour in the list wins a
    /// shared type, so GetBehaviour of a base class finds a subclass.
    /// </summary>
    public void RefreshDictionary()
    {
        _behaviourDictionary.Clear();
        foreach (ActorBehaviour behaviour in _actorBehaviours)
        {
            if (behaviour == null)
                continue;
            for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                if (!_behaviourDictionary.ContainsKey(type))
                    _behaviourDictionary.Add(type, behaviour);
            }
        }
    }

    public void AssignActorReferences()
    {
        foreach (ActorBehaviour behaviour in _actorBehaviours.ToArray())
        {
            if (behaviour != null)
                behaviour.AssignActorReferences(this);
        }
    }

    /// <summary>
    /// Behaviours added while initializing are picked up too, until none is left. Each is asked once:
    /// a behaviour may finish its initialization later (in a coroutine).
    /// </summary>
    private void InitializePendingBehaviours()
    {
        var asked = new HashSet<ActorBehaviour>();
        bool found = true;
        while (found)
        {
            found = false;
            foreach (ActorBehaviour behaviour in _actorBehaviours.ToArray())
            {
                if (behaviour != null && !behaviour.initialized && _actorBehaviours.Contains(behaviour) && asked.Add(behaviour))
                {
                    found = true;
                    if (behaviour.actor != this)
                        behaviour.AssignActorReferences(this);
                    behaviour.InitializeBehaviour(this);
                }
            }
        }
    }

    private bool Runs(ActorBehaviour behaviour)
    {
        return behaviour != null && behaviour.initialized && behaviour.enabled && _actorBehaviours.Contains(behaviour);
    }

    private void Update()
    {
        if (!initialized)
            return;

        InitializePendingBehaviours();

        foreach (ActorBehaviour behaviour in _actorBehaviours.ToArray())
        {
            if (Runs(behaviour))
                behaviour.UpdateBehaviour();
        }

        if (_debug)
        {
            foreach (ActorBehaviour behaviour in _actorBehaviours.ToArray())
            {
                if (Runs(behaviour))
                    behaviour.DebugBehaviour();
            }
        }
    }

    private void FixedUpdate()
    {
        if (!initialized)
            return;

        foreach (ActorBehaviour behaviour in _actorBehaviours.ToArray())
        {
            if (Runs(behaviour))
                behaviour.FixedUpdateBehaviour();
        }
    }

    private void LateUpdate()
    {
        if (!initialized)
            return;

        foreach (ActorBehaviour behaviour in _actorBehaviours.ToArray())
        {
            if (Runs(behaviour))
                behaviour.LateUpdateBehaviour();
        }
    }

    private void OnDestroy()
    {
        foreach (ActorBehaviour behaviour in _actorBehaviours.ToArray())
        {
            if (behaviour != null && behaviour.initialized)
                behaviour.TerminateBehaviour();
        }
    }
}
