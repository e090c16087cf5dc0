// Stand-in for the FMOD core types RESULT, VECTOR and ATTRIBUTES_3D (outside code: FMOD).
namespace FMOD
{
    /// <summary>Result code of every FMOD call.</summary>
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_INVALID_PARAM,
        ERR_EVENT_NOTFOUND
    }

    /// <summary>A position or direction in FMOD's space.</summary>
    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    /// <summary>Where a 3D event sits and how it faces.</summary>
    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR forward;
        public VECTOR up;
    }
}
