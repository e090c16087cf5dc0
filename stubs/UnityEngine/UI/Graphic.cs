// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (outside code: Unity UI package).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A drawable UI element: keeps its colour.</summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    /// <summary>A Graphic that a Mask can clip.</summary>
    public abstract class MaskableGraphic : Graphic
    {
    }
}
