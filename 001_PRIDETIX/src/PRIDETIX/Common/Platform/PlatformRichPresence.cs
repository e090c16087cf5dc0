/*
 * Abstract rich-presence feature that gives its subclasses one shared in-game presence text.
 */
namespace PRIDETIX.Common.Platform
{
    public abstract class PlatformRichPresence : PlatformFeature
    {
        protected const string _inGamePresence = "Ben 10: Power Trip";
    }
}
