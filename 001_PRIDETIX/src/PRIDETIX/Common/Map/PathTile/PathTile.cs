// Imported by HitboxCollider; nothing of the namespace is used.
namespace PRIDETIX.Common.Map.PathTile { }
