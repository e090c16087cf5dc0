// Stand-in for FMOD.Studio.VCA (outside code: FMOD).
namespace FMOD.Studio
{
    /// <summary>A volume control handed out by RuntimeManager.GetVCA; copies share the volume.</summary>
    public struct VCA
    {
        internal sealed class State
        {
            public string path;
            public float volume = 1f;
        }

        internal readonly State state;

        internal VCA(State state)
        {
            this.state = state;
        }

        public bool isValid()
        {
            return state != null;
        }

        public RESULT setVolume(float volume)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume, out float finalVolume)
        {
            volume = isValid() ? state.volume : 0f;
            finalVolume = volume;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }
}
