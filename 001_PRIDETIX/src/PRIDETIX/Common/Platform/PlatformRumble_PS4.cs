/*
 * PS4 rumble variant whose Initialize only forwards to the base. Rumble yields once and ends, and
 * Stop does nothing.
 */
using System.Collections;

namespace PRIDETIX.Common.Platform
{
    public class PlatformRumble_PS4 : PlatformRumble
    {
        private const int _max_power = 255;

        public PlatformRumble_PS4()
        {
            Initialize();
        }

        public override void Initialize()
        {
            base.Initialize();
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
