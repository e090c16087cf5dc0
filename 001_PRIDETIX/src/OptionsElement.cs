/*
 * Base for one options row: GameMenu_Options routes hover changes and select, back, left and right
 * presses to these virtual hooks, and calls Save and Load with the chunk's values. Initialize must
 * give it the owning menu before subclasses use _parentOptionsMenu. Load always ends with
 * UpdateUI, so subclasses call it after storing a loaded value.
 */
using UnityEngine;

public class OptionsElement : MonoBehaviour
{
    [SerializeField] private GameObject _hoverObject;
    /// <summary>
    /// Key in the saved values; when empty, the row is left out of saving and loading.
    /// </summary>
    [SerializeField] protected string _savableValuesId;
    protected GameMenu_Options _parentOptionsMenu;

    public GameObject hoverObject
    {
        get
        {
            return _hoverObject;
        }
    }

    public void Initialize(GameMenu_Options parentOptionsMenu)
    {
        _parentOptionsMenu = parentOptionsMenu;
    }

    protected virtual void Start()
    {
        // override me
    }

    public virtual void ReceiveSelect()
    {
        // override me
    }

    public virtual void ReceiveBack()
    {
        // override me
    }

    public virtual void ReceiveLeft()
    {
        // override me
    }

    public virtual void ReceiveRight()
    {
        // override me
    }

    public virtual void UpdateUI()
    {
        // override me
    }

    public virtual void GainHover()
    {
        // override me
    }

    public virtual void LoseHover()
    {
        // override me
    }

    public virtual void Save(SaveChunk.SavableValues savableValues)
    {
        if (!string.IsNullOrEmpty(_savableValuesId))
        {
            // save data that you need
        }
    }

    public virtual void Load(SaveChunk.SavableValues savableValues)
    {
        if (!string.IsNullOrEmpty(_savableValuesId))
        {
            // load data if it exists
        }

        UpdateUI();
    }
}
