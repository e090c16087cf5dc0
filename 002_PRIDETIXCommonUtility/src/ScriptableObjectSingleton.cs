using UnityEngine;

namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// A ScriptableObject with one shared asset, loaded on first use from Resources under the type's
	/// name (e.g. Resources/GlobalReferences) and loaded again if it has been destroyed.
	/// </summary>
	public abstract class ScriptableObjectSingleton<T> : ScriptableObject where T : ScriptableObject
	{
		private static T _instance;

		public static T instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = Resources.Load<T>(typeof(T).Name);
					if (_instance == null)
					{
						Debug.LogError("ScriptableObjectSingleton: no " + typeof(T).Name + " asset in Resources");
					}
				}
				return _instance;
			}
		}
	}
}
