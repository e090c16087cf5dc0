using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Searches only scenes currently loaded, so a scene loaded additively more than once yields one
/// entry per instance.
/// </summary>
public static class SceneManagerExtensions
{
	/// <summary>
	/// Will get scene instances with the same name. If it returns null or empty, the scene is not loaded.
	/// </summary>
	public static List<Scene> GetSceneInstances(string scene)
	{
		// Always returns a list; it is empty when no loaded scene matches.
		List<Scene> _scenes = new List<Scene>();
		int c = SceneManager.sceneCount;
		for (int i = 0; i < c; i++)
		{
			Scene _scene = SceneManager.GetSceneAt(i);

			if (_scene.name == scene)
			{
				_scenes.Add(_scene);
			}
		}

		return _scenes;
	}
}
