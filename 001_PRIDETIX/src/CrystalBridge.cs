/*
 * Grows a temporary bridge out of randomly chosen prefab pieces spawned as children. Each piece
 * lives 2 seconds: it scales up toward full size, then shrinks, and is destroyed 1 second after
 * expiry. Each new section resets the whole-bridge timer. If no section arrives for _lifetime
 * seconds, every remaining piece and the bridge object are destroyed.
 */
using System.Collections.Generic;

using UnityEngine;

using PRIDETIX.Common.Utility;

public class BridgePiece {
	public float lifetime;
	public GameObject piece;
}

public class CrystalBridge : MonoBehaviour {
	[SerializeField] private List<GameObject> _bridgePiecePrefabs;
	private List<BridgePiece> _bridgePieces = new List<BridgePiece>();
	
	[SerializeField] private float _lifetime;
	private float _lifeTimer;
	
	public void AddSection(Vector3 newPosition, Quaternion newRotation) {
		GameObject piece = Instantiate(_bridgePiecePrefabs.Random(), newPosition, newRotation, transform);
		
		BridgePiece newBridgePiece = new BridgePiece();
		newBridgePiece.lifetime = 2.0f;
		newBridgePiece.piece = piece;
		_bridgePieces.Add(newBridgePiece);
		_lifeTimer = 0.0f;
	}
	
	private void Update() {
		foreach (BridgePiece bridgePiece in _bridgePieces) {
			bridgePiece.lifetime -= Time.deltaTime;
			if (bridgePiece.lifetime > 0.0f) {
				// Lerping by a fraction of the remaining gap each frame eases toward the target
				// scale without exactly reaching it.
				bridgePiece.piece.transform.localScale = Vector3.Lerp(bridgePiece.piece.transform.localScale, Vector3.one, Time.deltaTime * 6.0f);
			} else {
				bridgePiece.piece.transform.localScale = Vector3.Lerp(bridgePiece.piece.transform.localScale, Vector3.zero, Time.deltaTime * 6.0f);
			}
		}
		// Walking backwards keeps RemoveAt from skipping the element that slides into the removed
		// slot.
		for (int i = _bridgePieces.Count - 1; i >= 0; i--) {
			if (_bridgePieces[i].lifetime < -1.0f) {
				Destroy(_bridgePieces[i].piece);
				_bridgePieces.RemoveAt(i);
			}
		}
		
		_lifeTimer += Time.deltaTime;
		if (_lifeTimer > _lifetime) {
			DestroyBridge();
		}
	}
	
	private void DestroyBridge() {
		foreach (BridgePiece bridgePiece in _bridgePieces) {
			Destroy(bridgePiece.piece);
		}
		
		Destroy(gameObject);
	}
}
