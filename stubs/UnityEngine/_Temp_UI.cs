// TEMPORARY stand-ins for UnityEngine.Sprite, Material and Camera (outside code: Unity engine),
// only so the UI stand-ins compile before the rendering stand-ins are merged. Delete this file at merge.
namespace UnityEngine
{
    public class Sprite : Object { }
    public class Material : Object { }
    public class Camera : Behaviour { }
}
