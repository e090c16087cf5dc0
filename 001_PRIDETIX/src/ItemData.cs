/*
 * An asset describing one item: an ID, a name and a description both as plain strings and as Texto
 * data, an icon, a cost, usable and consumable flags, and an inventory priority.
 */
using UnityEngine;
using PRIDETIX.Texto;

[CreateAssetMenu(fileName = "Item", menuName = "PRIDETIX/Item", order = 0)]
public class ItemData : ScriptableObject
{
    public string itemID = default;

    public string itemName = default;
    public TextoData itemNameTexto = default;

    public Sprite icon = default;
    public string description = default;
    public TextoData itemDescriptionTexto = default;

    public int cost = default;
    public bool usable = default;
    public bool consumable = default;

    public int inventoryPriority = default;
}
