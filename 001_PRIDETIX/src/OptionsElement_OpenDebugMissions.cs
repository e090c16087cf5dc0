/*
 * On activation, rebuilds subpage 8 with one row per mission database entry. Old children of
 * _listParent are destroyed and the subpage is emptied first. Then each entry gets a prefab copy,
 * which must carry OptionsElement_Mission. The copies become subpage 8's rows before the menu
 * switches there. Destroy takes effect at frame end, so old children briefly sit beside the new
 * ones.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class OptionsElement_OpenDebugMissions : OptionsElement_Activate
{
    [SerializeField] private Transform _listParent;
    [SerializeField] private GameObject _elementPrefab;

    protected override void Activate()
    {
        base.Activate();

        CleanElements();
        AddElements();
    }

    private void CleanElements()
    {
        foreach (Transform child in _listParent)
        {
            Destroy(child.gameObject);
        }

        _parentOptionsMenu.SetSubpageElements(8, new List<OptionsElement>());
    }

    private void AddElements()
    {
        List<OptionsElement> newOptionsElements = new List<OptionsElement>();

        foreach (MissionDatabase.MissionDatabaseEntry entry in ScriptableObjectSingleton<MissionDatabase>.instance.databaseEntries)
        {
            GameObject newElement = Instantiate(_elementPrefab, _listParent);
            newElement.GetComponent<OptionsElement_Mission>().SetMissionData(entry.missionData);
            newOptionsElements.Add(newElement.GetComponent<OptionsElement>());
        }

        _parentOptionsMenu.SetSubpageElements(8, newOptionsElements);
        _parentOptionsMenu.SetSubpage(8);
    }
}
