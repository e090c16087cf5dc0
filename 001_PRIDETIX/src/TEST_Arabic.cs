/*
 * Logs a string before and after passing it through ArabicFixer.Fix.
 */
using ArabicSupport;
using UnityEngine;

public class TEST_Arabic : MonoBehaviour
{
	[SerializeField] private string _arabic = null;

	private void Start()
	{
		Debug.Log("OG: " + _arabic);
		Debug.Log("Fixed: " + ArabicFixer.Fix(_arabic));
	}
}
