using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>
    /// A grid layout whose rows can be shifted sideways by a fixed offset each.
    /// </summary>
    public class OffsetGridLayoutGroup : GridLayoutGroup
    {
        [SerializeField] private Vector2 _rowOffset;

        public Vector2 rowOffset { get { return _rowOffset; } set { _rowOffset = value; } }
    }
}
