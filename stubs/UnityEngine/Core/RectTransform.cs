// Stand-in for UnityEngine.RectTransform (outside code: Unity engine): keeps the layout values it is given.
namespace UnityEngine
{
    /// <summary>A Transform with a rectangle for UI layout.</summary>
    public class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f), _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _anchoredPosition, _sizeDelta = new Vector2(100f, 100f);

        public enum Edge { Left, Right, Top, Bottom }
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }
        public Vector2 anchoredPosition { get { return _anchoredPosition; } set { _anchoredPosition = value; localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return new Vector3(_anchoredPosition.x, _anchoredPosition.y, localPosition.z); } set { anchoredPosition = value; localPosition = value; } }
        public Vector2 offsetMin { get { return _anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); } set { Vector2 max = offsetMax; SetOffsets(value, max); } }
        public Vector2 offsetMax { get { return _anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); } set { Vector2 min = offsetMin; SetOffsets(min, value); } }
        public Rect rect { get { return new Rect(-_pivot.x * _sizeDelta.x, -_pivot.y * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y); } }

        private void SetOffsets(Vector2 min, Vector2 max)
        {
            _sizeDelta = max - min;
            anchoredPosition = min + Vector2.Scale(_sizeDelta, _pivot);
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) _sizeDelta.x = size; else _sizeDelta.y = size;
        }
    }
}
