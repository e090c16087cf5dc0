// Stand-in for UnityEngine.EventSystems (outside code: Unity UI package).
namespace UnityEngine.EventSystems
{
    /// <summary>Marks an interface whose methods the event system can call on a GameObject.</summary>
    public interface IEventSystemHandler { }

    /// <summary>The base of every UI component.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
