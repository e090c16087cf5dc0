/*
 * Exposes an inspector-assigned AlienData reference through a read-only property.
 */
using UnityEngine;

using PRIDETIX.Common.Utility;

public class AbilityDetectionZone : MonoBehaviour {
	[SerializeField] private AlienData _alien;
	public AlienData alien {
		get { return _alien; }
	}
}
