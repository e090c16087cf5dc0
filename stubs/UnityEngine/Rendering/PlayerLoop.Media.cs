// Stand-in for Unity's player loop (outside code: Unity engine): the per-frame step of the video players
// and playable directors.
using UnityEngine.Playables;
using UnityEngine.Video;

namespace UnityEngine
{
    internal static partial class PlayerLoop
    {
        static partial void MediaUpdate()
        {
            VideoPlayer.all.RemoveAll(v => v.destroyed);
            foreach (VideoPlayer v in VideoPlayer.all.ToArray()) { try { v.Tick(Time.unscaledDeltaTime); } catch (System.Exception e) { Report(e); } }
            PlayableDirector.all.RemoveAll(d => d.destroyed);
            foreach (PlayableDirector d in PlayableDirector.all.ToArray()) { try { d.Tick(Time.deltaTime, Time.unscaledDeltaTime); } catch (System.Exception e) { Report(e); } }
        }
    }
}
