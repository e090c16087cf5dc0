// Stand-in for UnityEngine.Physics (outside code: Unity engine). Queries answer from collider bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Ray, sweep and overlap queries against the world boxes of the active colliders.</summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        private static readonly HashSet<(Collider, Collider)> _ignoredPairs = new HashSet<(Collider, Collider)>();
        private static readonly int[] _ignoredLayers = new int[32];

        #region Ignoring
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) { _ignoredPairs.Add((collider1, collider2)); _ignoredPairs.Add((collider2, collider1)); }
            else { _ignoredPairs.Remove((collider1, collider2)); _ignoredPairs.Remove((collider2, collider1)); }
        }
        internal static void ForgetDestroyed() { _ignoredPairs.RemoveWhere(p => !Object.IsAlive(p.Item1) || !Object.IsAlive(p.Item2)); }
        public static bool GetIgnoreCollision(Collider collider1, Collider collider2) { return _ignoredPairs.Contains((collider1, collider2)); }
        /// <summary>
        /// Unity's IgnoreLayerCollision takes a third argument, ignore, which defaults to true and
        /// can turn the pairing back off. This stub has no such argument, so a layer pair that has
        /// been ignored here stays ignored.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) { _ignoredLayers[layer1] |= 1 << layer2; _ignoredLayers[layer2] |= 1 << layer1; }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (_ignoredLayers[layer1] & (1 << layer2)) != 0; }

        /// <summary>Whether two colliders may touch: different bodies, not ignored by pair or by layer.</summary>
        internal static bool CanTouch(Collider a, Collider b)
        {
            if (a.gameObject == b.gameObject || GetIgnoreCollision(a, b) || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) return false;
            Rigidbody ra = a.attachedRigidbody;
            return ra == null || ra != b.attachedRigidbody;
        }
        #endregion

        /// <summary>The active colliders on the mask's layers, with triggers kept or left out as asked.</summary>
        internal static List<Collider> Colliders(int layerMask, QueryTriggerInteraction triggers)
        {
            bool hitTriggers = triggers == QueryTriggerInteraction.UseGlobal ? queriesHitTriggers : triggers == QueryTriggerInteraction.Collide;
            var found = new List<Collider>();
            foreach (GameObject go in GameObject.all)
            {
                if (!Object.IsAlive(go) || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.isActive && (hitTriggers || !col.isTrigger)) found.Add(col);
                }
            }
            return found;
        }

        #region Sweeps
        /// <summary>
        /// Moves a box of half size <paramref name="expand"/> (zero for a ray) from origin along direction and
        /// gives every collider it meets within maxDistance, nearest first. Colliders it starts inside are left out,
        /// unless <paramref name="startInside"/> (Unity's cast-all sweeps): then they come at distance 0, with a zero
        /// point and the normal against the direction.
        /// </summary>
        private static List<RaycastHit> Sweep(Vector3 origin, Vector3 direction, Vector3 expand, float maxDistance, int layerMask, QueryTriggerInteraction triggers, bool startInside = false)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in Colliders(layerMask, triggers))
            {
                Bounds b = c.bounds;
                // Each collider's world box is grown by expand on every side, and a ray is then
                // tested against it. A sphere cast therefore moves a cube of half size radius, and
                // it can hit a box near its edges and corners where Unity's sphere would pass by.
                var swept = new Bounds(b.center, b.size + expand * 2f);
                if (startInside && swept.Contains(origin))
                {
                    hits.Add(new RaycastHit { collider = c, distance = 0f, normal = -dir, point = Vector3.zero });
                    continue;
                }
                if (!Entry(swept, origin, dir, out float distance, out Vector3 normal) || distance > maxDistance) continue;
                Vector3 at = origin + dir * distance;
                hits.Add(new RaycastHit { collider = c, distance = distance, normal = normal, point = expand == Vector3.zero ? at : b.ClosestPoint(at) });
            }
            // In Unity, RaycastAll, SphereCastAll and BoxCastAll return hits in no defined order.
            // The sort here makes them come back ordered by distance.
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        /// <summary>Slab test from outside the box: the entry distance and the normal of the face entered.</summary>
        private static bool Entry(Bounds box, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 lo = box.min, hi = box.max;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-8f)
                {
                    if (origin[i] < lo[i] || origin[i] > hi[i]) return false;
                    continue;
                }
                float t0 = (lo[i] - origin[i]) / dir[i], t1 = (hi[i] - origin[i]) / dir[i];
                if (t0 > t1) { float t = t0; t0 = t1; t1 = t; }
                if (t0 > tMin) { tMin = t0; axis = i; }
                tMax = Math.Min(tMax, t1);
                if (tMin > tMax) return false;
            }
            if (axis < 0 || tMin < 0f) return false;
            distance = tMin;
            normal[axis] = dir[axis] > 0f ? -1f : 1f;
            return true;
        }

        private static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        /// <summary>The half size of the world box around a rotated box.</summary>
        private static Vector3 RotatedExtents(Vector3 halfExtents, Quaternion orientation)
        {
            Vector3 x = orientation * new Vector3(halfExtents.x, 0f, 0f), y = orientation * new Vector3(0f, halfExtents.y, 0f), z = orientation * new Vector3(0f, 0f, halfExtents.z);
            return new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Sweep(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Sweep(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Sweep(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(start, end - start, (end - start).magnitude, layerMask, queryTriggerInteraction);
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Sweep(origin, direction, Vector3.one * radius, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Sweep(origin, direction, Vector3.one * radius, maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation = default(Quaternion), float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return BoxCast(center, halfExtents, direction, out _, orientation, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation = default(Quaternion), float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // A rotated box is swept as the axis-aligned box that encloses it. For example, a box
            // of half size (1, 1, 1) turned 45 degrees about Y sweeps with half size about (1.41,
            // 1, 1.41). It can therefore report hits that Unity's oriented box would miss.
            return First(Sweep(center, direction, RotatedExtents(halfExtents, Orientation(orientation)), maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation = default(Quaternion), float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Sweep(center, direction, RotatedExtents(halfExtents, Orientation(orientation)), maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }
        /// <summary>An omitted orientation (all zero) means none, as in Unity's overloads without one.</summary>
        private static Quaternion Orientation(Quaternion q) { return q.x == 0f && q.y == 0f && q.z == 0f && q.w == 0f ? Quaternion.identity : q; }
        #endregion

        #region Overlaps
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Colliders(layerMask, queryTriggerInteraction).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;
        }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // As in BoxCast, the orientation only widens the query to an enclosing axis-aligned
            // box. Colliders near the corners of that wider box are returned, where Unity's
            // oriented OverlapBox would leave them out.
            var box = new Bounds(center, RotatedExtents(halfExtents, Orientation(orientation)) * 2f);
            return Colliders(layerMask, queryTriggerInteraction).Where(c => c.bounds.Intersects(box)).ToArray();
        }
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Colliders(layerMask, queryTriggerInteraction).Where(c => SegmentSqrDistance(c.bounds, point0, point1) <= radius * radius).ToArray();
        }
        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return OverlapCapsule(start, end, radius, layerMask, queryTriggerInteraction).Length > 0;
        }

        /// <summary>The squared distance from a box to a segment: the distance is convex along the segment, so a ternary search finds it.</summary>
        private static float SegmentSqrDistance(Bounds box, Vector3 a, Vector3 b)
        {
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (box.SqrDistance(Vector3.Lerp(a, b, m1)) <= box.SqrDistance(Vector3.Lerp(a, b, m2))) hi = m2; else lo = m1;
            }
            return box.SqrDistance(Vector3.Lerp(a, b, (lo + hi) * 0.5f));
        }
        #endregion
    }
}
