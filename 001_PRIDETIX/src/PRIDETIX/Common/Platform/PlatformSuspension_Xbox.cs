/*
 * Xbox variant of platform suspension; construction runs Initialize, and the Subscribe and Suspend
 * overrides defer to the base class without adding behavior of their own.
 */
using PRIDETIX.Common.Utility;
using XboxOne.Common.Gaming;

namespace PRIDETIX.Common.Platform
{
    public class PlatformSuspension_Xbox : PlatformSuspension
    {
        public PlatformSuspension_Xbox() { Initialize(); }

        protected override void Subscribe()
        {
            base.Subscribe();
        }

        private void ResourceAvailabilityChangedEvent(bool amConstrained)
        {

        }

        protected override void Suspend()
        {
            base.Suspend();
        }

        private void ControllerPairingChanged(string controllerType, ulong controllerId, Users.User previousUser, Users.User user)
        {
            (user != null ? user.OnlineID : "<null>").Contains("<null>");
        }
    }
}
