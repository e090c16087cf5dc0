// Stand-in for UnityEngine.Avatar and HumanBodyBones (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>A rig description asset.</summary>
    public class Avatar : Object
    {
    }

    public enum HumanBodyBones { Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head, LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand }
}
