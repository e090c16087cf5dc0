using System.Diagnostics.CodeAnalysis;
using UnityEngine;

/// <summary>
/// Has no members.
/// </summary>
[SuppressMessage("ReSharper", "UnusedType.Global")]
public class Camera_TrailerToolsSpawner
{
}
