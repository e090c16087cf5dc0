// Stand-in for UnityEngine.Canvas, CanvasGroup and RenderMode (outside code: Unity UI module).
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    /// <summary>The root of a UI hierarchy: keeps how and in which order it is drawn.</summary>
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    /// <summary>Fades and blocks a UI subtree as one.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }

        private float _alpha = 1f;
    }
}
