/*
 * A puzzle piece that can be dragged onto a board cell and rotated by clicking. It keeps its
 * solved cell in _origin and the cell it occupies in _currentPos, and it counts as solved when the
 * two match and it faces up. A shared IsDragging flag on GameManager_3 lets only one tile drag at
 * a time and blocks hover and clicks during a drag. OnEndAction is raised after each rotation and
 * after each successful drop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GridTileObject_3 : GridTileObject, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    [SerializeField]
    private Canvas _myCanvas;

    [SerializeField]
    private Vector2Int _origin;

    [SerializeField]
    private Vector2Int _currentPos;

    [SerializeField]
    private e_Direction _direction;

    private RectTransform _imageRect;

    private Canvas _canvas;

    private Transform _previousParent;

    private Vector2 _startDragPosition;

    public event System.Action OnEndAction;

    public bool IsInCorrectPosition()
    {
        return _currentPos == _origin;
    }

    public void InitTile(int x, int y)
    {
        _imageRect = _image.transform as RectTransform;
        gameObject.name = string.Format("Tile_{0}_{1}", x, y);
        _origin = new Vector2Int(x, y);
        // (-10, -10) marks a tile that sits on no cell, so it can never match its origin.
        _currentPos = new Vector2Int(-10, -10);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (GameManager_3.Instance.IsDragging)
            return;
        base.OnPointerEnter(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (GameManager_3.Instance.IsDragging)
            return;

        if (!_interactable)
            return;

        // The parent and position are saved so that a drop which misses a cell can put the tile
        // back.
        _previousParent = _transform.parent;
        _startDragPosition = _transform.anchoredPosition;
        //Set tile-Transform to highest hierarchy for clear drawing.
        _transform.SetParent(_canvas.transform);
        GameManager_3.Instance.IsDragging = true;
        // Raising the sorting order of this tile's own canvas draws it above the others while it
        // is dragged. OnEndDrag lowers it again.
        _myCanvas.sortingOrder++;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_interactable)
            return;
        // The screen-pixel delta divided by the canvas scale factor gives canvas units.
        // SetPlayCanvas must have been called before any drag.
        _transform.anchoredPosition += (eventData.delta / _canvas.scaleFactor);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Only a drag that OnBeginDrag started, with the tile on the play canvas, ends here.
        if (_transform.parent != _canvas.transform)
            return;
        GameManager_3.Instance.IsDragging = false;
        _myCanvas.sortingOrder--;
        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, list);
        foreach (RaycastResult raycastHit in list)
        {
            DropArea dropArea = raycastHit.gameObject.GetComponent<DropArea>();
            // A tile whose interaction stopped during the drag goes back instead.
            if (_interactable && dropArea != null && dropArea.IsInteractable() && dropArea.CanDrop())
            {
                // The position is cleared before Drop, so a drop area that sets no position leaves
                // the tile marked as off the board. GridBaseTile sets it to its own coordinates.
                _currentPos = new Vector2Int(-10, -10);
                dropArea.Drop(this);
                OnEndAction?.Invoke();
                return;
            }
        }
        _transform.SetParent(_previousParent);
        SetToPosition(_startDragPosition);
    }

    public void SetPlayCanvas(Canvas playCanvas)
    {
        _canvas = playCanvas;
    }

    public void SetParentAndPosition(RectTransform rectTrans, Vector2 anchoredPosition)
    {
        _transform.SetParent(rectTrans);
        SetToPosition(anchoredPosition);
    }

    public void SetToPosition(Vector2 rectTransformPosition)
    {
        _transform.anchoredPosition = rectTransformPosition;
    }

    public void SetPivot(float pivot)
    {
        _transform.pivot = new Vector2(pivot, pivot);
    }

    public void SetCurrentPos(Vector2Int currentPos)
    {
        _currentPos = currentPos;
    }

    public bool IsUpDirection()
    {
        return _direction == e_Direction.Up;
    }

    public void RotateToUp()
    {
        _imageRect.rotation = Quaternion.Euler(0, 0, 0);
        _direction = e_Direction.Up;
        OnEndAction?.Invoke();
    }

    public void RotateTileRandom()
    {
        // Random.Range with integers excludes the upper bound, so a tile gets zero to three
        // quarter turns.
        int rnd = Random.Range(0, 4);
        for (int i = 0; i < rnd; i++)
        {
            RotateTile();
        }
    }

    public void RotateTile()
    {
        _imageRect.Rotate(0, 0, 90);
        SetNextDirection();
        OnEndAction?.Invoke();
    }

    private void SetNextDirection()
    {
        // Steps to the next enum value and wraps from Left back to Up. This relies on the
        // directions being declared as consecutive values, ending with Left.
        if (_direction == e_Direction.Left)
        {
            _direction = e_Direction.Up;
        }
        else
        {
            _direction += 1;
        }
    }

    public void SolveManually()
    {
        // Sets the position straight to the origin without moving the transform, so callers must
        // place the tile themselves, as SetAllTilesInPlace does.
        _currentPos = _origin;
        RotateToUp();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (GameManager_3.Instance.IsDragging || !_interactable)
            return;
        RotateTile();
    }
}
