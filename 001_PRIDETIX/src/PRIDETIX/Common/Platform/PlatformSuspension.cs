/*
 * Base suspend/resume feature. Initialize forces _initialized, so initializedEvent fires at once.
 * Suspend and Resume set _suspended and raise the matching event, and the controller-disconnect
 * and generic-suspend entry points suspend first and then show their configured popup when one is
 * set.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

namespace PRIDETIX.Common.Platform
{
    public abstract class PlatformSuspension : PlatformFeature
    {
 
        public SecureEvent platformSuspendedEvent { get; private set; } = new SecureEvent();
        public SecureEvent platformResumedEvent { get; private set; } = new SecureEvent();

        protected bool _suspended;
        
        public override void Initialize()
        {
            _initialized = true;
            base.Initialize();
        }

        protected override void Initialized()
        {
        }

        protected virtual void Suspend()
        {
            _suspended = true;
            platformSuspendedEvent?.Invoke();
        }

        protected virtual void Resume(double secondsSuspended = 0)
        {
            _suspended = false;
            platformResumedEvent?.Invoke();
        }

        public virtual void ControllerDisconnected()
        {
            Suspend();

            // The popup trigger is optional; with none configured the game still suspends, but
            // nothing is shown.
            if (ScriptableObjectSingleton<GlobalReferences>.instance.controllerDisconnectPopupTrigger != null)
            {
                ScriptableObjectSingleton<GlobalReferences>.instance.controllerDisconnectPopupTrigger?.Trigger(true);
            }
		}

		public virtual void GameSuspended()
		{
			Suspend();

			if (ScriptableObjectSingleton<GlobalReferences>.instance.genericSuspendedPopupTrigger != null)
			{
				ScriptableObjectSingleton<GlobalReferences>.instance.genericSuspendedPopupTrigger?.Trigger(true);
			}
		}

		/// <summary>
		/// Takes the full controller-disconnect path, popup included.
		/// </summary>
		public void SuspendTest()
        {
            ControllerDisconnected();
        }

        /// <summary>
        /// Resumes with the default of 0 seconds suspended.
        /// </summary>
        public void ResumeTest()
        {
            Resume();
        }
    }
}
