/*
 * Provides a selectable grid of cells built from a list of GridObject entries. Subclasses fill
 * _currentObjects in GatherObjectData, Populate turns that list into cell instances, and Update
 * handles navigation, highlighting, scrolling, the cursor and confirmation each frame. Initialize
 * ties the grid to an actor's menu input and stores the layout values that Update reads. When a
 * confirmed cell reports a successful activation, the data is gathered again and the grid is
 * rebuilt. Selection is a flat index into _cellObjects, with rows of _gridGroup.constraintCount
 * cells.
 */
using System.Linq;
using PRIDETIX.Common.Utility;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

using ExtraMath = PRIDETIX.Common.Utility.ExtraMath;
using Action = System.Action;
using GameObject = UnityEngine.GameObject;
using Image = UnityEngine.UI.Image;
using Mathf = UnityEngine.Mathf;
using Object = UnityEngine.Object;
using RectOffset = UnityEngine.RectOffset;
using RectTransform = UnityEngine.RectTransform;
using ScriptableObject = UnityEngine.ScriptableObject;
using StudioEventEmitter = FMODUnity.StudioEventEmitter;
using TextMeshProUGUI = TMPro.TextMeshProUGUI;
using Time = UnityEngine.Time;
using Transform = UnityEngine.Transform;
using UI = UnityEngine.UI;

public class GridMenu : MonoBehaviour
{
    #region Nested

    /// <summary>
    /// One grid entry: the data asset a cell shows and how many of it there are.
    /// </summary>
    public class GridObject
    {
        public ScriptableObject objectData;
        public int count;
    }

    #endregion

    #region Values

    protected List<GridMenuCell> _cellObjects = new List<GridMenuCell>();

    /// <summary>
    /// Rebuilt by each GatherObjectData. Cells map onto it by index, and cells at indices past its
    /// end are empty.
    /// </summary>
    protected List<GridObject> _currentObjects { get; private set; } = new List<GridObject>();

    public SecureEvent confirmedEvent { get; private set; } = new SecureEvent();
    public SecureEvent browseEvent { get; private set; } = new SecureEvent();

    [SerializeField]
    protected Transform _gridParent;

    [SerializeField]
    protected GameObject _gridCellPrefab;

    [SerializeField]
    protected UI.OffsetGridLayoutGroup _gridGroup;

    [SerializeField]
    protected int _minRows;

    [SerializeField]
    protected TextMeshProUGUI _itemName, _itemDescription;

    [SerializeField]
    protected Image _itemIcon;

    [SerializeField]
    protected GameObject _interactionControls;

    [SerializeField]
    protected RectTransform _selectionCursor;

    /// <summary>
    /// Flat index into _cellObjects. The row is the index divided by constraintCount, and the
    /// column is the remainder.
    /// </summary>
    protected int _selectedCellIndex;

    protected InputSystem_Menu _inputSystem;

    protected float _currentScrollPosition;
    protected Vector2 _startingScrollPosition;
    /// <summary>
    /// Top padding at initialization, the base from which Update subtracts the scroll offset.
    /// </summary>
    protected float _startingPadding;

    #endregion

    #region Sounds

    [SerializeField]
    private FMODUnity.StudioEventEmitter
        _moveSound,
        _confirmSound;

    #endregion

    #region Loading

    public virtual void GatherObjectData()
    {
        // Overrides call this first and then append, so the list holds only the current gather.
        _currentObjects.Clear();
    }

    public virtual void Initialize(Actor actor)
    {
        var input = actor.GetBehaviour<Actor_Input>();
        // Without an Actor_Input the grid still builds but ignores all input, because every input
        // check tests _inputSystem for null.
        if (input == null)
        {
            _inputSystem = null;
        }
        else
        {
            _inputSystem = input.inputSystem_Menu;
        }
        
        _startingScrollPosition = _gridParent.GetComponent<RectTransform>().anchoredPosition;
        _startingPadding = _gridGroup.padding.top;

        // Data must be gathered before Populate, which sizes the grid from _currentObjects.
        GatherObjectData();
        Populate();
    }

    public virtual void Populate()
    {
        //Clear All Old Cells
        foreach(var cell in _cellObjects)
        {
            Destroy(cell.gameObject);
        }

        _cellObjects.Clear();

        int objectCounter = 0;
        for (int col = 0; col < _gridGroup.constraintCount; col++)
        {
            // The row count is the object count divided by constraintCount, rounded up, but never
            // below _minRows. Example: 7 objects with 4 per row and _minRows 3 give max(3, 2) = 3
            // rows and 12 cells, with the first 7 populated and 5 cleared.
            for (int row = 0; row < Mathf.Max(_minRows, (_currentObjects.Count + _gridGroup.constraintCount - 1) / _gridGroup.constraintCount); row++)
            {
                var cellObject = Instantiate(_gridCellPrefab, _gridParent).GetComponent<GridMenuCell>();
                _cellObjects.Add(cellObject);
                UnhighlightCell(cellObject);
                // objectCounter follows instantiation order, which is also the sibling order the
                // layout group uses, so entry n lands in cell n.
                if (objectCounter < _currentObjects.Count)
                {
                    var gridObject = _currentObjects[objectCounter];
                    cellObject.Populate(this, gridObject);
                }
                else
                {
                    cellObject.Clear();
                }
                objectCounter++;
            }
        }
    }

