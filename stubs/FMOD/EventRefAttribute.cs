// Stand-in for FMODUnity.EventRefAttribute (outside code: FMOD Unity integration).
using UnityEngine;

namespace FMODUnity
{
    /// <summary>Marks a string field as an FMOD event path.</summary>
    public class EventRefAttribute : PropertyAttribute
    {
    }
}
