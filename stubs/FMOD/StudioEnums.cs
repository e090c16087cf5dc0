// Stand-in for the FMOD Studio enums STOP_MODE and PLAYBACK_STATE (outside code: FMOD).
namespace FMOD.Studio
{
    /// <summary>How an event stops.</summary>
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    /// <summary>Where an event instance is in its playback.</summary>
    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING
    }
}
