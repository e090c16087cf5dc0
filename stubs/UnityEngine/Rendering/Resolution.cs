// Stand-in for UnityEngine.Resolution (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>A display size and refresh rate.</summary>
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }
}
