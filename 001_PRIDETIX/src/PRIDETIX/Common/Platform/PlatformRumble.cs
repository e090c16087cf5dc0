/*
 * Base rumble feature whose defaults do nothing: Rumble yields once and ends, and Stop is empty.
 * StopAll calls Stop for controller indices 0 and 1 only.
 */
using System.Collections;
using UnityEngine;

namespace PRIDETIX.Common.Platform
{
    public class PlatformRumble : PlatformFeature
    {
        public PlatformRumble()
        {
            Initialize();
        }

        protected override void Initialized()
        {
        }

        public virtual IEnumerator Rumble(int controller, float power)
        {
            yield return 0;
        }

        public virtual void Stop(int controller)
        {
        }

        public void StopAll()
        {
            Stop(0);
            Stop(1);
        }
    }
}
