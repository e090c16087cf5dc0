/*
 * Holds a TEST_InstanceValue reference; its Update is empty.
 */
using UnityEngine;

public class TEST_KeyboardTrigger : MonoBehaviour
{
	[SerializeField] private TEST_InstanceValue _instanceValueClass = null;

	private void Update()
	{
	}
}
