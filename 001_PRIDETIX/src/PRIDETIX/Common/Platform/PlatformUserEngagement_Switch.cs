/*
 * Switch variant of user engagement that engages as soon as initialization completes: the
 * Initialized override calls Engage right after the base handling, and Engage does nothing here.
 */
namespace PRIDETIX.Common.Platform
{
    public class PlatformUserEngagement_Switch : PlatformUserEngagement
    {
        public PlatformUserEngagement_Switch() { Initialize(); }

        public override void Initialize()
        {
            // The flag is set before base.Initialize, so it already reads true while the base
            // initialization runs.
            _initialized = true;

            base.Initialize();
        }

        protected override void Initialized()
        {
            base.Initialized(); 
            Engage();
        }

        protected override void Subscribe()
        {
            base.Subscribe();
            
        }
        protected override void Engage()
        {

        }

    }
}
