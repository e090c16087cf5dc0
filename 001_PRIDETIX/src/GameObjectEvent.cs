using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// An event that hands its listeners a game object, such as the one just spawned.
/// </summary>
public class GameObjectEvent : SecureEvent<GameObject> { }
