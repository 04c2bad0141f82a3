/*
 * Runs the sliding puzzle. NewGame builds the grid, cuts a random picture over the tiles, blanks
 * tile (0,0) and plays random moves. Only after that does the countdown start, and it calls
 * StartGame to make tiles clickable. Clicks go to GridManager_2.TryMoveTile. When every tile is
 * home, OnFinishedGame starts the end sequence. OnSolveGame replays all moves backwards and ends
 * through the same event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager_2 : GameManager
{
    [SerializeField] private GridManager_2 _gridManager2;

    public override void NewGame(e_Difficulty difficulty)
    {
        base.NewGame(difficulty);

        GridTileObject_2[,] tiles = _gridManager2.InitGrid(_gridSizeDataSos[(int)_difficulty]);
        SetupTiles(tiles);

        // InitGrid cleared this event, so subscribers do not pile up across games. EnableFirstTile
        // was added earlier in SetupTiles, so the blank tile shows again before the end sequence
        // runs.
        _gridManager2.OnFinishedGame += GameFinished;

        _gameUIShared.SetHighScore(PlayerPrefs.GetInt($"ScoreGame_2_{_difficulty}", 0));

        // The countdown is started from inside the shuffle coroutine, so it only begins after
        // every shuffle move is done.
        StartCoroutine(ShuffleCo());
    }

    private void GameFinished()
    {
        StartCoroutine(StartEndSequence());
    }

    /// <summary>
    /// Mirrors the rotation game's end sequence without the picture reveal, and waits 1.5 seconds
    /// before the score panel.
    /// </summary>
    private IEnumerator StartEndSequence()
    {
        Utilities.SetSelectedGameObject(null);
        _gridManager2.StopInteractionWithTiles();

        int score = CalculateScore();
        _gameUIShared.Timer.StopTimerAndGetRestTime();
        SaveManager.Instance.DownloadHighscores();
        yield return _gameUIShared.ShowCongrats();
        yield return new WaitForSeconds(1.5f);
        CheckForNewHighscore(score);
    }

    private bool CheckForNewHighscore(int score)
    {
        if (SaveManager.Instance.IsNewScore(2, score, _difficulty))
        {
            _gameUIShared.HighscorePanel.ShowHighscorePanel(2, score, _difficulty);
            return true;
        }
        else
        {
            _gameUIShared.NoHighscorePanel.ShowNoHighscorePanel(score);
            return false;
        }
    }

    private IEnumerator ShuffleCo()
    {
        yield return _gridManager2.ShuffleCo(_gridSizeDataSos[(int)_difficulty].CountStartMoves);
        _gameUIShared.CountDown.StartCountdown();
        _gameUIShared.CountDown.OnCountDownFinished += StartGame;
    }

    protected override void StartGame()
    {
        base.StartGame();
        _gridManager2.SetTilesToInteractable();
    }

    public override void OnSolveGame()
    {
        base.OnSolveGame();
        _gridManager2.SolveGame();
    }

    public override void ResetGame()
    {
        base.ResetGame();
        _gridManager2.DestroyTiles();
    }

    private void SetupTiles(GridTileObject_2[,] tiles)
    {
        var randomImageSprites = _imageContainers.GetRandomImage(tiles.GetLength(0), out Sprite topImageSprite, out _pictureIndex);

        var lengthX = tiles.GetLength(0);
        var lengthY = tiles.GetLength(1);

        var sliceIndex = 0;

        // Rows outer and columns inner, to match the row-by-row slice order, so each tile starts
        // holding the slice for its home cell.
        for (int y = 0; y < lengthY; y++)
        {
            for (int x = 0; x < lengthX; x++)
            {
                tiles[x, y].SetSprite(randomImageSprites[sliceIndex++]);

                tiles[x, y].OnTryMoveTile += OnTryMoveTile;
            }
        }
        // Tile (0,0) becomes the blank, which matches _currentSpace starting at (0,0) in InitGrid.
        _gridManager2.RemoveFirstTile();
    }

    private void OnTryMoveTile(Vector2Int tilePos)
    {
        // tilePos is the tile's current cell, not its home cell.
        _gridManager2.TryMoveTile(tilePos);
    }
}
