/*
 * Switch rich presence that, once initialized, passes the shared in-game presence text to its
 * SetPresence method.
 */
namespace PRIDETIX.Common.Platform
{
    public class PlatformRichPresence_Switch : PlatformRichPresence
    {
        protected override void Initialized()    
        {
            SetPresence(_inGamePresence);
        }

        private void SetPresence(string presence)
        {


        }
    }
}
