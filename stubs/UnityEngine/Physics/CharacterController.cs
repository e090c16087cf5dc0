// Stand-in for UnityEngine.CharacterController (outside code: Unity engine).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An upright capsule moved by <see cref="Move"/>: blocked sideways and upwards by the boxes of solid colliders,
    /// it stops on top of the one below and is then grounded.
    /// </summary>
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float stepOffset { get; set; } = 0.3f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        internal override Bounds WorldBounds() { return CapsuleToWorld(center, radius, height, 1); }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!isActive)
            {
                Debug.LogWarning("CharacterController.Move called on inactive controller");
                return CollisionFlags.None;
            }
            var touched = new List<ControllerColliderHit>();
            List<Collider> solids = Physics.Colliders(Physics.AllLayers, QueryTriggerInteraction.Ignore).FindAll(c => c != this && Physics.CanTouch(this, c));
            Vector3 start = transform.position;
            CollisionFlags flags = CollisionFlags.None;
            Bounds b = WorldBounds();

            // Sideways, an axis at a time: a move that would newly overlap a box above step height is undone.
            for (int axis = 0; axis < 3; axis += 2)
            {
                if (motion[axis] == 0f) continue;
                Vector3 step = Vector3.zero;
                step[axis] = motion[axis];
                Collider wall = solids.Find(c => !Overlaps(Moved(b, Vector3.zero), c.bounds) && Overlaps(Moved(b, step), c.bounds));
                if (wall == null) { b.center += step; continue; }
                flags |= CollisionFlags.Sides;
                Vector3 n = Vector3.zero;
                n[axis] = -Mathf.Sign(motion[axis]);
                touched.Add(Hit(wall, wall.bounds.ClosestPoint(b.center), n, motion));
            }

            // Upwards and downwards: stop under the lowest ceiling, or on the highest top, stepping up onto one within step height.
            float dy = motion.y;
            Collider landed = null;
            foreach (Collider c in solids)
            {
                Bounds o = c.bounds;
                if (o.max.x <= b.min.x || o.min.x >= b.max.x || o.max.z <= b.min.z || o.min.z >= b.max.z) continue;
                if (motion.y < 0f && o.max.y <= b.min.y + Mathf.Max(stepOffset, 0.01f) && o.max.y >= b.min.y + dy)
                {
                    dy = o.max.y - b.min.y;
                    landed = c;
                }
                else if (motion.y > 0f && o.min.y >= b.max.y - 0.01f && o.min.y < b.max.y + dy)
                {
                    dy = Mathf.Max(o.min.y - b.max.y, 0f);
                    flags |= CollisionFlags.Above;
                    touched.Add(Hit(c, new Vector3(b.center.x, o.min.y, b.center.z), Vector3.down, motion));
                }
            }
            if (landed != null)
            {
                flags |= CollisionFlags.Below;
                touched.Add(Hit(landed, new Vector3(b.center.x, landed.bounds.max.y, b.center.z), Vector3.up, motion));
            }
            b.center += new Vector3(0f, dy, 0f);

            transform.position = start + (b.center - WorldBounds().center);
            Vector3 moved = transform.position - start;
            velocity = Time.deltaTime > 0f ? moved / Time.deltaTime : Vector3.zero;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            collisionFlags = flags;
            foreach (ControllerColliderHit hit in touched) SendHit(hit);
            return flags;
        }

        /// <summary>Strict overlap, so resting on a top or against a side does not count as inside.</summary>
        private static bool Overlaps(Bounds a, Bounds o)
        {
            return a.min.x < o.max.x && a.max.x > o.min.x && a.min.y < o.max.y && a.max.y > o.min.y && a.min.z < o.max.z && a.max.z > o.min.z;
        }
        private Bounds Moved(Bounds b, Vector3 step)
        {
            // The bottom is lifted by the step offset so ground underfoot and low steps do not block.
            var m = new Bounds(b.center + step, b.size);
            m.min = new Vector3(m.min.x, Mathf.Min(m.min.y + stepOffset, m.max.y), m.min.z);
            return m;
        }

        private ControllerColliderHit Hit(Collider c, Vector3 point, Vector3 normal, Vector3 motion)
        {
            return new ControllerColliderHit { controller = this, collider = c, point = point, normal = normal, moveDirection = motion.normalized, moveLength = motion.magnitude };
        }

        private void SendHit(ControllerColliderHit hit)
        {
            foreach (Component c in gameObject.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.awoken || !mb.isActiveAndEnabled || mb.messages.OnControllerColliderHit == null) continue;
                PlayerLoop.Send(mb, mb.messages.OnControllerColliderHit, hit);
            }
        }
    }
}
