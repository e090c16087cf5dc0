/*
 * Switch rumble variant whose empty Initialize override skips base initialization. Rumble yields
 * once, and Stop keeps the base no-op.
 */
using System.Collections;
using UnityEngine;

namespace PRIDETIX.Common.Platform
{
    public class PlatformRumble_Switch : PlatformRumble
    {
        public PlatformRumble_Switch()
        {
            Initialize();
        }

        public override void Initialize()
        {
        }

        public override IEnumerator Rumble(int controller, float power)
        {
            yield return 0;
        }
    }
}
