using PRIDETIX.Texto;
using UnityEngine;

/// <summary>
/// One collectable trinket: its name and description, the cell sprite, the model shown in the
/// trinket viewer, and its mission zone.
/// </summary>
[CreateAssetMenu(fileName = "Trinket", menuName = "PRIDETIX/Trinket", order = 0)]
public class TrinketData : ScriptableObject
{
    public string trinketName;
    public TextoData trinketNameTexto;
    public string description;
    public TextoData descriptionTexto;
    public Sprite sprite;
    public GameObject meshPrefab;
    public MissionData.MissionZone trinketZone;
}
