using System.Collections;
using UnityEngine;

namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// Runs coroutines for code that has no MonoBehaviour of its own, on one hidden runner object that
	/// survives scene loads (made again if it was destroyed).
	/// </summary>
	public class CoroutineRunner : MonoBehaviour
	{
		private static CoroutineRunner _runner;

		private static CoroutineRunner runner
		{
			get
			{
				if (_runner == null)
				{
					GameObject runnerObject = new GameObject("CoroutineRunner");
					runnerObject.hideFlags = HideFlags.HideAndDontSave;
					DontDestroyOnLoad(runnerObject);
					_runner = runnerObject.AddComponent<CoroutineRunner>();
				}
				return _runner;
			}
		}

		public static Coroutine RunCoroutine(IEnumerator routine)
		{
			return runner.StartCoroutine(routine);
		}

		public new static void StopCoroutine(IEnumerator routine)
		{
			if (_runner != null && routine != null)
			{
				((MonoBehaviour)_runner).StopCoroutine(routine);
			}
		}
	}
}
