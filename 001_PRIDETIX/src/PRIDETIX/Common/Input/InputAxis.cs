using System;
using UnityEngine;

namespace PRIDETIX.Common.Input
{
    /// <summary>
    /// A two-way stick or key pair. axisRaw is what the controller wrote; axis is the same held to
    /// length 1, so a diagonal on keys is no faster than a full stick.
    /// </summary>
    [Serializable]
    public class InputAxis
    {
        public Vector2 axisRaw;

        public Vector2 axis { get { return Vector2.ClampMagnitude(axisRaw, 1f); } }
        public float x { get { return axis.x; } }
        public float y { get { return axis.y; } }
    }
}
