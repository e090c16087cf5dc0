// Stand-in for PathCreation.PathCreator (outside code: PathCreation asset).
using UnityEngine;

namespace PathCreation
{
    /// <summary>Holds the path of a rail, chase or trail; the scene sets it.</summary>
    public class PathCreator : MonoBehaviour
    {
        public VertexPath path { get; set; }
    }
}
