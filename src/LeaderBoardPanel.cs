/*
 * Shows personal scores and the online leaderboard. Opening it clears every row, shows the panel,
 * refreshes personal scores and starts a coroutine that downloads the highscores. The rows are
 * then filled in rank order, up to the number of row slots. OnDeletePersonalScore zeroes the
 * stored scores of games 1 to 3 at each difficulty, along with the total.
 */
using System.Collections;
using UnityEngine;

public class LeaderBoardPanel : MonoBehaviour
{
	[SerializeField]
	private UIMainMenu _uiMainMenu;
	[SerializeField]
	private YourScores _scores;
	[SerializeField]
	private LeaderBoardEntry[] _leaderBoardEntries;
	
	private void Awake()
	{
		gameObject.SetActive(false);
	}

	public void ActivateLeaderBoardPanel()
	{
		// Rows are cleared first so old entries are not shown during the download.
		SetEntriesEmpty();

		gameObject.SetActive(true);

		_scores.SetupScores();

		// Unity cannot start a coroutine on an inactive object, so the panel is activated above.
		StartCoroutine(SetupLeaderBoardEntries());
	}

	IEnumerator SetupLeaderBoardEntries()
    {
        yield return SaveManager.Instance.DownloadHighscoresFromDatabase();

        // The list stays null until a download has succeeded.
        HighscoreDataEntry[] highscoreDataEntries = 
            SaveManager.Instance.HighscoreList ?? new HighscoreDataEntry[0];

        // Rank is 1-based.
        for (int i = 0; i < highscoreDataEntries.Length && i < _leaderBoardEntries.Length; i++)
        {
            _leaderBoardEntries[i].SetEntry(highscoreDataEntries[i], i + 1);
        }
    }

	private void SetEntriesEmpty()
	{
		for (int i = 0; i < _leaderBoardEntries.Length; i++)
		{
			_leaderBoardEntries[i].SetEmpty();
		}
	}

	public void OnBackToMainMenu()
	{
		_uiMainMenu.EnableMainMenu();
		gameObject.SetActive(false);
	}

	public void OnDeletePersonalScore()
	{
		// Values 0 to 3 are cast to the enum, and the key uses the difficulty name, matching the
		// keys the games read.
		for (int j = 0; j < 4; j++)
		{
			e_Difficulty difficulty = (e_Difficulty)j;

			PlayerPrefs.SetInt($"ScoreGame_1_{difficulty}", 0);
			PlayerPrefs.SetInt($"ScoreGame_2_{difficulty}", 0);
			PlayerPrefs.SetInt($"ScoreGame_3_{difficulty}", 0);
		}

		PlayerPrefs.SetInt("GameTotalScore", 0);

		_scores.SetupScores();
	}
}
