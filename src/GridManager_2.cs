/*
 * Builds and runs the sliding puzzle's grid. It tracks the blank cell in _currentSpace and keeps
 * two stacks of moves, one for the shuffle and one for the player. SwitchTiles is the single move
 * step: it swaps the blank with a neighbour both in the array and on screen. A move is stored as
 * the direction the blank travelled, so SolveGameCo can pop both stacks and step the blank back to
 * (0,0).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GridManager_2 : MonoBehaviour
{
    [SerializeField] private RectTransform _gridParent;
    [SerializeField] private GridTileObject_2 _gridObject;

    private GridTileObject_2[,] _tiles;
    private Vector2Int _gridSize;
    public event Action OnFinishedGame;
    /// <summary>
    /// Grid coordinates of the blank cell. It starts at (0,0) and changes only in SwitchTiles.
    /// </summary>
    private Vector2Int _currentSpace;
    /// <summary>
    /// Each entry is the direction the blank moved during a shuffle step. The newest is popped
    /// first when solving.
    /// </summary>
    private Stack<e_Direction> _shuffleQueue;
    /// <summary>
    /// The direction the blank moved for each player move, undone before the shuffle moves when
    /// solving.
    /// </summary>
    private Stack<e_Direction> _playerQueueDir;

    public GridTileObject_2[,] InitGrid(DifficultyDataSo difficultyData)
    {
        // Drops the previous game's subscribers, including EnableFirstTile and the game manager's
        // handler.
        OnFinishedGame = null;
        DestroyTiles();

        _currentSpace = new Vector2Int(0, 0);
        _playerQueueDir = new();
        _shuffleQueue = new();
        _tiles = new GridTileObject_2[difficultyData.GridSizeX, difficultyData.GridSizeY];
        _gridSize = new(difficultyData.GridSizeX, difficultyData.GridSizeY);

        for (int y = 0; y < _gridSize.y; y++)
        {
            for (int x = 0; x < _gridSize.x; x++)
            {
                var individualTileObject = Instantiate(_gridObject, _gridParent);
                RectTransform rectTransform = individualTileObject.transform as RectTransform;
                rectTransform.localScale = Vector3.one * difficultyData.CellSize;
                float cellSize = rectTransform.localScale.x * rectTransform.sizeDelta.x;
                individualTileObject.transform.localPosition =
                    new Vector3(x * cellSize + cellSize * 0.5f, -y * cellSize - cellSize * 0.5f, 0);

                individualTileObject.InitTile(x, y);
                _tiles[x, y] = individualTileObject;
            }
        }
        return _tiles;
    }

    public void DestroyTiles()
    {
        foreach (Transform tile in _gridParent)
        {
            Destroy(tile.gameObject);
        }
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

    public void RemoveFirstTile()
    {
        // Hides only the image, so the object stays in the grid. The IsEmpty flag travels with it
        // through every swap.
        _tiles[0, 0].Disable();
        _tiles[0, 0].IsEmpty = true;
        OnFinishedGame += EnableFirstTile;
    }

    private void EnableFirstTile()
    {
        _tiles[0, 0].Activate();
    }

    public IEnumerator ShuffleCo(int moveCount)
    {
        e_Direction lastDir = e_Direction.Up;
        // Each step moves the blank one cell and records the direction it went.
        for (int i = 0; i < moveCount; i++)
        {
            var newSpace = GetNewSpace(_currentSpace, lastDir, out e_Direction comingDir);
            lastDir = comingDir;
            _shuffleQueue.Push(comingDir);

            SwitchTiles(newSpace);

            // Two frames per step let the one-frame-delayed tile moves land before the next swap
            // reads positions.
            yield return null;
            yield return null;
        }
    }

    /// <summary>
    /// newSpace must be next to _currentSpace. The array entries and each tile's logical position
    /// are swapped first, then the on-screen positions.
    /// </summary>
    private void SwitchTiles(Vector2Int newSpace)
    {
        var targetTile = _tiles[newSpace.x, newSpace.y];
        var emptyTile = _tiles[_currentSpace.x, _currentSpace.y];
        _tiles[_currentSpace.x, _currentSpace.y] = targetTile;
        _tiles[newSpace.x, newSpace.y] = emptyTile;

        targetTile.SetNewPos(_currentSpace);
        emptyTile.SetNewPos(newSpace);

        // Both Position reads happen before either tile moves, because MoveTileTo waits a frame
        // before setting the position, so the two tiles trade places.
        emptyTile.MoveTileTo(targetTile.Position);
        targetTile.MoveTileTo(emptyTile.Position);
        _currentSpace = newSpace;
    }

    private Vector2Int GetNewSpace(Vector2Int currentSpace, e_Direction lastDir, out e_Direction nextDir)
    {
        List<e_Direction> neighborDirs = new List<e_Direction>();
        // Offers only directions that stay inside the grid and do not reverse the last move. The
        // initial lastDir Up bars Down, so from (0,0) the first move is always Right.
        if (currentSpace.x != 0 && lastDir != e_Direction.Right)
            neighborDirs.Add(e_Direction.Left);
        if (currentSpace.y != 0 && lastDir != e_Direction.Down)
            neighborDirs.Add(e_Direction.Up);
        if (currentSpace.x < _gridSize.x - 1 && lastDir != e_Direction.Left)
            neighborDirs.Add(e_Direction.Right);
        if (currentSpace.y < _gridSize.y - 1 && lastDir != e_Direction.Up)
            neighborDirs.Add(e_Direction.Down);

        nextDir = neighborDirs[UnityEngine.Random.Range(0, neighborDirs.Count)];

        if (nextDir == e_Direction.Down)
            currentSpace.y++;
        else if (nextDir == e_Direction.Left)
            currentSpace.x--;
        else if (nextDir == e_Direction.Up)
            currentSpace.y--;
        else if (nextDir == e_Direction.Right)
            currentSpace.x++;

        return currentSpace;
    }

    public void TryMoveTile(Vector2Int tilePos)
    {
        // Moves only when the clicked tile sits next to the blank. The blank then moves onto the
        // tile's cell, and that direction is pushed for the solver.
        if (HasFreeNeighbor(tilePos, out var dir))
        {
            _playerQueueDir.Push(dir);
            SwitchTiles(tilePos);
            CheckForFinish();
        }
    }

    private e_Direction GetDir(Vector2Int tilePos, Vector2Int currentSpace)
    {
        var dir = tilePos - currentSpace;
        Debug.Log(dir.x.ToString() + " - " + dir.y.ToString());
        if (dir.x == -1)
            return e_Direction.Left;
        if (dir.x == 1)
            return e_Direction.Right;
        if (dir.y == -1)
            return e_Direction.Up;
        if (dir.y == 1)
            return e_Direction.Down;
        return e_Direction.Down;
    }

    private void CheckForFinish()
    {
        if (AllTilesInCorrectPosition())
            OnFinishedGame?.Invoke();
    }

    private bool AllTilesInCorrectPosition()
    {
        for (int i = 0; i < _gridSize.y; i++)
        {
            for (int j = 0; j < _gridSize.x; j++)
            {
                // The blank tile is checked too, so the puzzle counts as done only when the blank
                // is back at (0,0).
                if (!_tiles[j, i].IsInCorrectPosition)
                    return false;
            }
        }
        return true;
    }

    private bool HasFreeNeighbor(Vector2Int tile, out e_Direction comingDir)
    {
        comingDir = e_Direction.Left;
        // Checks left, up, right, down in that order. The direction returned is where the blank
        // moves, the opposite of its side, so an empty cell on the left gives Right.
        if (tile.x > 0 && _tiles[tile.x - 1, tile.y].IsEmpty)
        {
            comingDir = e_Direction.Right;
            return true;
        }
        if (tile.y > 0 && _tiles[tile.x, tile.y - 1].IsEmpty)
        {
            comingDir = e_Direction.Down;
            return true;
        }
        if (tile.x < _gridSize.x - 1 && _tiles[tile.x + 1, tile.y].IsEmpty)
        {
            comingDir = e_Direction.Left;
            return true;
        }
        if (tile.y < _gridSize.y - 1 && _tiles[tile.x, tile.y + 1].IsEmpty)
        {
            comingDir = e_Direction.Up;
            return true;
        }
        return false;
    }

    public void SolveGame()
    {
        StartCoroutine(SolveGameCo());
    }

    private IEnumerator SolveGameCo()
    {
        // Undoes moves newest first, player moves before shuffle moves. Each popped direction is
        // reversed into the cell the blank came from. Example: with Right popped and the blank at
        // (1,0), the blank returns to (0,0).
        while (_playerQueueDir.Count > 0)
        {
            var dir = _playerQueueDir.Pop();
            var previousPos = GetPreviousPos(dir, _currentSpace);
            SwitchTiles(previousPos);
            yield return null;
        }
        while (_shuffleQueue.Count > 0)
        {
            var dir = _shuffleQueue.Pop();
            var previousPos = GetPreviousPos(dir, _currentSpace);
            SwitchTiles(previousPos);
            yield return null;
        }
        // After both stacks are empty every tile is home, so this fires the same event as a
        // player's win.
        OnFinishedGame?.Invoke();
    }

    private Vector2Int GetPreviousPos(e_Direction dir, Vector2Int currentSpace)
    {
        // Each case steps opposite to the recorded direction.
        if (dir == e_Direction.Down)
            currentSpace.y--;
        else if (dir == e_Direction.Up)
            currentSpace.y++;
        else if (dir == e_Direction.Right)
            currentSpace.x--;
        else if (dir == e_Direction.Left)
            currentSpace.x++;
        return currentSpace;
    }
}
