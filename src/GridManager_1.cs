/*
 * Builds and drives the grid for the rotation puzzle. InitGrid clears old tiles, creates a
 * GridSizeX by GridSizeY array of tiles placed cell by cell and returns it to the caller. The
 * remaining methods sweep every tile, to check that all face up, force them up, or switch clicking
 * off or on.
 */
using UnityEngine;

public class GridManager_1 : MonoBehaviour
{
    [SerializeField] private RectTransform _gridParent;
    [SerializeField] private GridTileObject_1 _gridObject;
    private GridTileObject_1[,] _tiles;

    public GridTileObject_1[,] InitGrid(DifficultyDataSo difficultyData)
    {
        // Unity's Destroy takes effect at the end of the frame, so old tiles still exist while the
        // new ones are created.
        DestroyTiles();

        _tiles = new GridTileObject_1[difficultyData.GridSizeX, difficultyData.GridSizeY];

        for (int y = 0; y < difficultyData.GridSizeY; y++)
        {
            for (int x = 0; x < difficultyData.GridSizeX; x++)
            {
                var individualTileObject = Instantiate(_gridObject, _gridParent);
                RectTransform rectTransform = individualTileObject.transform as RectTransform;
                rectTransform.localScale = Vector3.one * difficultyData.CellSize;
                // The cell's on-screen width is its scale times the prefab width. With sizeDelta.x
                // 100 and CellSize 0.5, cellSize is 50, and tile (1,2) is centred at (75, -125): x
                // grows right and y grows downward from the parent's origin.
                float cellSize = rectTransform.localScale.x * rectTransform.sizeDelta.x;
                individualTileObject.transform.localPosition = 
                    new Vector3(x * cellSize + cellSize * 0.5f, -y * cellSize - cellSize * 0.5f, 0);

                individualTileObject.InitTile(x, y);
                _tiles[x, y] = individualTileObject;
            }
        }
        return _tiles;     
    }

    public bool AllTilesUpDirection()
    {
        for (int y = 0; y < _tiles.GetLength(1); y++)
        {
            for (int x = 0; x < _tiles.GetLength(0); x++)
            {
                // Returns as soon as one tile is off, and is true only when every tile faces up.
                if (!_tiles[x, y].IsUpDirection())
                    return false;
            }
        }
        return true;
    }

    public void RotateAllTilesToUp()
    {
        for (int y = 0; y < _tiles.GetLength(1); y++)
        {
            for (int x = 0; x < _tiles.GetLength(0); x++)
            {
                _tiles[x, y].RotateToUp();
            }
        }
    }

    public void StopInteractionWithTiles()
    {
        for (int y = 0; y < _tiles.GetLength(1); y++)
        {
            for (int x = 0; x < _tiles.GetLength(0); x++)
            {
                _tiles[x, y].StopInteraction();
            }
        }
    }

    public void SetTilesToInteractable()
    {
        for (int y = 0; y < _tiles.GetLength(1); y++)
        {
            for (int x = 0; x < _tiles.GetLength(0); x++)
            {
                _tiles[x, y].StartInteraction();
            }
        }
    }
    
    public void DestroyTiles()
    {
        // Walks the parent's children rather than _tiles, so every child of the grid parent is
        // removed. _tiles still holds the destroyed tiles until the next InitGrid.
        foreach (Transform tile in _gridParent)
        {
            Destroy(tile.gameObject);
        }
    }

}
