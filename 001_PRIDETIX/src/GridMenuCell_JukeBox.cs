/*
 * Jukebox cell: shows a RecordData's small sprite, always hides the count box, and always reports
 * that it can be interacted with, while keeping the base Activate.
 */
using PRIDETIX.Common.GameEvents;
using UnityEngine;
using UnityEngine.UI;

public class GridMenuCell_JukeBox : GridMenuCell
{
    public override void Populate(GridMenu parentGridMenu, GridMenu.GridObject gridObject)
    {
        base.Populate(parentGridMenu, gridObject);

        RecordData data = (RecordData)gridObject.objectData;
        _spriteImage.sprite = data.smallSprite;
        _countBox.SetActive(false);
    }

    public override bool CanInteract()
    {
        return true;
    }
}
