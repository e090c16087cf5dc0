/*
 * An item that also references StatOrbData, created from its own asset menu entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MerchantStatOrb", menuName = "PRIDETIX/Merchant Stat Orb", order = 0)]
public class ItemData_StatOrb : ItemData
{
	public StatOrbData statOrbData = default;
}
