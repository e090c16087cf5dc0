// Stand-in for Unity's player loop (outside code: Unity engine). Internal; the host drives it through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Runs the behaviours, coroutines, invokes and destroy queue frame by frame.</summary>
    internal static partial class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _routines = new List<Coroutine>();
        private static readonly List<(Object obj, float due)> _destroyQueue = new List<(Object, float)>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static int _batchDepth;
        private static readonly List<GameObject> _batchObjects = new List<GameObject>();
        internal static readonly List<Exception> exceptions = new List<Exception>();

        private class InvokeEntry { public MonoBehaviour owner; public string method; public float due; public float repeat; }

        static partial void PhysicsFixedStep();
        static partial void PhysicsContacts();
        static partial void MediaUpdate();
        private static int phase;

        internal static void Reset()
        {
            behaviours.Clear(); _routines.Clear(); _destroyQueue.Clear(); _invokes.Clear(); _batchObjects.Clear(); _batchDepth = 0; exceptions.Clear();
        }

        internal static void Call(MonoBehaviour mb, Action<MonoBehaviour> message)
        {
            if (message == null) return;
            try { message(mb); }
            catch (Exception e) { Report(e); }
        }
        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Debug.LogException(e);
        }
        /// <summary>Keeps an exception logged through Debug.LogException, once.</summary>
        internal static void Logged(Exception e)
        {
            if (!exceptions.Contains(e)) exceptions.Add(e);
        }

        #region Lifecycle
        internal static void BeginBatch() { _batchDepth++; }
        internal static void EndBatch()
        {
            if (--_batchDepth > 0) return;
            GameObject[] objects = _batchObjects.ToArray();
            _batchObjects.Clear();
            foreach (GameObject go in objects)
            {
                if (!Object.IsAlive(go) || !go.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!mb.destroyed) Wake(mb);
                }
            }
        }

        /// <summary>Awake once, then OnEnable while the behaviour is enabled on an active object.</summary>
        private static void Wake(MonoBehaviour mb)
        {
            mb.DoAwake();
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.DoEnable();
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (_batchDepth > 0) { if (!_batchObjects.Contains(c.gameObject)) _batchObjects.Add(c.gameObject); return; }
            if (c.gameObject.activeInHierarchy) Wake(mb);
        }
        internal static void Register(MonoBehaviour mb, GameObject go)
        {
            behaviours.Add(mb);
            if (!_batchObjects.Contains(go)) _batchObjects.Add(go);
        }

        internal static void HierarchyActivationChanged(GameObject go, bool active)
        {
            if (_batchDepth > 0) { if (!_batchObjects.Contains(go)) _batchObjects.Add(go); }
            else
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.destroyed) continue;
                    if (active)
                    {
                        Wake(mb);
                    }
                    else
                    {
                        mb.DoDisable();
                        mb.StopAllCoroutines();
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) HierarchyActivationChanged(child.gameObject, active);
            }
        }

        internal static void DestroyBehaviour(MonoBehaviour mb)
        {
            mb.DoDisable();
            if (mb.awoken) Call(mb, mb.messages.OnDestroy);
            mb.StopAllCoroutines();
            CancelInvoke(mb, null);
            behaviours.Remove(mb);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            // A second Destroy with a sooner time brings the destruction forward, as in Unity.
            int queued = _destroyQueue.FindIndex(e => ReferenceEquals(e.obj, obj));
            if (queued >= 0)
            {
                if (Time.time + t < _destroyQueue[queued].due) _destroyQueue[queued] = (obj, Time.time + t);
                return;
            }
            _destroyQueue.Add((obj, Time.time + t));
        }
        #endregion

        #region Coroutines
        internal static void StartRoutine(Coroutine c)
        {
            _routines.Add(c);
            Step(c);
        }
        internal static void Step(Coroutine c)
        {
            try
            {
                while (!c.done)
                {
                    IEnumerator top = c.stack.Peek();
                    if (!top.MoveNext())
                    {
                        c.stack.Pop();
                        if (c.stack.Count == 0) { c.Finish(); return; }
                        continue;
                    }
                    object y = top.Current;
                    if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                    c.waiting = y;
                    c.startTime = Time.time;
                    c.yieldFrame = Time.frameCount;
                    c.yieldPhase = phase;
                    c.startRealtime = Time.realtimeSinceStartup;
                    return;
                }
            }
            catch (Exception e)
            {
                c.Finish();
                Report(e);
            }
        }
        private static bool Ready(Coroutine c, string phase)
        {
            object w = c.waiting;
            switch (w)
            {
                case WaitForFixedUpdate _: return phase == "fixed";
                case WaitForEndOfFrame _: return phase == "end";
                case WaitForSeconds s: return phase == "update" && Time.time - c.startTime >= s.seconds - 1e-5f;
                case CustomYieldInstruction cy: return phase == "update" && !cy.keepWaiting;
                case Coroutine other: return phase == "update" && other.done;
                case AsyncOperation op: return phase == "update" && op.isDone;
                default: return phase == "update";
            }
        }
        private static void RunRoutines(string phase)
        {
            foreach (Coroutine c in _routines.ToArray())
            {
                if (c.done || !Object.IsAlive(c.owner)) continue;
                if (phase == "update" && c.yieldFrame == Time.frameCount && c.yieldPhase >= 2) continue;
                if (Ready(c, phase)) Step(c);
            }
            _routines.RemoveAll(c => c.done);
        }
        #endregion

        #region Invoke
        internal static void CancelInvoke(MonoBehaviour mb, string method) { _invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method)); }
        private static void RunInvokes()
        {
            foreach (InvokeEntry i in _invokes.ToArray())
            {
                if (!_invokes.Contains(i) || Time.time < i.due - 1e-5f) continue;
                if (!Object.IsAlive(i.owner)) { _invokes.Remove(i); continue; }
                if (i.repeat > 0f) i.due += i.repeat; else _invokes.Remove(i);
                if (!i.owner.isActiveAndEnabled && i.repeat > 0f) continue;
                MethodInfo m = MessageTable.FindMethod(i.owner.GetType(), i.method);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called."); continue; }
                try { m.Invoke(i.owner, null); }
                catch (Exception e) { Report(e); }
            }
        }
        #endregion

        #region Frame
        private static IEnumerable<MonoBehaviour> Running()
        {
            return behaviours.ToArray().Where(mb => !mb.destroyed && mb.onEnableCalled && mb.enabled && mb.gameObject.activeInHierarchy)
                .OrderBy(mb => mb.messages.order);
        }
        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in Running().Where(m => !m.started).ToArray())
            {
                if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                MethodInfo start = mb.messages.StartMethod;
                if (start == null || start.GetParameters().Length != 0) continue;
                try
                {
                    object r = start.Invoke(mb, null);
                    if (r is IEnumerator e) mb.StartCoroutine(e);
                }
                catch (Exception e) { Report(e); }
            }
        }
        private static void RunMessage(Func<MessageTable, Action<MonoBehaviour>> pick)
        {
            foreach (MonoBehaviour mb in Running().ToArray())
            {
                if (!mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                Call(mb, pick(mb.messages));
            }
        }

        internal static void Frame(float dt)
        {
            Time.BeginFrame(dt);
            phase = 0;
            SceneManagement.SceneManager.RunPending();
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.BeginFixedStep();
                phase = 1;
                RunMessage(m => m.FixedUpdate);
                PhysicsFixedStep();
                RunRoutines("fixed");
                Time.EndFixedStep();
            }
            phase = 2;
            RunStarts();
            RunMessage(m => m.Update);
            MediaUpdate();
            RunInvokes();
            RunRoutines("update");
            RunMessage(m => m.LateUpdate);
            PhysicsContacts();
            phase = 5;
            RunRoutines("end");
            ProcessDestroyQueue();
            Input.EndFrame();
        }

        private static void ProcessDestroyQueue()
        {
            foreach (var entry in _destroyQueue.ToArray())
            {
                if (entry.due > Time.time + 1e-5f) continue;
                _destroyQueue.Remove(entry);
                if (Object.IsAlive(entry.obj)) entry.obj.DestroyNow();
            }
        }
        #endregion
    }
}
