/*
 * Connects the game screen's UI to a GameManager: the buttons and the difficulty dropdown forward
 * to the manager, and the results come back as text. Awake hides the canvas and the congrats
 * panel. Init must run before the dropdown or any button is used, since every handler calls
 * through the stored manager.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class GameUIShared : MonoBehaviour
{
    [SerializeField]
    private Canvas _canvas;

    [SerializeField]
    private Timer _timer;

    [SerializeField]
    private HighscorePanel _highscorePanel;

    [SerializeField]
    private NoHighscorePanel _noHighscorePanel;

    [SerializeField]
    private CountDown _countDown;

    [SerializeField]
    private TMP_Text _highscoreText;

    [SerializeField]
    private TMP_Text _tileCountText;

    [SerializeField]
    private GameObject _congratsPanel;

    [SerializeField]
    private TMP_Dropdown _dropdown;

    [SerializeField]
    private GameManager _manager;

    public Timer Timer => _timer;

    public HighscorePanel HighscorePanel => _highscorePanel;

    public NoHighscorePanel NoHighscorePanel => _noHighscorePanel;

    public CountDown CountDown => _countDown;

    private void Awake()
    {
        _canvas.enabled = false;
        _congratsPanel.SetActive(false);
        _tileCountText.text = "0";
    }

    public void EnableCanvas()
    {
        _canvas.enabled = true;
    }

    public void DisableCanvas()
    {
        _canvas.enabled = false;
    }

    public void Init(GameManager manager, e_Difficulty difficulty)
    {
        _manager = manager;
        _timer.ResetTimer();
        // Setting the value without notifying keeps the dropdown's change callback from firing, so
        // the tile count is refreshed explicitly on the next line instead.
        _dropdown.SetValueWithoutNotify((int)difficulty);
        OnUpdateTileCount();
    }

    public void OnUpdateTileCount()
    {
        _manager.ChangeTileCountBasedOnDropdownValue(_dropdown.value);
        _tileCountText.text = _manager.TileCount.ToString();
    }

    public void SetHighScore(int score)
    {
        _highscoreText.text = score.ToString();
    }

    public IEnumerator ShowCongrats()
    {
        // This is a coroutine, so callers must start it with StartCoroutine. The panel appears
        // after 0.35 seconds and hides again 2 seconds later.
        yield return new WaitForSeconds(0.35f);
        _congratsPanel.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        _congratsPanel.SetActive(false);
    }

    public void Reset()
    {
        _timer.StopTimerAndGetRestTime();
        DisableCanvas();
    }

    public void OnSolveBtn()
    {
        _timer.StopTimerAndGetRestTime();
        _manager.OnSolveGame();
    }

    public void OnStartGameBtn()
    {
        // The dropdown index is cast straight to e_Difficulty, as Init does in reverse, so the
        // option order must match the enum's declaration order.
        _manager.NewGame((e_Difficulty)_dropdown.value);
    }

    public void OnMainMenuBtn()
    {
        _manager.ResetGame();
        UIMainMenu.Instance.ShowMainMenu();
    }
}
