// Stand-in for Unity's physics step and contact messages (outside code: Unity engine). Hooks of the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Moves the rigidbodies each fixed step and sends trigger and collision messages each frame.</summary>
    internal static partial class PlayerLoop
    {
        private static readonly HashSet<(Collider, Collider)> _contacts = new HashSet<(Collider, Collider)>();

        /// <summary>Non-kinematic rigidbodies gain gravity when they use it, then move by their velocity.</summary>
        static partial void PhysicsFixedStep()
        {
            float dt = Time.fixedDeltaTime;
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!Object.IsAlive(go) || !go.activeInHierarchy) continue;
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb == null || rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += Physics.gravity * dt;
                go.transform.position += rb.velocity * dt;
            }
        }

        /// <summary>
        /// Compares this frame's overlapping pairs with the last frame's: a pair with a trigger gets
        /// OnTriggerEnter, Stay or Exit on both objects; a new solid pair with a moving body gets OnCollisionEnter.
        /// A pair whose collider is gone, disabled or inactive just ends, with no message, as in Unity.
        /// </summary>
        static partial void PhysicsContacts()
        {
            List<Collider> all = Physics.Colliders(Physics.AllLayers, QueryTriggerInteraction.Collide);
            Bounds[] boxes = all.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    Collider a = all[i], b = all[j];
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider t = a; a = b; b = t; }
                    if (Physics.CanTouch(a, b)) now.Add((a, b));
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                bool entered = !_contacts.Contains((a, b));
                if (a.isTrigger || b.isTrigger) SendBoth(a, b, entered ? "OnTriggerEnter" : "OnTriggerStay");
                else if (entered && (Moving(a) || Moving(b))) SendBoth(a, b, "OnCollisionEnter");
            }
            foreach ((Collider a, Collider b) in _contacts)
            {
                if (!now.Contains((a, b)) && a.isActive && b.isActive && (a.isTrigger || b.isTrigger)) SendBoth(a, b, "OnTriggerExit");
            }
            _contacts.Clear();
            _contacts.UnionWith(now);
            Physics.ForgetDestroyed();
        }

        private static bool Moving(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            return rb != null && !rb.isKinematic;
        }

        private static void SendBoth(Collider a, Collider b, string message)
        {
            SendContact(a, b, message);
            SendContact(b, a, message);
        }

        /// <summary>Sends to every awoken behaviour of the collider's object; Unity sends contact messages to disabled behaviours too.</summary>
        private static void SendContact(Collider self, Collider other, string message)
        {
            if (!self.isActive) return;
            foreach (MonoBehaviour mb in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed || !mb.awoken) continue;
                MessageTable t = mb.messages;
                MethodInfo m = message == "OnTriggerEnter" ? t.OnTriggerEnter : message == "OnTriggerStay" ? t.OnTriggerStay : message == "OnTriggerExit" ? t.OnTriggerExit : t.OnCollisionEnter;
                if (m != null) Send(mb, m, message == "OnCollisionEnter" ? (object)new Collision(other) : other);
            }
        }

        /// <summary>Calls a message that takes one argument or none; a coroutine message is started.</summary>
        internal static void Send(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (Exception e) { Report(e); }
        }
    }
}
