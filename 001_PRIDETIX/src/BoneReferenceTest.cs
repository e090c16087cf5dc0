/*
 * Stores a serializable root and bone transform pair on a component.
 */
using UnityEngine;

[System.Serializable]
public class BoneReference
{
    public Transform root;
    public Transform bone;
}

public class BoneReferenceTest : MonoBehaviour
{
   [SerializeField]
   private BoneReference _boneRef;

}
