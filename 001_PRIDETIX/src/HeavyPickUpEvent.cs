using UnityEngine;

/// <summary>	An event for when a HeavyPickUp object is added or removed.
/// 			Sends the HeavyPickUp as an argument.
/// 			WARNING - Don't use this for saving objects at this point. Will need to pass in level file GUID for unique object identification. </summary>
public class HeavyPickUpEvent : PRIDETIX.Common.Utility.SecureEvent<HeavyPickUp> { }
