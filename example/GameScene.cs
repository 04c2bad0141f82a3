// Host example: builds the game's scene from the scripts in src/, as a scene file does in the
// engine, with every serialized field that the code reads. Pictures and sounds are blank
// placeholders; materials are the engine's default one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DragAndDrop;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A button on screen: the host calls onClick when it is pressed.
/// </summary>
public sealed class PressButton : Component
{
    public Action onClick;
}

public sealed class GameScene
{
    public const float Width = 1920, Height = 1080, GridLeft = 100, GridTop = 900, GridSize = 600;

    public readonly GameObject Root = new("Scene");
    public readonly TextMeshProUGUI NameField;
    public readonly SoundManager Sound;
    public readonly AudioSource Music, Effects;
    public readonly AudioClip Click = Clip("Click", 0.2f);

    /// <summary>
    /// Builds everything under the inactive root, then activates it, so each script wakes as in
    /// the engine.
    /// </summary>
    public GameScene()
    {
        Root.SetActive(false);
        ((RectTransform)Root.transform).sizeDelta = new Vector2(0, 0);
        Node("EventSystem", Root.transform).AddComponent<EventSystem>();
        Node("SaveManager", Root.transform).AddComponent<SaveManager>();
        Sound = Node("SoundManager", Root.transform).AddComponent<SoundManager>();
        Music = Node("Music", Sound.transform).AddComponent<AudioSource>();
        Effects = Node("Effects", Sound.transform).AddComponent<AudioSource>();
        var images = Images();
        var difficulties = Enum.GetValues<e_Difficulty>().Select(Difficulty).ToArray();
        var prefabs = Node("Prefabs", Root.transform);
        prefabs.SetActive(false);

        var menu = Canvas("Menu", 0);
        var mainMenu = menu.AddComponent<UIMainMenu>();
        var menuDifficulty = Dropdown("Difficulty", menu.transform, 860, 800);
        Button("Game 1", menu.transform, 860, 700, mainMenu.OnStartGame1Btn);
        Button("Game 2", menu.transform, 860, 600, mainMenu.OnStartGame2Btn);
        Button("Game 3", menu.transform, 860, 500, mainMenu.OnStartGame3Btn);
        Button("Leaderboard", menu.transform, 860, 400, mainMenu.OnLeaderBoardBtn);
        Button("Gallery", menu.transform, 860, 300, mainMenu.OnGalleryButton);
        Button("Quit", menu.transform, 860, 200, mainMenu.OnQuitButton);
        var soundToggle = Toggle("Sound", menu.transform, 860, 100);
        soundToggle.onValueChanged.AddListener(Sound.OnSoundToggleChanged);
        Set(Sound, ("_musicSource", Music), ("_effectSource", Effects), ("_musicToggle", soundToggle),
            ("_musicClip", new[] { Clip("Music 1", 120), Clip("Music 2", 90) }));

        var game = Canvas("Game", 5);
        var shared = game.AddComponent<GameUIShared>();
        var timerText = Text("Timer", game.transform, 100, 1000, 200, "");
        var timer = Set(timerText.gameObject.AddComponent<Timer>(), ("_timerText", timerText));
        var countText = Text("CountDown", game.transform, 860, 500, 200, "");
        var countDown = Set(countText.gameObject.AddComponent<CountDown>(), ("_countDownText", countText));
        var congrats = Text("Congrats", game.transform, 760, 600, 400, "Congratulations!").gameObject;

        var highscore = Picture("HighscorePanel", game.transform, 560, 240, 800, 600).gameObject;
        var highscorePanel = highscore.AddComponent<HighscorePanel>();
        NameField = Text("Name", highscore.transform, 300, 300, 200, "");
        var save = Button("Save", highscore.transform, 300, 150, highscorePanel.OnSaveScore).gameObject;
        // The name field and the Save button start hidden: the panel shows them for a place on the leaderboard.
        NameField.gameObject.SetActive(false);
        save.SetActive(false);
        Set(highscorePanel, ("_game1Text", Text("Game", highscore.transform, 300, 520, 300, "")),
            ("_score", Text("Score", highscore.transform, 300, 460, 200, "")),
            ("_scoreTotal", Text("Total", highscore.transform, 300, 400, 200, "")),
            ("_nameText", NameField), ("_inputTextField", NameField.gameObject), ("_uiMainMenu", mainMenu),
            ("_leaderBoardPart", Text("Leaderboard", highscore.transform, 300, 360, 400, "A place on the leaderboard!").gameObject),
            ("_notLeaderBoard", Text("No Leaderboard", highscore.transform, 300, 360, 400, "Not enough for the leaderboard").gameObject),
            ("_saveButton", save));
        Button("Main Menu", highscore.transform, 300, 50, highscorePanel.OnMainMenuBtn);

        var noHighscore = Picture("NoHighscorePanel", game.transform, 560, 240, 800, 600).gameObject;
        var noHighscorePanel = Set(noHighscore.AddComponent<NoHighscorePanel>(),
            ("_score", Text("Score", noHighscore.transform, 300, 400, 200, "")), ("_uiMainMenu", mainMenu));
        Button("Main Menu", noHighscore.transform, 300, 50, noHighscorePanel.OnMainMenuBtn);

        var gameDifficulty = Dropdown("Difficulty", game.transform, 1000, 1000);
        gameDifficulty.onValueChanged.AddListener(_ => shared.OnUpdateTileCount());
        Set(shared, ("_canvas", game.GetComponent<Canvas>()), ("_timer", timer), ("_highscorePanel", highscorePanel),
            ("_noHighscorePanel", noHighscorePanel), ("_countDown", countDown), ("_congratsPanel", congrats),
            ("_highscoreText", Text("Best", game.transform, 350, 1000, 200, "")),
            ("_tileCountText", Text("Tiles", game.transform, 600, 1000, 150, "")), ("_dropdown", gameDifficulty));
        Button("Solve", game.transform, 1250, 1000, shared.OnSolveBtn);
        Button("Restart", game.transform, 1480, 1000, shared.OnStartGameBtn);
        Button("Main Menu", game.transform, 1710, 1000, shared.OnMainMenuBtn);

        var play = Canvas("Play", 1);
        var manager1 = Manager<GameManager_1>("GameManager_1", play, images, shared, difficulties);
        var grid1 = Grid<GridManager_1>(manager1.transform);
        Set(grid1, ("_gridParent", grid1.transform), ("_gridObject", Tile<GridTileObject_1>(prefabs, false)));
        Set(manager1, ("gridManager1", grid1), ("_topImage", Finish(manager1.transform, 1000, 300, 600)));

        var manager2 = Manager<GameManager_2>("GameManager_2", play, images, shared, difficulties);
        var grid2 = Grid<GridManager_2>(manager2.transform);
        Set(grid2, ("_gridParent", grid2.transform), ("_gridObject", Tile<GridTileObject_2>(prefabs, false)));
        Set(manager2, ("_gridManager2", grid2));

        var manager3 = Manager<GameManager_3>("GameManager_3", play, images, shared, difficulties);
        var grid3 = Grid<GridManager_3>(manager3.transform);
        var cell = Node("Cell", prefabs.transform, 0, 0, 100, 100, 0.5f);
        var tile3 = Tile<GridTileObject_3>(prefabs, true);
        Set(tile3, ("_myCanvas", tile3.gameObject.GetComponent<Canvas>()));
        var places = new[] { Place("TilePlace 1", manager3.transform, 850, 100, 450, 800), Place("TilePlace 2", manager3.transform, 1400, 100, 450, 400) };
        Set(grid3, ("_gridParent", grid3.transform), ("_gridBaseTile", Set(cell.AddComponent<GridBaseTile>(), ("_image", cell.AddComponent<Image>()))),
            ("_gridObject", tile3), ("_shuffledPositions", places));
        Set(manager3, ("_playCanvas", play.GetComponent<Canvas>()), ("_gridManager3", grid3), ("_topImage", Finish(manager3.transform, 1400, 600, 400)));

        var board = Picture("LeaderBoardPanel", Canvas("LeaderBoard", 5).transform, 160, 40, 1600, 1000).gameObject;
        var boardPanel = board.AddComponent<LeaderBoardPanel>();
        var scores = Node("YourScores", board.transform, 900, 200, 600, 700);
        TMP_Text[] Column(int game) => Enum.GetValues<e_Difficulty>()
            .Select(d => (TMP_Text)Text($"Game {game} {d}", scores.transform, 200 * (game - 1), 500 - 60 * (int)d, 180, "")).ToArray();
        Set(boardPanel, ("_uiMainMenu", mainMenu), ("_leaderBoardEntries", Enumerable.Range(1, 10).Select(rank => Entry(board.transform, rank)).ToArray()),
            ("_scores", Set(scores.AddComponent<YourScores>(), ("_totalText", Text("Total", scores.transform, 0, 600, 300, "")),
                ("_game1Texts", Column(1)), ("_game2Texts", Column(2)), ("_game3Texts", Column(3)))));
        Button("Back", board.transform, 100, 50, boardPanel.OnBackToMainMenu);
        Button("Delete", board.transform, 400, 50, boardPanel.OnDeletePersonalScore);

        var gallery = Picture("GalleryPanel", Canvas("Gallery", 5).transform, 160, 40, 1600, 1000).gameObject;
        var galleryPanel = gallery.AddComponent<GalleryPanel>();
        var showAll = Toggle("Show all", gallery.transform, 100, 900);
        showAll.isOn = false;
        showAll.onValueChanged.AddListener(_ => galleryPanel.OnToggleChanged());
        Set(galleryPanel, ("_toggle", showAll), ("_imageContainer", images),
            ("_pictureContainer", Enumerable.Range(1, 3).Select(slot => Slot(gallery.transform, slot)).ToArray()));
        Button("Left", gallery.transform, 100, 50, galleryPanel.OnLeftButton);
        Button("Right", gallery.transform, 400, 50, galleryPanel.OnRightButton);
        Button("Main Menu", gallery.transform, 1300, 50, galleryPanel.OnMainMenuButton);

        Set(mainMenu, ("_mainCanvas", menu.GetComponent<Canvas>()), ("_dropdown", menuDifficulty), ("_manager1", manager1),
            ("_manager2", manager2), ("_manager3", manager3), ("_leaderBoardPanel", boardPanel), ("_galleryPanel", galleryPanel));
        Root.SetActive(true);
    }

