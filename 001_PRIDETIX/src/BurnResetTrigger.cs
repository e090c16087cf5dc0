/*
 * A component whose Start and Update methods are both empty.
 */
using UnityEngine;

using PRIDETIX.Common.Utility;

public class BurnResetTrigger : MonoBehaviour {
	private void Start() {
	}
	
	private void Update() {
	}
}
