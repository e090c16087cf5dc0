using PRIDETIX.Common.GameEvents;
using UnityEngine;
using UnityEngine.UI;

public class GridMenuCell_Trinkets : GridMenuCell
{
    public override void Populate(GridMenu parentGridMenu, GridMenu.GridObject gridObject)
    {
        base.Populate(parentGridMenu, gridObject);

        TrinketData data = (TrinketData)gridObject.objectData;
        // Trinkets never show a count box.
        _spriteImage.sprite = data.sprite;
        _countBox.SetActive(false);
    }
}
