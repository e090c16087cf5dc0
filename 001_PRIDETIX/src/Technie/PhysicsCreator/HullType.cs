using UnityEngine;

namespace Technie.PhysicsCreator {
    /// <summary>
    /// The type of geometry used to construct a generated collider
    /// </summary>
    public enum HullType {
        /// <summary>
        /// The collider is constructed using box primitives.
        /// </summary>
        Box,

        /// <summary>
        /// The collider is constructed using a convex hull.
        /// </summary>
        ConvexHull,

        /// <summary>
        /// The collider is constructed using a sphere.
        /// </summary>
        Sphere,

        /// <summary>
        /// The collider is generated using a mesh where each triangle is a surface
        /// </summary>
        Face
    }
}
