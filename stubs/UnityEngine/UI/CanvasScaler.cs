// Stand-in for UnityEngine.UI.CanvasScaler (outside code: Unity UI package).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Keeps how a canvas scales with the screen.</summary>
    public class CanvasScaler : UIBehaviour
    {
        [Range(0f, 1f)] [SerializeField] protected float m_MatchWidthOrHeight;

        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
    }
}
