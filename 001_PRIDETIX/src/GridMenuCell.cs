/*
 * Base behaviour for one slot of a GridMenu: Populate fills it from a GridObject, Clear empties
 * it, and TryActivate runs Activate only when CanInteract allows. The base CanInteract always
 * returns false and Activate does nothing, so subclasses override both to make a cell usable. The
 * base Populate sets the background and count but leaves the sprite itself to subclasses.
 * highlighted is a flag that subclasses can extend with visuals.
 */
using PRIDETIX.Common.GameEvents;
using UnityEngine;
using UnityEngine.UI;

public class GridMenuCell : MonoBehaviour
{
    [SerializeField]
    protected Image _spriteImage;

    [SerializeField]
    protected Image _backgroundImage;

    [SerializeField]
    protected Sprite _filledBackgroundSprite;

    [SerializeField]
    protected Sprite _emptyBackgroundSprite;

    [SerializeField]
    protected TMPro.TextMeshProUGUI _countText;

    [SerializeField]
    protected GameObject _countBox;

    protected GridMenu _parentGridMenu;

    protected GridMenu.GridObject _currentObject;

    public bool highlighted { get; private set; } = false;

    public virtual void Clear()
    {
        _backgroundImage.sprite = _emptyBackgroundSprite;
        // The image is disabled as well as losing its sprite, so an empty cell draws nothing in
        // that slot.
        _spriteImage.sprite = null;
        _spriteImage.enabled = false;
        _currentObject = null;
        _countText.text = "";
    }

    public virtual void Populate(GridMenu parentGridMenu, GridMenu.GridObject gridObject)
    {
        _parentGridMenu = parentGridMenu;
        _currentObject = gridObject;
        _backgroundImage.sprite = _filledBackgroundSprite;
        _spriteImage.enabled = true;

        // A count of 0 or 1 hides the count box. For example, a count of 3 shows the box with "3".
        if (gridObject.count <= 1)
        {
            _countBox.SetActive(false);
            _countText.text = "";
        }
        else
        {
            _countBox.SetActive(true);
            _countText.text = gridObject.count.ToString();
        }
    }

    public virtual bool CanInteract()
    {
        return false;
    }

    public bool TryActivate()
    {
        if (CanInteract())
        {
            Activate();
            return true;
        }

        return false;
    }

    public virtual void Activate()
    {

    }

    public virtual void SetHighlighted()
    {
        highlighted = true;
    }

    public virtual void SetNotHighlighted()
    {
        highlighted = false;
    }
}
