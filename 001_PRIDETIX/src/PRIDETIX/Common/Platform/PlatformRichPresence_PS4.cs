/*
 * PlayStation rich presence that initializes itself in its constructor from a Sony NP init result.
 */
using PRIDETIX.Common.Utility;
using Sony.NP;
using UnityEngine;

namespace PRIDETIX.Common.Platform
{
    public class PlatformRichPresence_PS4 : PlatformRichPresence
    {
        public PlatformRichPresence_PS4(InitResult initResult) : base()
        {
            // Copying the result's flag first makes Initialize raise initializedEvent at once when
            // NP is already up; otherwise the wait routine polls that same result.
            _initialized = initResult.Initialized;
            _initPredicate = () => initResult.Initialized;
            Initialize();
        }

        protected override void Initialized()
        {

        }

        protected override void Subscribe()
        {
            base.Subscribe();

        }
    }
}
