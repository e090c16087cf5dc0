// Stand-in for UnityEngine.UI.LayoutGroup, GridLayoutGroup and LayoutRebuilder (outside code: Unity UI package).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Places its children; keeps its padding. No layout is computed (nothing is drawn).</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }

    /// <summary>Places its children in a grid of cells.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }
    }

    /// <summary>Rebuilds layouts; nothing is laid out in the stand-in, so marking does nothing.</summary>
    public class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
