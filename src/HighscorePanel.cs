/*
 * Shows a new highscore: the game and difficulty, the run's score, and the total stored under
 * GameTotalScore. If SaveManager reports a leaderboard place, the name field and save button
 * appear. OnSaveScore sends the typed name with the stored total.
 */
using TMPro;
using UnityEngine;

public class HighscorePanel : MonoBehaviour
{
	[SerializeField]
	private TMP_Text _score;
	[SerializeField]
	private TMP_Text _scoreTotal;
	[SerializeField]
	private TMP_Text _game1Text;
	[SerializeField]
	private TextMeshProUGUI _nameText;
	[SerializeField]
	private GameObject _inputTextField;
	[SerializeField]
	private UIMainMenu _uiMainMenu;
	[SerializeField]
	private GameObject _leaderBoardPart;
	[SerializeField]
	private GameObject _notLeaderBoard;
	[SerializeField]
	private GameObject _saveButton;
	
	private int _currentScore;

	private void Awake()
	{
		gameObject.SetActive(false);
	}

	public void ShowHighscorePanel(int gameNr, int score, 
		e_Difficulty difficulty)
	{
		_game1Text.text = $"Game {gameNr} - {difficulty}";
		// The total is read from PlayerPrefs each time the panel opens.
		_scoreTotal.text = PlayerPrefs.GetInt("GameTotalScore", 0).ToString();

		_currentScore = score;

		_score.text = score.ToString();
		
		gameObject.SetActive(true);

		if (SaveManager.Instance.IsNewLeaderBoardScore())
		{
			_saveButton.SetActive(true);
			_inputTextField.SetActive(true);
			_leaderBoardPart.SetActive(true);
			_notLeaderBoard.SetActive(false);
		}
		else
		{
			_leaderBoardPart.SetActive(false);
			_notLeaderBoard.SetActive(true);
		}
	}

	public void OnSaveScore()
	{
		// The total score is submitted here, not the score of this run.
		SaveManager.Instance.AddNewHighscore(_nameText.text,
			PlayerPrefs.GetInt("GameTotalScore", 0));

		// Hiding the input and button keeps this entry from being sent again.
		_inputTextField.SetActive(false);
		_saveButton.SetActive(false);
	}

	public void OnMainMenuBtn()
	{
		_uiMainMenu.ShowMainMenu();
		Deactivate();
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}
}
