/*
 * A tile of the sliding puzzle. It stores its home cell and current cell, so IsInCorrectPosition
 * is true when they match. A click reports the current cell through OnTryMoveTile. GridManager_2
 * changes the cell through SetNewPos and moves the tile on screen through MoveTileTo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GridTileObject_2 : GridTileObject, IPointerClickHandler
{
    /// <summary>
    /// Set on one tile only, the one at (0,0). It stays on that tile object as the tile moves.
    /// </summary>
    public bool IsEmpty { get; set; }
    [SerializeField] private Vector2Int _origin;
    [SerializeField] private Vector2Int _currentPos;
    public Vector2 Position => _transform.anchoredPosition;
    public bool IsInCorrectPosition => _origin == _currentPos;

    public event Action<Vector2Int> OnTryMoveTile;

    public void InitTile(int x, int y)
    {
        gameObject.name = $"Tile_{x}_{y}";
        _origin = new(x, y);
        _currentPos = _origin;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_interactable)
            return;
        OnTryMoveTile?.Invoke(_currentPos);
    }

    public void MoveTileTo(Vector2 targetPos)
    {
        StartCoroutine(MoveTowardsCo(targetPos));
    }

    /// <summary>
    /// Snaps after one frame with no animation. The delay lets SwitchTiles read both tiles'
    /// positions before either one changes.
    /// </summary>
    private IEnumerator MoveTowardsCo(Vector2 targetPos)
    {
        yield return null;
        _transform.anchoredPosition = targetPos;
    }

    public void Disable()
    {
        _image.enabled = false;   
    }
    public void Activate()
    {
        _image.enabled = true;
    }

    public void SetNewPos(Vector2Int newPos)
    {
        _currentPos = newPos;
    }
}