    private ImageContainers Images()
    {
        var pairs = new List<ImagePair>();
        for (var i = 1; i <= 5; i++)
        {
            var texture = new Texture2D(600, 600) { name = "Picture " + i };
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2, 100);
            pairs.Add(Set(new ImagePair(), ("_solvableImage", sprite), ("_topImage", sprite), ("_pictureName", texture.name)));
        }
        return Set(Node("Images", Root.transform).AddComponent<ImageContainers>(), ("_images", pairs));
    }

    private static DifficultyDataSo Difficulty(e_Difficulty difficulty)
    {
        var data = ScriptableObject.CreateInstance<DifficultyDataSo>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", difficulty + ".json")), data);
        return data;
    }

    private static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    private static T Set<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
            JsonUtility.Field(target.GetType(), field).SetValue(target, value);
        return target;
    }

    private static GameObject Node(string name, Transform parent, float x = 0, float y = 0, float width = 0, float height = 0, float pivotX = 0, float pivotY = -1)
    {
        var node = new GameObject(name);
        node.transform.SetParent(parent);
        var rect = (RectTransform)node.transform;
        rect.localScale = Vector3.one;
        rect.sizeDelta = new Vector2(width, height);
        rect.pivot = new Vector2(pivotX, pivotY < 0 ? pivotX : pivotY);
        rect.anchoredPosition = new Vector2(x, y);
        return node;
    }

    private GameObject Canvas(string name, int sortingOrder)
    {
        var canvas = Node(name, Root.transform, 0, 0, Width, Height);
        canvas.AddComponent<Canvas>().sortingOrder = sortingOrder;
        return canvas;
    }

    private static TextMeshProUGUI Text(string name, Transform parent, float x, float y, float width, string text)
    {
        var label = Node(name, parent, x, y, width, 50).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static Image Picture(string name, Transform parent, float x, float y, float width, float height)
    {
        return Node(name, parent, x, y, width, height).AddComponent<Image>();
    }

    private PressButton Button(string name, Transform parent, float x, float y, Action onClick)
    {
        var button = Text(name, parent, x, y, 200, name).gameObject.AddComponent<PressButton>();
        button.onClick = onClick;
        return button;
    }

    private static Toggle Toggle(string name, Transform parent, float x, float y)
    {
        return Picture(name, parent, x, y, 200, 50).gameObject.AddComponent<Toggle>();
    }

    private static TMP_Dropdown Dropdown(string name, Transform parent, float x, float y)
    {
        return Picture(name, parent, x, y, 200, 50).gameObject.AddComponent<TMP_Dropdown>();
    }

    private static T Manager<T>(string name, GameObject play, ImageContainers images, GameUIShared shared, DifficultyDataSo[] difficulties) where T : GameManager, new()
    {
        return Set(Node(name, play.transform, 0, 0, Width, Height).AddComponent<T>(),
            ("_imageContainers", images), ("_gameUIShared", shared), ("_gridSizeDataSos", difficulties));
    }

    /// <summary>
    /// The grid's pivot is its top-left corner: the grid managers lay the cells out right and down
    /// from it.
    /// </summary>
    private static T Grid<T>(Transform parent) where T : Component, new()
    {
        return Node("Grid", parent, GridLeft, GridTop, GridSize, GridSize, 0, 1).AddComponent<T>();
    }

    /// <summary>
    /// A 100 x 100 tile prefab; game 3's has a canvas of its own and its picture in a child.
    /// </summary>
    private static T Tile<T>(GameObject prefabs, bool ownCanvas) where T : GridTileObject, new()
    {
        var tile = Node("Tile", prefabs.transform, 0, 0, 100, 100, 0.5f);
        Image image;
        if (ownCanvas)
        {
            tile.AddComponent<Canvas>().sortingOrder = 1;
            image = Picture("Image", tile.transform, 0, 0, 100, 100);
        }
        else
        {
            image = tile.AddComponent<Image>();
        }
        var border = Picture("Border", tile.transform, 0, 0, 100, 100);
        return Set(tile.AddComponent<T>(), ("_image", image), ("_border", border));
    }

    private static RectTransform Place(string name, Transform parent, float x, float y, float width, float height)
    {
        var place = Picture(name, parent, x, y, width, height).gameObject;
        place.AddComponent<TilePlace>();
        return (RectTransform)place.transform;
    }

    private static FinishPicture Finish(Transform parent, float x, float y, float size)
    {
        var node = Node("FinishPicture", parent, x, y, size, size);
        return Set(node.AddComponent<FinishPicture>(), ("_image", Picture("Picture", node.transform, 0, 0, size, size)),
            ("_pressButtonCover", Picture("Cover", node.transform, 0, 0, size, size)));
    }

    private static LeaderBoardEntry Entry(Transform parent, int rank)
    {
        var entry = Node($"Entry {rank}", parent, 100, 900 - 70 * rank, 700, 60);
        return Set(entry.AddComponent<LeaderBoardEntry>(), ("_nrText", Text("Nr", entry.transform, 0, 0, 80, "")),
            ("_nameText", Text("Name", entry.transform, 100, 0, 400, "")), ("_scoreText", Text("Score", entry.transform, 520, 0, 180, "")));
    }

    private static PictureContainer Slot(Transform parent, int slot)
    {
        var node = Node($"Slot {slot}", parent, 100 + 500 * (slot - 1), 200, 450, 650);
        return Set(node.AddComponent<PictureContainer>(), ("_top", Picture("Top", node.transform, 0, 250, 450, 400)),
            ("_bottom", Picture("Bottom", node.transform, 125, 50, 200, 200)), ("_pictureName", Text("Name", node.transform, 0, 0, 450, "")));
    }
}
