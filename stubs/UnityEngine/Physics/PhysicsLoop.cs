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

        /// <summary>Non-kinematic rigidbodies gain gravity when they use it, then move by their velocity. A body with
        /// a solid collider is stopped by the boxes of other solid colliders, as Unity's contacts would: it rests on
        /// the top below it, stops under a ceiling and does not move sideways into a box (that part of its velocity
        /// is lost).</summary>
        static partial void PhysicsFixedStep()
        {
            float dt = Time.fixedDeltaTime;
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!Object.IsAlive(go) || !go.activeInHierarchy) continue;
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb == null || rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += Physics.gravity * dt;
                Collider body = go.GetComponents<Collider>().FirstOrDefault(c => c.isActive && !c.isTrigger);
                go.transform.position += body == null ? rb.velocity * dt : Blocked(rb, body, rb.velocity * dt);
            }
        }

        private static Vector3 Blocked(Rigidbody rb, Collider body, Vector3 motion)
        {
            List<Collider> solids = Physics.Colliders(Physics.AllLayers, QueryTriggerInteraction.Ignore).FindAll(c => c.gameObject != body.gameObject && Physics.CanTouch(body, c));
            Bounds b = body.bounds;
            Vector3 velocity = rb.velocity;
            for (int axis = 0; axis < 3; axis += 2)
            {
                Bounds moved = b;
                moved.center += axis == 0 ? new Vector3(motion.x, 0f, 0f) : new Vector3(0f, 0f, motion.z);
                if (motion[axis] != 0f && solids.Exists(c => !Overlap(b, c.bounds) && Overlap(moved, c.bounds)))
                {
                    motion[axis] = 0f;
                    velocity[axis] = 0f;
                }
                else b = moved;
            }
            foreach (Collider c in solids)
            {
                Bounds o = c.bounds;
                if (o.max.x <= b.min.x || o.min.x >= b.max.x || o.max.z <= b.min.z || o.min.z >= b.max.z) continue;
                if (motion.y < 0f && o.max.y <= b.min.y + 0.01f && o.max.y >= b.min.y + motion.y)
                {
                    motion.y = o.max.y - b.min.y;
                    velocity.y = 0f;
                }
                else if (motion.y > 0f && o.min.y >= b.max.y - 0.01f && o.min.y < b.max.y + motion.y)
                {
                    motion.y = Mathf.Max(o.min.y - b.max.y, 0f);
                    velocity.y = 0f;
                }
            }
            rb.velocity = velocity;
            return motion;
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            const float e = 0.001f;
            return a.min.x < b.max.x - e && a.max.x > b.min.x + e && a.min.y < b.max.y - e && a.max.y > b.min.y + e && a.min.z < b.max.z - e && a.max.z > b.min.z + e;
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
