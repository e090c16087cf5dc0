// Stand-in for TMPro.TMP_FontAsset, TMP_SpriteAsset and VertexGradient (outside code: TextMesh Pro package).
using System;
using UnityEngine;

namespace TMPro
{
    /// <summary>The base of TextMesh Pro assets.</summary>
    public abstract class TMP_Asset : ScriptableObject
    {
        public Material material;
    }

    /// <summary>A font for TextMesh Pro.</summary>
    public class TMP_FontAsset : TMP_Asset { }

    /// <summary>Sprites that TextMesh Pro text can show inline.</summary>
    public class TMP_SpriteAsset : TMP_Asset { }

    /// <summary>The colours of the four corners of a character.</summary>
    [Serializable]
    public struct VertexGradient
    {
        public Color topLeft;
        public Color topRight;
        public Color bottomLeft;
        public Color bottomRight;

        public VertexGradient(Color color) { topLeft = topRight = bottomLeft = bottomRight = color; }
    }
}
