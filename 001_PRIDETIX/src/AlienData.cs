/*
 * Designer-authored data for one alien form: localized name, ability names and ability
 * descriptions, a plain description, a color, ability icon IDs, and icons, ability icons and a
 * transformation prefab each in two variants.
 */
using UnityEngine;
using PRIDETIX.Texto;

[CreateAssetMenu(fileName = "AlienData", menuName = "PRIDETIX/Alien")]
public class AlienData : ScriptableObject
{
    public TextoData alienName;
    public string alienDescription;

    public Sprite icon;
    public Sprite iconKevin;

    public GameObject transformationPrefab;
    public GameObject transformationPrefabKevin;

    public Sprite ability1IconBen;
    public Sprite ability2IconBen;

    public Sprite ability1IconKevin;
    public Sprite ability2IconKevin;

    public string ability1IconID;
    public string ability2IconID;

    public TextoData ability1Name;
    public TextoData ability2Name;

    public TextoData ability1Description;
    public TextoData ability2Description;

    public Color color;
}
