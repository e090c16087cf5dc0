/*
 * Each LateUpdate, which runs after LODEffect's Update has set its distances, reapplies a fixed
 * draw distance.
 */
using UnityEngine;

public class OverrideLodEffect : MonoBehaviour
{
    [SerializeField] private LODEffect _lod = default;
    [SerializeField] private float _drawDistance = default;

    private void LateUpdate()
    {
        _lod.OverrideDrawDistance(_drawDistance);
    }
}
