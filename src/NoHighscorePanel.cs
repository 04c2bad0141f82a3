/*
 * Shows the run's score when it is not a highscore. The panel hides on Awake, and its main-menu
 * button opens the menu and hides it again.
 */
using TMPro;
using UnityEngine;

public class NoHighscorePanel : MonoBehaviour
{
	[SerializeField]
	private TMP_Text _score;
	
	[SerializeField]
	private UIMainMenu _uiMainMenu;
	
	private void Awake()
	{
		gameObject.SetActive(false);
	}

	public void ShowNoHighscorePanel(int score)
	{
		_score.text = score.ToString();
		gameObject.SetActive(true);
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
