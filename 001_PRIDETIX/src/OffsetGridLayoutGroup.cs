using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>
    /// A grid layout whose rows can be shifted sideways by a fixed offset each.
    /// </summary>
    public class OffsetGridLayoutGroup : GridLayoutGroup
    {
        [SerializeField] private Vector2 _rowOffset;
    }
}
