/*
 * Empty component flagged to run in the editor as well as play mode.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

[ExecuteInEditMode]
public class RandomizeMaterialOnPlace : MonoBehaviour
{

}
