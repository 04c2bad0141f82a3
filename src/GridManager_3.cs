/*
 * Builds and manages the puzzle board: InitGrid creates the movable tiles and InitGridBaseTiles
 * creates the fixed cells in the same layout, with both arrays indexed [x, y]. InitGrid must come
 * first, because the cells use the grid size it stores and it destroys any existing cells along
 * with the old tiles. The other methods shuffle tiles into side areas, switch their interaction on
 * or off, check for a solved board, or snap every tile onto its cell.
 */
using UnityEngine;

public class GridManager_3 : MonoBehaviour
{
    [SerializeField]
    private RectTransform _gridParent;

    [SerializeField]
    private GridBaseTile _gridBaseTile;

    [SerializeField]
    private GridTileObject_3 _gridObject;

    [SerializeField]
    private RectTransform[] _shuffledPositions;

    private GridTileObject_3[,] _tiles;

    private GridBaseTile[,] _baseTiles;

    private Vector2Int _gridSize;
    public Vector2Int GridSize => _gridSize;

    public GridTileObject_3[,] InitGrid(DifficultyDataSo difficultyData)
    {
        DestroyTiles();
        _tiles = new GridTileObject_3[difficultyData.GridSizeX, difficultyData.GridSizeY];
        _gridSize = new Vector2Int(difficultyData.GridSizeX, difficultyData.GridSizeY);
        for (int y = 0; y < _gridSize.y; y++)
        {
            for (int x = 0; x < _gridSize.x; x++)
            {
                
                GridTileObject_3 tileObject = Instantiate(_gridObject, _gridParent);
                RectTransform tileTransform = tileObject.transform as RectTransform;
                tileTransform.localScale = (Vector3.one * difficultyData.CellSize);
                // Tiles are scaled rather than resized, so the on-screen width is the scale times
                // sizeDelta.x. The same value is used for the height, so tiles are treated as
                // square.
                float tileWidthHeight = tileTransform.localScale.x * tileTransform.sizeDelta.x;
                // Tile centres run in columns to the right and rows downward from the parent's
                // origin. With a width of 50, tile (2, 1) lands at (125, -75).
                tileObject.transform.localPosition = new Vector3(x * tileWidthHeight + tileWidthHeight * 0.5f, (-y) * tileWidthHeight - tileWidthHeight * 0.5f, 0);
                tileObject.InitTile(x, y);
                if (difficultyData.Rotate)
                    tileObject.RotateTileRandom();
                _tiles[x, y] = tileObject;
            }
        }
        return _tiles;
    }

    public void DestroyTiles()
    {
        if (_baseTiles != null)
        {
            foreach (var item in _baseTiles)
            {
                // Unity's Destroy removes objects at the end of the frame. The arrays are set to
                // null afterwards, so a second call does nothing.
                Destroy(item.gameObject);
            }
            _baseTiles = null;
        }

        if (_tiles != null)
        {
            foreach (var item in _tiles)
            {
                Destroy(item.gameObject);
            }
            _tiles = null;
        }
    }

    public void ShuffleTiles()
    {
        for (int y = 0; y < _gridSize.y; y++)
        {
            for (int x = 0; x < _gridSize.x; x++)
            {
                // Each tile picks its area independently, so several tiles can end up in the same
                // area.
                int randomIndex = Random.Range(0, _shuffledPositions.Length);
                _tiles[x, y].SetParentAndPosition(_shuffledPositions[randomIndex], GetRandomPos(_shuffledPositions[randomIndex]));
            }
        }
    }

    private Vector2 GetRandomPos(RectTransform area)
    {
        // Returns an anchored offset between zero and the area's size on each axis.
        float xVal = Random.Range(0.0f, area.sizeDelta.x);
        float yVal = Random.Range(0.0f, area.sizeDelta.y);
        return new Vector2(xVal, yVal);
    }

    public void StopInteractionWithTiles()
    {
        for (int y = 0; y < _gridSize.y; y++)
        {
            for (int x = 0; x < _gridSize.x; x++)
            {
                _tiles[x, y].StopInteraction();
            }
        }
    }

    public void SetTilesToInteractable()
    {
        for (int y = 0; y < _gridSize.y; y++)
        {
            for (int x = 0; x < _gridSize.x; x++)
            {
                _tiles[x, y].StartInteraction();
            }
        }
    }

    public bool AllTilesInCorrectPosAndUpDir()
    {
        for (int y = 0; y < _gridSize.y; y++)
        {
            for (int x = 0; x < _gridSize.x; x++)
            {
                // A tile not yet placed on a cell keeps its current position at (-10, -10), so it
                // fails the position check.
                if (!_tiles[x, y].IsUpDirection() || !_tiles[x, y].IsInCorrectPosition())
                {
                    return false;
                }
            }
        }
        return true;
    }

    public GridBaseTile[,] InitGridBaseTiles(DifficultyDataSo difficultyData)
    {
        _baseTiles = new GridBaseTile[_gridSize.x, _gridSize.y];

        for (int y = 0; y < _gridSize.y; y++)
        {
            for (int x = 0; x < _gridSize.x; x++)
            {
                GridBaseTile tileObject = Instantiate(_gridBaseTile, _gridParent);
                RectTransform tileTransform = tileObject.transform as RectTransform;
                tileTransform.localScale = (Vector3.one * difficultyData.CellSize);
                float tileWidthHeight = tileTransform.localScale.x * tileTransform.sizeDelta.x;
                // This uses the same layout as InitGrid, so cell [x, y] sits where tile [x, y] was
                // created, and the cell's origin matches the tile's origin.
                tileObject.transform.localPosition = new Vector3(x * tileWidthHeight + tileWidthHeight * 0.5f, (-y) * tileWidthHeight - tileWidthHeight * 0.5f, 0);
                tileObject.InitTile(x, y);
                _baseTiles[x, y] = tileObject;
            }
        }
        return _baseTiles;
    }

    public void SetAllTilesInPlace()
    {
        // Every tile gets a centred pivot and the same fixed anchored offset inside its cell.
        // SolveManually then marks the tile as sitting at its origin and facing up.
        Vector2 rectPos = new Vector2(50f, 50.0f);
        for (int y = 0; y < _tiles.GetLength(1); y++)
        {
            for (int x = 0; x < _tiles.GetLength(0); x++)
            {
                _tiles[x, y].SetPivot(0.5f);
                _tiles[x, y].SetParentAndPosition(_baseTiles[x, y].RectTransform, rectPos);
                _tiles[x, y].SolveManually();
            }
        }
    }
}
