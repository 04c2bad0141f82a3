/*
 * A board cell that tiles are dropped onto. It accepts a tile only while it has no child
 * transforms, and it stores its grid coordinates so that a placed tile learns which cell it
 * occupies.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridBaseTile : DropArea
{
    [SerializeField]
    protected Image _image;

    [SerializeField]
    private Vector2Int _origin;

    [SerializeField]
    private GridTileObject_3 _currentTile;

    public RectTransform RectTransform => _rectTransform;

    public override bool CanDrop()
    {
        // A dropped tile is reparented under this cell, so any child marks the cell as occupied.
        return transform.childCount == 0;
    }

    public override void Drop(GridTileObject_3 draggable)
    {
        _currentTile = draggable;
        _currentTile.OnEndAction += ResetData;
        _currentTile.SetCurrentPos(_origin);
        // Reset Pivot
        _currentTile.SetPivot(0.0f);
        _currentTile.SetParentAndPosition(_rectTransform, new Vector2(0.0f, 0.0f));
    }

    private void ResetData()
    {
        _currentTile = null;
    }

    public void SetSprite(Sprite sprite)
    {
        _image.sprite = sprite;
    }

    public void InitTile(int x, int y)
    {
        _origin = new Vector2Int(x, y);
    }
}
