/*
 * Marks where a shot will land. SetTarget casts a ray 10 units down from 5 above the point. On a
 * hit it stores the ground point, sits 0.1 above it and self-destructs after 30 seconds. On a miss
 * it only clears the flag, so callers check FoundTarget first.
 */
using UnityEngine;

public class HexFight_EarlyWarningRing : MonoBehaviour
{
    [SerializeField] private LayerMask _groundMask;

    private Vector3 _targetPos;

    private bool _foundTarget = false;

    public void SetTarget(Vector3 pos) {

        RaycastHit hit;
        if(Physics.Raycast(pos + Vector3.up * 5, Vector3.down, out hit, 10, _groundMask)) {
            _targetPos = hit.point;
            _foundTarget = true;

            transform.position = _targetPos + (Vector3.up * 0.1f);
            Destroy(gameObject, 30);
        } else {
            _foundTarget = false;
        }
    }

    public Vector3 ReturnTargetPos() {
        return _targetPos;
    }

    public bool FoundTarget() {
        return _foundTarget;
    }
}
