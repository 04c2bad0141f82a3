/*
 * Runs the third puzzle, where image slices on movable tiles must be placed and turned upright
 * over base tiles that show the target. NewGame rebuilds the field: it clears old tiles, creates
 * both tile grids, slices a random image onto them, shuffles and locks them, then starts the
 * countdown that unlocks them through StartGame. Each tile's OnEndAction calls CheckForCompletion.
 * When every tile is placed and upright, StartEndSequence scores the run, plays the finish effects
 * and shows either the highscore or the no-highscore panel. Instance holds the most recently
 * awoken object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager_3 : GameManager
{
	[SerializeField]
	private Canvas _playCanvas;
	[SerializeField]
	private GridManager_3 _gridManager3;
	[SerializeField]
	private FinishPicture _topImage;
	
	private List<Sprite> _sprites = new List<Sprite>();
	public static GameManager_3 Instance;
	public bool IsDragging { get; set; }

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
	}

	/// <summary>
	/// Space rotates the UI-selected object only if it carries a GridTileObject_3.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space)
			&& Utilities.GetSelectedGameObject(out GameObject selectedObject)
			&& selectedObject.TryGetComponent(out 
			GridTileObject_3 tileObject))
		{
			tileObject.RotateTile();
		}
	}

	public override void NewGame(e_Difficulty difficulty)
	{
		base.NewGame(difficulty);

		CreateTileField();

		// The saved best uses the key ScoreGame_3_ plus the difficulty name, the same key the
		// leaderboard panel clears.
		_gameUIShared.SetHighScore(
			PlayerPrefs.GetInt($"ScoreGame_3_{_difficulty}", 0));

		_gameUIShared.CountDown.StartCountdown();
		_gameUIShared.CountDown.OnCountDownFinished += StartGame;
	}

	protected override void StartGame()
	{
		base.StartGame();

		_gridManager3.SetTilesToInteractable();
	}

	private void CreateTileField()
	{
		_gridManager3.DestroyTiles();

		DifficultyDataSo dataSo = _gridSizeDataSos[(int)_difficulty];

		GridTileObject_3[,] tiles = _gridManager3.InitGrid(dataSo);

		GridBaseTile[,] gridBaseTiles = _gridManager3.InitGridBaseTiles(
			dataSo);

		SetupTiles(tiles, gridBaseTiles);

		_gridManager3.ShuffleTiles();

		// The tiles stay still until StartGame, after the countdown.
		_gridManager3.StopInteractionWithTiles();
	}

	private void SetupTiles(GridTileObject_3[,] tiles, 
		GridBaseTile[,] gridBaseTiles)
	{
		// The grid width is passed for slicing, and the picture index written here is what
		// CalculateScore later stores in PlayerPrefs.
		_sprites = _imageContainers.GetRandomImage(tiles.GetLength(0), out 
			Sprite image, out _pictureIndex);

		_topImage.SetSpriteAndSize(image, GetTopImageScale());

		// The loop uses GridSize, so the arrays and the sprite list must cover at least GridSize.x
		// by GridSize.y entries.
		int lengthX = _gridManager3.GridSize.x;
		int lengthY = _gridManager3.GridSize.y;

		int sliceIndex = 0;
		
		// Sprites are assigned in row-major order, so sliceIndex = y * lengthX + x. In a 4-wide
		// grid, cell (1,2) gets sprite 9. The base tile and the movable tile share a sprite, so the
		// base shows the target.
		for (int y = 0; y < lengthY; y++)
		{
			for (int x = 0; x < lengthX; x++)
			{
				tiles[x, y].SetPlayCanvas(_playCanvas);
				
				gridBaseTiles[x, y].SetSprite(_sprites[sliceIndex]);
				tiles[x, y].SetSprite(_sprites[sliceIndex++]);
				tiles[x, y].OnEndAction += CheckForCompletion;
			}
		}
	}

	public float GetTopImageScale()
	{
		return _gridSizeDataSos[(int)_difficulty].FinishImageScale;
	}

	/// <summary>
	/// Clearing the selection stops Space from rotating a tile after the puzzle is done.
	/// </summary>
	private void CheckForCompletion()
	{
		if (_gridManager3.AllTilesInCorrectPosAndUpDir())
		{
			Utilities.SetSelectedGameObject(null);
			StartCoroutine(StartEndSequence());
		}
	}

	private IEnumerator StartEndSequence()
	{
		// Interaction stops first so the solved layout stays fixed while the sequence runs.
		_gridManager3.StopInteractionWithTiles();
		
		// The score is read before the timer stops, because CalculateScore takes its time from the
		// timer.
		int score = CalculateScore();
		
		_gameUIShared.Timer.StopTimerAndGetRestTime();

		// The highscore request goes out before the three seconds of waits and effects, and
		// IsNewScore only runs after them.
		SaveManager.Instance.DownloadHighscores();

		yield return new WaitForSeconds(1f);
		yield return _gameUIShared.ShowCongrats();
		yield return _topImage.FinishImageCo();

		yield return new WaitForSeconds(2f);

		CheckForNewHighscore(score);
	}

	private bool CheckForNewHighscore(int score)
	{
		if (SaveManager.Instance.IsNewScore(3, score, _difficulty))
		{
			_gameUIShared.HighscorePanel.ShowHighscorePanel(3, score, _difficulty);
			return true;
		}
		else
		{
			_gameUIShared.NoHighscorePanel.ShowNoHighscorePanel(score);
			return false;
		}
	}

	public override void ResetGame()
	{
		base.ResetGame();
		_gridManager3.DestroyTiles();
	}

	/// <summary>
	/// The flag is set before the completion check, so that check scores the run as 0.
	/// </summary>
	public override void OnSolveGame()
	{
		base.OnSolveGame();
		_gridManager3.SetAllTilesInPlace();
		CheckForCompletion();
	}
}
