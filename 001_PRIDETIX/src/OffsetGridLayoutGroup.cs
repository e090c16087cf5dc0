namespace UnityEngine.UI
{
    /// <summary>
    /// The menus' grid layout: a GridLayoutGroup whose padding, spacing and cell size the menus set.
    /// </summary>
    public class OffsetGridLayoutGroup : GridLayoutGroup
    {
    }
}
