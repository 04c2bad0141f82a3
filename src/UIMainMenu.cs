/*
 * Routes the main menu buttons: each hides the menu canvas and then starts a game or opens the
 * leaderboard or gallery panel, while ShowMainMenu deactivates all three games before showing the
 * canvas again. Awake publishes the instance through the static Instance field.
 */
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class UIMainMenu : MonoBehaviour
{
    public static UIMainMenu Instance;

    [SerializeField] private Canvas _mainCanvas;

    [Space, SerializeField] private TMP_Dropdown _dropdown;

    [SerializeField] private GameManager_1 _manager1;
    [SerializeField] private GameManager_2 _manager2;
    [SerializeField] private GameManager_3 _manager3;

    [SerializeField] private LeaderBoardPanel _leaderBoardPanel;
    [SerializeField] private GalleryPanel  _galleryPanel;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowMainMenu()
    {
        _manager1.DeactivateGame();
        _manager2.DeactivateGame();
        _manager3.DeactivateGame();
        EnableMainMenu();
    }

    public void OnStartGame1Btn()
    {
        DisableMainMenu();
        // The dropdown index is cast straight to e_Difficulty, so its options must be ordered
        // Easy, Medium, Hard, Expert.
        _manager1.NewGame((e_Difficulty)_dropdown.value);
    }

    public void OnStartGame2Btn()
    {
        DisableMainMenu();
        _manager2.NewGame((e_Difficulty)_dropdown.value);
    }

    public void OnStartGame3Btn()
    {
        DisableMainMenu();
        _manager3.NewGame((e_Difficulty)_dropdown.value);
    }

    public void EnableMainMenu()
    {
        _mainCanvas.enabled = true;
    }

    public void DisableMainMenu()
    {
        // Only the Canvas component is disabled, so the menu object and its scripts stay active.
        _mainCanvas.enabled = false;
    }

    public void OnLeaderBoardBtn()
    {
        DisableMainMenu();
        _leaderBoardPanel.ActivateLeaderBoardPanel();
    }

    public void OnGalleryButton()
    {
        DisableMainMenu();
        _galleryPanel.Activate();
    }

    public void OnQuitButton()
    {
        Application.Quit();
    }
}
