/*
 * Adds fixed per-bone offsets on top of the current pose in LateUpdate, which Unity runs after its
 * animation update. Bones that no animation resets keep accumulating the offset every frame.
 * Offsets with magnitude up to 0.01 are skipped, and rotations are Euler degrees in the bone's
 * local space.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BoneShift
{
    public Transform bone;
    public Vector3 localRotation;
    public Vector3 localPosition;
}

/// <summary>
/// Applies additive offsets to bone positions and rotations
/// </summary>
public class BoneShifter : MonoBehaviour
{
    [SerializeField] private List<BoneShift> _boneShifts;

    private void LateUpdate()
    {
        foreach (BoneShift boneShift in _boneShifts)
        {
            if (boneShift.bone != null)
            {
                if (boneShift.localPosition.magnitude > 0.01f)
                {
                    boneShift.bone.localPosition += boneShift.localPosition;
                }
                if (boneShift.localRotation.magnitude > 0.01f)
                {
                    boneShift.bone.Rotate(boneShift.localRotation, Space.Self);
                }
            }
        }
    }
}
