// Stand-in for FMOD.Studio.EventDescription (outside code: FMOD).
namespace FMOD.Studio
{
    /// <summary>The description of an event; answers the path its instance was created from.</summary>
    public struct EventDescription
    {
        private readonly string _path;

        internal EventDescription(string path)
        {
            _path = path;
        }

        public bool isValid()
        {
            return _path != null;
        }

        public RESULT getPath(out string path)
        {
            path = _path;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }
}
