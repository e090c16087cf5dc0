/*
 * Base for platform features that become usable only once a readiness condition holds. Initialize
 * subscribes the Initialized hook to initializedEvent, then either raises the event at once if the
 * feature is already marked initialized or starts a routine that waits for _initPredicate. Dispose
 * removes the hook.
 */
using System;
using UnityEngine;
using PRIDETIX.Common.Utility;
using System.Collections;

namespace PRIDETIX.Common.Platform
{
	public abstract class PlatformFeature : IDisposable
	{
		public SecureEvent initializedEvent { get; private set; } = new SecureEvent();
		protected bool _initialized;
		public bool initialized { get { return _initialized; } }

		/// <summary>
		/// The default predicate is always false, so a subclass must replace it or set
		/// _initialized, or the wait routine never proceeds.
		/// </summary>
		protected Func<bool> _initPredicate = () => false;
		private IEnumerator _intializeRoutine;
		
		public virtual void Initialize(bool immediate = false)
		{
			_initialized = immediate;
			Initialize();
		}
		
		public virtual void Initialize()
		{
			Subscribe();
			
			if (!_initialized)
			{
				_intializeRoutine = WaitForInitialization();
				CoroutineRunner.RunCoroutine(_intializeRoutine);
			}
			else
			{
				initializedEvent?.Invoke();
			}
		}

		protected virtual IEnumerator WaitForInitialization()
		{
			// Resumes only once the predicate is true and _initialized is still false; the event
			// fires before the flag is set, so Initialized handlers still see initialized as
			// false.
			yield return new WaitWhile(() => !_initPredicate() || _initialized);
			initializedEvent?.Invoke();
			_initialized = true;
		}

		protected virtual void Subscribe()
		{
			initializedEvent.AddListener(Initialized);
		}

		protected virtual void Unsubscribe()
		{
			initializedEvent.RemoveListener(Initialized);
		}

		public void Dispose()
		{
			Unsubscribe();
		}

		protected abstract void Initialized();
	}
}
