// Stand-in for UnityEngine.UI.Text (outside code: Unity UI package).
namespace UnityEngine.UI
{
    /// <summary>Legacy UI text: keeps its string.</summary>
    public class Text : MaskableGraphic
    {
        [TextArea(3, 10)] [SerializeField] protected string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
