// Stand-in for FMODUnity.RuntimeUtils (outside code: FMOD Unity integration).
using UnityEngine;

namespace FMODUnity
{
    /// <summary>Conversions from Unity positions and transforms to FMOD types.</summary>
    public static class RuntimeUtils
    {
        public static FMOD.VECTOR ToFMODVector(this Vector3 vector)
        {
            return new FMOD.VECTOR { x = vector.x, y = vector.y, z = vector.z };
        }

        public static FMOD.ATTRIBUTES_3D To3DAttributes(this Vector3 position)
        {
            return new FMOD.ATTRIBUTES_3D
            {
                position = position.ToFMODVector(),
                forward = Vector3.forward.ToFMODVector(),
                up = Vector3.up.ToFMODVector()
            };
        }

        public static FMOD.ATTRIBUTES_3D To3DAttributes(this Transform transform)
        {
            return new FMOD.ATTRIBUTES_3D
            {
                position = transform.position.ToFMODVector(),
                forward = transform.forward.ToFMODVector(),
                up = transform.up.ToFMODVector()
            };
        }

        public static FMOD.ATTRIBUTES_3D To3DAttributes(this GameObject gameObject)
        {
            return gameObject.transform.To3DAttributes();
        }
    }
}
