/*
 * Runs the rotation puzzle. NewGame builds the grid, cuts a random picture over the tiles and
 * starts a countdown, which calls StartGame to make the tiles clickable. Every tile rotation
 * checks whether all tiles face up. When they do, the end sequence stops input, scores, shows
 * congratulations and the revealed picture, then the highscore or no-highscore panel.
 */
using System.Collections;
using UnityEngine;

public class GameManager_1 : GameManager
{
    [SerializeField] private GridManager_1 gridManager1;
    [SerializeField] private FinishPicture _topImage;

    public override void NewGame(e_Difficulty difficulty)
    {
        base.NewGame(difficulty);

        // The difficulty enum value is the index into the per-difficulty data list.
        GridTileObject_1[,] tiles = gridManager1.InitGrid(_gridSizeDataSos[(int)_difficulty]);
        SetupTiles(tiles);

        _gameUIShared.CountDown.StartCountdown();
        // This subscribes on every NewGame; the base NewGame has dropped the earlier subscription.
        _gameUIShared.CountDown.OnCountDownFinished += StartGame;

        // The key joins the game number and the difficulty name, and 0 is used when nothing is
        // stored yet.
        _gameUIShared.SetHighScore(PlayerPrefs.GetInt($"ScoreGame_1_{_difficulty}", 0));
    }

    protected override void StartGame()
    {
        base.StartGame();
        gridManager1.SetTilesToInteractable();
    }

    public override void ResetGame()
    {
        base.ResetGame();
        gridManager1.DestroyTiles();
    }

    private void SetupTiles(GridTileObject_1[,] tiles)
    {
        // The column count is the number of slices per side, so GetRandomImage returns that count
        // squared sprites. The chosen picture's index goes into _pictureIndex.
        var randomImageSprites = _imageContainers.GetRandomImage(tiles.GetLength(0), out Sprite topImageSprite, out _pictureIndex);
        _topImage.SetSpriteAndSize(topImageSprite, GetTopImageScale());

        var lengthX = tiles.GetLength(0);
        var lengthY = tiles.GetLength(1);

        var sliceIndex = 0;

        // Rows outer and columns inner, to match the top-left, row-by-row order of the slices. In
        // a 3 by 3 grid, tile (2,1) gets slice 5.
        for (int y = 0; y < lengthY; y++)
        {
            for (int x = 0; x < lengthX; x++)
            {
                tiles[x, y].SetSprite(randomImageSprites[sliceIndex++]);

                // The handler is subscribed after InitGrid has done the random start rotations, so
                // those rotations never run the finish check.
                tiles[x, y].OnTileRotated += OnTileRotated;
            }
        }
    }

    private void OnTileRotated()
    {
        // Only the rotation that turns the last wrong tile up passes this check and starts the end
        // sequence.
        if (gridManager1.AllTilesUpDirection())
            StartCoroutine(StartEndSequence());
    }

    private IEnumerator StartEndSequence()
    {
        // Input is stopped first, so no further rotation can start a second end sequence.
        gridManager1.StopInteractionWithTiles();
        Utilities.SetSelectedGameObject(null);

        // The score is taken before the timer is stopped.
        int score = CalculateScore();
        _gameUIShared.Timer.StopTimerAndGetRestTime();

        SaveManager.Instance.DownloadHighscores();
        yield return _gameUIShared.ShowCongrats();

        yield return _topImage.FinishImageCo();
        yield return new WaitForSeconds(2);
        CheckForNewHighscore(score);
    }

    private bool CheckForNewHighscore(int score)
    {
        if (SaveManager.Instance.IsNewScore(1, score, _difficulty))
        {
            _gameUIShared.HighscorePanel.ShowHighscorePanel(1, score, _difficulty);
            return true;
        }
        else
        {
            _gameUIShared.NoHighscorePanel.ShowNoHighscorePanel(score);
            return false;
        }
    }

    public float GetTopImageScale()
    {
        return _gridSizeDataSos[(int)_difficulty].FinishImageScale;
    }

    public override void OnSolveGame()
    {
        base.OnSolveGame();
        // Each RotateToUp raises OnTileRotated, so solving ends through the same check and end
        // sequence as a player's win.
        gridManager1.RotateAllTilesToUp();
    }
}