    #endregion

    #region Unity

    protected virtual bool CanInteract()
    {
        return true;
    }

    protected virtual bool Activating()
    {
        if(CanInteract() && _inputSystem != null && _inputSystem.confirm.onDown)
        {
            confirmedEvent?.Invoke();

            if (_confirmSound != null)
            {
                _confirmSound.Play();
            }

            return true;
        }
        return false;
    }

    protected virtual void Update()
    {
        // With no cells there is nothing to select or index, so the cursor is hidden and the rest
        // of the update is skipped.
        if (_cellObjects.Count <= 0)
        {
            _selectionCursor.gameObject.SetActive(false);
            return;
        }
        else
        {
            _selectionCursor.gameObject.SetActive(true);
        }

        if (CanInteract() && _inputSystem != null)
        {
            // Determine whether to change selection
            if (_inputSystem.moveUp.onDown)
            {
                // Up and down move a whole row, and MoveSelection wraps the result over the cell
                // count.
                MoveSelection(-_gridGroup.constraintCount);
            }
            else if (_inputSystem.moveDown.onDown)
            {
                MoveSelection(_gridGroup.constraintCount);
            }
            else if (_inputSystem.moveLeft.onDown)
            {
                // Left from the first column jumps to the last column of the same row. With 4 per
                // row, index 4 goes to 7, and right from index 7 goes back to 4.
                if (_selectedCellIndex % _gridGroup.constraintCount == 0)
                {
                    MoveSelection(_gridGroup.constraintCount - 1);
                }
                else
                {
                    MoveSelection(-1);
                }
            }
            else if (_inputSystem.moveRight.onDown)
            {
                if (_selectedCellIndex % _gridGroup.constraintCount == _gridGroup.constraintCount - 1)
                {
                    MoveSelection(-(_gridGroup.constraintCount - 1));
                }
                else
                {
                    MoveSelection(1);
                }
            }
        }

        // Highlight List
        for(int i = 0; i < _cellObjects.Count; i++)
        {
            if (i == _selectedCellIndex)
            {
                // Only cells whose state differs are touched, so highlight calls happen on changes
                // rather than every frame.
                if (!_cellObjects[i].highlighted)
                {
                    HighlightCell(_cellObjects[i]);
                }
            }
            else
            {
                if (_cellObjects[i].highlighted)
                {
                    UnhighlightCell(_cellObjects[i]);
                }
            }
        }

        // Calculate scroll position
        float scrollTarget = 0;
        // The first three rows need no scroll; each later row adds one cell height plus spacing.
        // Example: index 13 with 4 per row is row 3, giving addend 1.
        var addend = _selectedCellIndex / _gridGroup.constraintCount - 2;
        if(addend < 0)
        {
            addend = 0;
        }
        scrollTarget += addend * (_gridGroup.cellSize.y + _gridGroup.spacing.y);

        // Eases toward the target at a fixed rate of 24 per unscaled second, independent of time
        // scale.
        _currentScrollPosition = Mathf.Lerp(_currentScrollPosition, scrollTarget, Time.unscaledDeltaTime * 24);
        var padding = _gridGroup.padding;
        padding.top = (int)(_startingPadding - _currentScrollPosition);
        // The padding is written back through the property, and both the grid and its parent are
        // marked for rebuild so the new top padding is laid out.
        _gridGroup.padding = padding;
        UI.LayoutRebuilder.MarkLayoutForRebuild(_gridParent.GetComponent<RectTransform>());
        UI.LayoutRebuilder.MarkLayoutForRebuild(_gridParent.transform.parent.GetComponent<RectTransform>());
        _selectionCursor.transform.position = _cellObjects[_selectedCellIndex].transform.position;

        if (Activating())
        {
            // Activating has already fired confirmedEvent and the sound. Only a successful
            // activation rebuilds the grid, after which the index is clamped into the new cell
            // range.
            if (_cellObjects[_selectedCellIndex].TryActivate())
            {
                GatherObjectData();
                Populate();
                _selectedCellIndex = Mathf.Clamp(_selectedCellIndex, 0, Mathf.Max(0, _cellObjects.Count - 1));
            }
        }
    }

    private void MoveSelection(int direction)
    {
        browseEvent?.Invoke();
        _selectedCellIndex += direction;
        // Wraps the index over the cell count through ExtraMath.Modulus.
        _selectedCellIndex = ExtraMath.Modulus(_selectedCellIndex, _cellObjects.Count);

        if (_moveSound != null)
        {
            _moveSound.Play();
        }
    }

    /// <summary>
    /// Virtual so subclasses can change how highlighting looks; Populate uses the unhighlight hook
    /// on each new cell.
    /// </summary>
    protected virtual void HighlightCell(GridMenuCell cell)
    {
        cell.SetHighlighted();
    }

    protected virtual void UnhighlightCell(GridMenuCell cell)
    {
        cell.SetNotHighlighted();
    }

    #endregion
}
