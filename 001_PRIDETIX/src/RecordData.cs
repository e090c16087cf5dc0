using PRIDETIX.Texto;
using UnityEngine;

/// <summary>
/// One collectable record: its name and description, cell and detail sprites, the music event the
/// jukebox plays, and its mission zone.
/// </summary>
[CreateAssetMenu(fileName = "Record", menuName = "PRIDETIX/Record", order = 0)]
public class RecordData : ScriptableObject
{
    public string recordName;
    public TextoData recordNameTexto;
    public string description;
    public TextoData descriptionTexto;
    public Sprite smallSprite;
    public Sprite bigSprite;
    [FMODUnity.EventRef]
    public string fmodEvent;
    public MissionData.MissionZone recordZone;
}
