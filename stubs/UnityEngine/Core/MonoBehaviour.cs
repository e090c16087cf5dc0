// Stand-in for UnityEngine.MonoBehaviour (outside code: Unity engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A scripted component run by the player loop.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnableCalled;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        private MessageTable _messages;
        internal MessageTable messages { get { return _messages ?? (_messages = MessageTable.For(GetType())); } }

        internal void DoAwake()
        {
            if (awoken) return;
            awoken = true;
            PlayerLoop.Call(this, messages.Awake);
        }
        internal void DoEnable()
        {
            if (onEnableCalled) return;
            onEnableCalled = true;
            PlayerLoop.Call(this, messages.OnEnable);
        }
        internal void DoDisable()
        {
            if (!onEnableCalled) return;
            onEnableCalled = false;
            PlayerLoop.Call(this, messages.OnDisable);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            PlayerLoop.StartRoutine(c);
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.Where(c => c.Runs(routine)).ToArray()) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }
    }

    /// <summary>The engine messages that a MonoBehaviour type declares, found once per type.</summary>
    internal sealed class MessageTable
    {
        private static readonly Dictionary<Type, MessageTable> _tables = new Dictionary<Type, MessageTable>();
        public Action<MonoBehaviour> Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
        public MethodInfo StartMethod, OnTriggerEnter, OnTriggerStay, OnTriggerExit, OnCollisionEnter, OnControllerColliderHit;
        public int order;

        public static MessageTable For(Type t)
        {
            if (_tables.TryGetValue(t, out MessageTable table)) return table;
            table = new MessageTable();
            table.Awake = Find(t, "Awake");
            table.OnEnable = Find(t, "OnEnable");
            table.StartMethod = FindMethod(t, "Start");
            table.Update = Find(t, "Update");
            table.FixedUpdate = Find(t, "FixedUpdate");
            table.LateUpdate = Find(t, "LateUpdate");
            table.OnDisable = Find(t, "OnDisable");
            table.OnDestroy = Find(t, "OnDestroy");
            table.OnApplicationQuit = Find(t, "OnApplicationQuit");
            table.OnTriggerEnter = FindMethod(t, "OnTriggerEnter");
            table.OnTriggerStay = FindMethod(t, "OnTriggerStay");
            table.OnTriggerExit = FindMethod(t, "OnTriggerExit");
            table.OnCollisionEnter = FindMethod(t, "OnCollisionEnter");
            table.OnControllerColliderHit = FindMethod(t, "OnControllerColliderHit");
            var exec = (DefaultExecutionOrder)t.GetCustomAttribute(typeof(DefaultExecutionOrder), true);
            table.order = exec == null ? 0 : exec.order;
            _tables[t] = table;
            return table;
        }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            for (Type c = t; c != null && c != typeof(MonoBehaviour) && c != typeof(ScriptableObject); c = c.BaseType)
            {
                MethodInfo m = c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                if (m != null) return m;
            }
            return null;
        }
        private static Action<MonoBehaviour> Find(Type t, string name)
        {
            MethodInfo m = FindMethod(t, name);
            if (m == null || m.GetParameters().Length != 0) return null;
            // Any of these messages that returns IEnumerator is started as a coroutine here, while
            // Unity runs only Start and some event messages as coroutines.
            return mb => { object r = m.Invoke(mb, null); if (r is IEnumerator e) mb.StartCoroutine(e); };
        }
    }
}
