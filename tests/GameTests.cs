/*
 * Plays the game through the host's text commands (press, wait, select, toggle, click, type), then
 * checks the scene's items by path or pattern: their texts, counts, rectangles, rotations and
 * effects. It also checks what the host prints, its log and PlayerPrefs. The tests cover finishing
 * the three puzzle games, the Solve button, the game bar, the gallery pages, the remembered sound
 * setting and quitting.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs, one test each, played through the host's commands on the scene it builds.
/// </summary>
public class GameTests : SceneTest
{
    [Fact]
    public void Game1_RotatingEveryTileUpright_ShowsANewBestScoredFromTheGameTime()
    {
        PlayGame1();

        Assert.Equal("Game 1 - Easy", Text("HighscorePanel/Game"));
        AssertScoreFromTime("HighscorePanel/Score", 1, 100);
        Assert.Equal(Text("HighscorePanel/Score"), Text("HighscorePanel/Total"));
        Assert.Equal(0, Item("GameManager_1/FinishPicture/Picture").Effect);
    }

    [Fact]
    public void Game2_SlidingEveryTileHome_ShowsANewBestScoredFromTheGameTime()
    {
        PlayGame2();

        Assert.Equal("Game 2 - Easy", Text("HighscorePanel/Game"));
        AssertScoreFromTime("HighscorePanel/Score", 1, 100);
        // On Easy the grid still holds 9 tiles at the end; the other test shows Easy as 9 in
        // Game/Tiles.
        Assert.Equal(9, Items(@"GameManager_2/Grid/Tile_\d_\d$").Count);
    }

    [Fact]
    public void Game3_DraggingEveryTileHome_ShowsANewBestScoredFromTheGameTime()
    {
        PlayGame3();

        Assert.Equal("Game 3 - Easy", Text("HighscorePanel/Game"));
        AssertScoreFromTime("HighscorePanel/Score", 1, 100);
        var cells = Items(@"GameManager_3/Grid/Cell\(Clone\)$");
        // Pairs the cells and tile images in order and requires equal rectangles, so every tile
        // image lies exactly over the cell it was dropped into.
        Assert.Equal(cells.Select(cell => cell.Rect), Items(@"Cell\(Clone\)/Tile_\d_\d/Image$").Select(tile => tile.Rect));
        var score = Text("HighscorePanel/Score");

        // Leaving through the end panel and opening game 3 again must show the score just won as
        // the game's best.
        Do("press HighscorePanel/Main Menu", "press Game 3");
        Assert.Equal(score, Text("Game/Best"));
    }

    [Fact]
    public void Solve_EndsEachGameWithZero_AndUnlocksNothing()
    {
        foreach (var game in new[] { 1, 2, 3 })
        {
            // The first wait passes the countdown that starts the game (see the comment below),
            // and the second leaves time for the end panel to appear.
            Do($"press Game {game}", "wait 4.5", "press Solve", "wait 9");

            Assert.Equal("0", Text("NoHighscorePanel/Score"));
            // After game 3 it presses Restart instead of Main Menu, so the loop ends inside a new
            // game 3, which the next assertion relies on.
            Do(game < 3 ? "press NoHighscorePanel/Main Menu" : "press Restart");
        }
        // The new game hides the end panel of the one before.
        Assert.Null(Item("NoHighscorePanel"));
        // Reads Picture_0 to Picture_4 and GameTotalScore with default 0. A sum of 0 means that no
        // solved game unlocked a picture or added to the total.
        Assert.Equal(0, Enumerable.Range(0, 5).Sum(picture => PlayerPrefs.GetInt($"Picture_{picture}", 0)) + PlayerPrefs.GetInt("GameTotalScore", 0));
    }

    [Fact]
    public void GameBar_DropdownRestartAndMainMenu()
    {
        Do("press Game 3", "wait 4.1", "press Main Menu", "press Game 1");
        Assert.Equal("9", Text("Game/Tiles"));

        // Choosing difficulty 1 changes the shown count to 16 at once, but the grid keeps its 9
        // tiles until Restart builds 16.
        Do("select Game/Difficulty 1");
        Assert.Equal("16", Text("Game/Tiles"));
        Assert.Equal(9, Items("GameManager_1/Grid/Tile_._.$").Count);

        Do("press Restart", "wait 4.1");
        Assert.Equal(16, Items("GameManager_1/Grid/Tile_._.$").Count);
        // The countdown has started this game and no other, even after game 3 was left.
        Assert.DoesNotContain("Exception", Log.ToString());
        var tile = Item("Tile_3_3");
        Do("click Tile_3_3");
        // One click turns the tile by 90 degrees, wrapping at 360, so a tile at 270 reads 0
        // afterwards.
        Assert.Equal((tile.Rotation + 90) % 360, Item("Tile_3_3").Rotation);

        Do("press Game/Main Menu");
        Assert.Equal("Game 1", Text("Menu/Game 1"));
        Assert.Empty(Items("^(Game|Play)/"));
    }

    [Fact]
    public void Gallery_ShowsLockedAndUnlockedPictures_ShowAll_AndPages()
    {
        PlayerPrefs.SetInt("Picture_0", 1);
        Do("press Gallery");
        Assert.Null(Item("Menu/Gallery"));
        Assert.Equal(new[] { "Picture 1", "Picture 2", "Picture 3" }, Items("Slot ./Name").Select(item => item.Text));
        // Only Picture_0 is set, so Slot 1's Top and Bottom read 0 and the other two slots read 1.
        Assert.Equal(new float?[] { 0, 0, 1, 1, 1, 1 }, Items("Slot ./(Top|Bottom)").Select(item => item.Effect));

        Do("toggle Show all");
        Assert.All(Items("Slot ./(Top|Bottom)"), item => Assert.Equal(0, item.Effect));

        Do("toggle Show all", "press Left");
        // Left from the first page wraps around to Picture 5, so the pages move one picture at a
        // time: two Rights step from 5, 1, 2 to 1, 2, 3 and then to 2, 3, 4.
        Assert.Equal(new[] { "Picture 5", "Picture 1", "Picture 2" }, Items("Slot ./Name").Select(item => item.Text));
        Assert.Equal(new float?[] { 1, 1, 0, 0, 1, 1 }, Items("Slot ./(Top|Bottom)").Select(item => item.Effect));

        Do("press Right", "press Right");
        Assert.Equal(new[] { "Picture 2", "Picture 3", "Picture 4" }, Items("Slot ./Name").Select(item => item.Text));

        Do("press GalleryPanel/Main Menu");
        Assert.Null(Item("GalleryPanel"));
        Assert.NotNull(Item("Menu/Gallery"));
    }

    [Fact]
    public void SoundToggle_MutesMusicAndClicks_AndIsRememberedAtTheNextStart()
    {
        var output = new StringWriter();
        Do("press Leaderboard", "press Back");
        Host.Print(output);
        Do("toggle Sound", "press Leaderboard");
        Host.Print(output);

        var printed = output.ToString();
        Assert.Contains("music: Music 1 volume 1\neffect: Click volume 1\n", printed.ReplaceLineEndings("\n"));
        // The second print ends at music volume 0 with no click line after it, so the toggle
        // silenced both.
        Assert.EndsWith("music: Music 1 volume 0\n", printed.ReplaceLineEndings("\n"));
        Restart();
        Assert.Equal("off", Text("Menu/Sound"));
        output = new StringWriter();
        Host.Print(output);
        Assert.Contains("volume 0", output.ToString());
    }

    [Fact]
    public void Quit_EndsTheRun()
    {
        var output = new StringWriter();
        // After Quit the output holds no echo of the next command, so the run stopped before it.
        Host.Run(new StringReader("press Quit\npress Game 1\n"), output);

        Assert.True(Host.Quit);
        Assert.DoesNotContain("> press Game 1", output.ToString());
    }
}
