// Stand-in for FMODUnity.StudioListener (outside code: FMOD Unity integration).
using UnityEngine;

namespace FMODUnity
{
    /// <summary>The point events are heard from; ListenerNumber picks which of FMOD's listeners it is.</summary>
    public class StudioListener : MonoBehaviour
    {
        public int ListenerNumber = 0;
    }
}
