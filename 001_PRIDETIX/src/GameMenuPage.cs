/*
 * Base page of the sliding game menu. It keeps its slot offset from the current page, positions
 * its root through the parent menu, and gives subclasses sound helpers and empty hooks to
 * override.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class GameMenuPage : MonoBehaviour
{
    public GameMenu parentGameMenu { get; private set; }

    [SerializeField]
    private RectTransform _pageParent;

    [SerializeField]
    private FMODUnity.StudioEventEmitter _browseFmodEvent;
    [SerializeField]
    private FMODUnity.StudioEventEmitter _tabFmodEvent;
    [SerializeField]
    private FMODUnity.StudioEventEmitter _confirmFmodEvent;

    private int _alignmentIndex;

    private Vector2 _positionVelocity;

    /// <summary>
    /// Called once from GameMenu.Awake; it snaps rather than slides, so the opening layout appears
    /// immediately.
    /// </summary>
    public virtual void Initialize(GameMenu newParentGameMenu, int alignmentIndex)
    {
        _pageParent.gameObject.SetActive(true);

        parentGameMenu = newParentGameMenu;
        _alignmentIndex = alignmentIndex;

        AlignPage(true);
    }

    public virtual void Open()
    {
    }

    public virtual void Close()
    {
    }

    public virtual void UpdatePage()
    {
    }

    /// <summary>
    /// Subclasses return true when they handle back themselves; the base returns false so back
    /// closes the menu.
    /// </summary>
    public virtual bool UsingBackButton()
    {
        return false;
    }

    public void Browse()
    {
        _browseFmodEvent?.Play();
    }

    public void Confirm()
    {
        _confirmFmodEvent?.Play();
    }

    public void Tab()
    {
        _tabFmodEvent?.Play();
    }

    public void SetAlignmentIndex(int alignmentIndex)
    {
        _alignmentIndex = alignmentIndex;
    }

    /// <summary>
    /// The target x is the slot × 1.5 canvas widths. Without snap, SmoothDamp eases over about
    /// 0.067 s using unscaled delta time, so pages still move while game time is frozen.
    /// </summary>
    public void AlignPage(bool snap = false)
    {
        Vector3 newPosition = parentGameMenu.GetCanvasPositionFromNormalized(new Vector2(_alignmentIndex, 0));

        if(snap)
        {
            _pageParent.anchoredPosition = newPosition;
            return;
        }

        _pageParent.anchoredPosition = Vector2.SmoothDamp(_pageParent.anchoredPosition, newPosition, ref _positionVelocity, 0.0666f, Mathf.Infinity, Time.unscaledDeltaTime);
    }
}
