/*
 * Base logic for a timed picture puzzle. NewGame clears the manual-solve flag, stores the
 * difficulty, shows the game, sets TileCount from that difficulty's data asset and prepares the
 * shared UI. A subclass then starts the shared countdown, whose finish calls StartGame to start
 * the timer. CalculateScore gives 0 after a manual solve; otherwise it marks the picture as
 * finished in PlayerPrefs and returns a score that falls as the time grows.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	[SerializeField]
	protected e_Difficulty _difficulty;
	[SerializeField]
	protected ImageContainers _imageContainers;
	[SerializeField]
	protected GameUIShared _gameUIShared;
	[SerializeField]
	protected DifficultyDataSo[] _gridSizeDataSos;

	private bool _solvedManually = false;

	protected int _pictureIndex;
	public int TileCount { get; set; }
	public e_Difficulty Difficulty => _difficulty;

	/// <summary>
	/// The game stays hidden until NewGame shows it.
	/// </summary>
	protected virtual void Awake()
	{
		gameObject.SetActive(false);
	}

	public void DeactivateGame()
	{
		gameObject.SetActive(false);
		ResetGame();
	}

	public virtual void ResetGame()
	{
		_gameUIShared.Reset();
		// The shared countdown must not start a game that was left.
		_gameUIShared.CountDown.OnCountDownFinished -= StartGame;
	}

	public virtual void NewGame(e_Difficulty difficulty)
	{
		_solvedManually = false;
		_difficulty = difficulty;
		// Each game subscribes StartGame again below, so only one subscription stays.
		_gameUIShared.CountDown.OnCountDownFinished -= StartGame;

		gameObject.SetActive(true);

		TileCount = GetTileCount(_difficulty);

		_gameUIShared.Init(this, difficulty);
		_gameUIShared.HighscorePanel.Deactivate();
		_gameUIShared.NoHighscorePanel.Deactivate();
		_gameUIShared.EnableCanvas();
	}

	/// <summary>
	/// The data array is indexed by the enum value, so its order must match e_Difficulty; a 4 by 4
	/// entry gives 16.
	/// </summary>
	private int GetTileCount(e_Difficulty difficulty)
	{
		DifficultyDataSo dataSo = _gridSizeDataSos[(int)difficulty];
		return dataSo.GridSizeX * dataSo.GridSizeY;
	}

	protected virtual void StartGame()
	{
		_gameUIShared.Timer.StartTimer();
	}

	public virtual void OnSolveGame()
	{
		_solvedManually = true;
	}

	/// <summary>
	/// With time 50, multiplier 2 and bonus 100: 1/50 * 10000 * 2 = 400, plus 100, floored to 500.
	/// </summary>
	protected virtual int CalculateScore()
	{
		if (_solvedManually)
		{
			return 0;
		}
		
		PlayerPrefs.SetInt($"Picture_{_pictureIndex}", 1);

		float time = _gameUIShared.Timer.GetTime();
		float difficultyMultiplier = _gridSizeDataSos[(int)_difficulty].DifficultyMultiplier;
		return Mathf.FloorToInt((1f / time) * 10000f * difficultyMultiplier + _gridSizeDataSos[(int)_difficulty].ScoreBonus);
	}

	/// <summary>
	/// The dropdown index is cast to the enum, so the option order must match e_Difficulty.
	/// </summary>
	public void ChangeTileCountBasedOnDropdownValue(int dropdownValue)
	{
		TileCount = GetTileCount((e_Difficulty)dropdownValue);
	}
}
