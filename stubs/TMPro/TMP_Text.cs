// Stand-in for TMPro.TMP_Text, TextMeshProUGUI and TextMeshPro (outside code: TextMesh Pro package).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>TextMesh Pro text: keeps its string, font, materials and colours.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected TMP_SpriteAsset m_spriteAsset;
        [SerializeField] protected VertexGradient m_fontColorGradient = new VertexGradient(Color.white);
        [SerializeField] protected bool m_isRightToLeft;

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; } }
        /// <summary>The material shared with the font; setting the instance material replaces it here too.</summary>
        public virtual Material fontSharedMaterial { get { return m_sharedMaterial; } set { m_sharedMaterial = value; } }
        public virtual Material fontMaterial { get { return m_sharedMaterial; } set { m_sharedMaterial = value; } }
        public TMP_SpriteAsset spriteAsset { get { return m_spriteAsset; } set { m_spriteAsset = value; } }
        public VertexGradient colorGradient { get { return m_fontColorGradient; } set { m_fontColorGradient = value; } }
        public bool isRightToLeftText { get { return m_isRightToLeft; } set { m_isRightToLeft = value; } }
    }

    /// <summary>TextMesh Pro text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>TextMesh Pro text in the world.</summary>
    public class TextMeshPro : TMP_Text { }
}
