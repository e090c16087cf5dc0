/*
 * A component that exposes a read-only target scene name, which defaults to Overworld.
 */
using UnityEngine;

public class LODObject : MonoBehaviour
{
    [SerializeField] private string _targetScene = "Overworld";
    public string targetScene { get { return _targetScene; } }
}
