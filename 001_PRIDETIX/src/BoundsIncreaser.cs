/*
 * On start, gives each assigned skinned mesh renderer a local bounds box of 30000 units per side
 * centred on its origin, skipping null entries and a null list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class BoundsIncreaser : MonoBehaviour
{
    // References
    [SerializeField] private List<SkinnedMeshRenderer> _smrs;
    
    // Methods
    private void Start()
    {
        if (_smrs != null)
        {
            foreach (var smr in _smrs)
            {
                if (smr != null)
                {
                    smr.localBounds = new Bounds(Vector3.zero, Vector3.one * 30000f);
                }
            }
        }
    }
}
