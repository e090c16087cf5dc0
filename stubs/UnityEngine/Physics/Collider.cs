// Stand-in for UnityEngine.Collider (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>A shape of a GameObject that queries and triggers answer from; its world box is <see cref="bounds"/>.</summary>
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(true); } }

        /// <summary>The world box; empty when the collider is disabled or its object inactive, as in Unity.</summary>
        public Bounds bounds { get { return isActive ? WorldBounds() : new Bounds(); } }

        internal bool isActive { get { return IsAlive(this) && enabled && gameObject.activeInHierarchy; } }

        internal abstract Bounds WorldBounds();

        /// <summary>The nearest point of the collider's box; the point itself when inside.</summary>
        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }

        /// <summary>The world box of a local box (centre, size) under the transform: position, rotation and lossy scale.</summary>
        internal Bounds BoxToWorld(Vector3 localCenter, Vector3 localSize)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            var b = new Bounds(m.MultiplyPoint3x4(localCenter), Vector3.zero);
            Vector3 e = localSize * 0.5f;
            for (int i = 0; i < 8; i++)
            {
                b.Encapsulate(m.MultiplyPoint3x4(localCenter + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            }
            return b;
        }

        /// <summary>The world box of a capsule along a local axis (0 X, 1 Y, 2 Z).</summary>
        internal Bounds CapsuleToWorld(Vector3 localCenter, float radius, float height, int direction)
        {
            Vector3 s = transform.lossyScale;
            s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            float axisScale = s[direction];
            float r = radius * Mathf.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]);
            float half = Mathf.Max(height * axisScale * 0.5f - r, 0f);
            Vector3 axis = Vector3.zero;
            axis[direction] = 1f;
            Vector3 c = transform.TransformPoint(localCenter);
            Vector3 a = transform.rotation * axis * half;
            var b = new Bounds(c + a, Vector3.one * 2f * r);
            b.Encapsulate(new Bounds(c - a, Vector3.one * 2f * r));
            return b;
        }
    }
}
