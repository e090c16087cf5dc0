/*
 * Xbox rumble variant that sets _initialized before base.Initialize. GetControllerId returns 0 for
 * any controller, Rumble yields once, and Stop does nothing.
 */
using System.Collections;

namespace PRIDETIX.Common.Platform
{
    public class PlatformRumble_Xbox : PlatformRumble
    {
        public PlatformRumble_Xbox()
        {
            Initialize();
        }

        public override void Initialize()
        {
            // The PlatformRumble constructor already dispatches to this override, so constructing
            // this class runs it a second time from this constructor.
            _initialized = true;
            base.Initialize();
        }

        ulong GetControllerId(int controller)
        {
            return 0;
        }

        public override IEnumerator Rumble(int controller, float power)
        {
            yield return 0;
        }

        public override void Stop(int controller)
        {
        }
    }
}
