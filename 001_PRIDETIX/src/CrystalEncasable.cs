/*
 * Spawns an encasing prefab on this object, aligned to its transform, and passes it a lifetime. A
 * new one is spawned only while no encasing exists; once the encasing destroys itself, encased
 * reads false and Encase works again.
 */
using UnityEngine;

using PRIDETIX.Common.Utility;

public class CrystalEncasable : MonoBehaviour {
	[SerializeField] private GameObject _encasingPrefab;
	
	private GameObject _currentEncasing;
	
	public bool encased {
		get { return _currentEncasing != null; }
	}
	
	public void Encase(float lifetime) {
		if (!encased) {
			_currentEncasing = Instantiate(_encasingPrefab, transform);
			_currentEncasing.transform.position = transform.position;
			_currentEncasing.transform.rotation = transform.rotation;
			_currentEncasing.GetComponent<CrystalEncasing>().Initialize(lifetime);
		}
	}
}
