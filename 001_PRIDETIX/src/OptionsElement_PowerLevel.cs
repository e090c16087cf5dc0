/*
 * Its Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;

public class OptionsElement_PowerLevel : MonoBehaviour
{
	void Start()
	{
		
	}

	void Update()
	{
		
	}
}
