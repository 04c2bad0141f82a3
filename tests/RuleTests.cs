/*
 * Checks the save rules and the input guards by driving the host with commands through the
 * SceneTest helpers, then reading screen items and PlayerPrefs. Personal bests are kept per game
 * and difficulty, and the total counts only games 1 and 2.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void PersonalBest_CountsOnlyWhenBeaten_AndTheTotalSumsGames1And2()
    {
        Assert.True(SaveManager.Instance.IsNewScore(1, 500, e_Difficulty.Easy));
        Assert.False(SaveManager.Instance.IsNewScore(1, 500, e_Difficulty.Easy));
        Assert.False(SaveManager.Instance.IsNewScore(1, 400, e_Difficulty.Easy));
        Assert.True(SaveManager.Instance.IsNewScore(2, 300, e_Difficulty.Hard));
        Assert.True(SaveManager.Instance.IsNewScore(3, 900, e_Difficulty.Easy));
        Assert.False(SaveManager.Instance.IsNewScore(3, 800, e_Difficulty.Easy));

        Assert.Equal(500, PlayerPrefs.GetInt("ScoreGame_1_Easy", 0));
        Assert.Equal(900, PlayerPrefs.GetInt("ScoreGame_3_Easy", 0));
        // The total is 800, which is 500 from game 1 plus 300 from game 2; game 3's 900 is left
        // out.
        Assert.Equal(800, PlayerPrefs.GetInt("GameTotalScore", 0));
    }

    [Fact]
    public void Game1_ABestThatIsNotBeaten_ShowsThePanelWithoutOne()
    {
        // The seeded best is set far above any played score, so the no-highscore panel must show.
        PlayerPrefs.SetInt("ScoreGame_1_Easy", 100000);

        PlayGame1();

        Assert.Null(Item("HighscorePanel/Score"));
        AssertScoreFromTime("NoHighscorePanel/Score", 1, 100);
        Assert.Equal(100000, PlayerPrefs.GetInt("ScoreGame_1_Easy", 0));
    }

    [Fact]
    public void Game2_ClickOnATileWithNoFreeNeighbour_MovesNothing()
    {
        Do("press Game 2", "wait 4.5");
        var board = Board();
        var empty = Board().IndexOf('0');
        // This picks a cell that is more than one step from the empty cell. For example, if the
        // empty cell is 4, the first such cell is 0, at distance 2.
        var far = Enumerable.Range(0, 9).First(cell => System.Math.Abs(cell % 3 - empty % 3) + System.Math.Abs(cell / 3 - empty / 3) > 1);
        // A tile's home is x + 3y, so its name is Tile_{tile % 3}_{tile / 3}.
        var tile = Board()[far] - '0';

        Do($"click Tile_{tile % 3}_{tile / 3}", "wait 0.1");

        Assert.Equal(board, Board());
    }

    [Fact]
    public void Game3_DropOntoATakenCell_SendsTheTileBack()
    {
        Do("press Game 3", "wait 4.1");
        var (x, y) = Centre(Items(@"Cell\(Clone\)$")[4]);
        var before = Item("Tile_0_0/Image");
        Do($"drag Tile_1_1 {x} {y}");
        Assert.Equal(Items(@"Cell\(Clone\)$")[4].Rect, Item("Tile_1_1/Image").Rect);

        Do($"drag Tile_0_0 {x} {y}");

        // The second drag targets the cell Tile_1_1 now holds, so Tile_0_0's image must be
        // unchanged.
        Assert.Equal(before, Item("Tile_0_0/Image"));
    }

    [Fact]
    public void Game3_TilesTakeNoClickOrDragBeforeTheCountdownEnds_AlsoAfterARestartDuringIt()
    {
        // The wait of 3 seconds after the restart stays within the new countdown.
        Do("press Game 3", "wait 2", "press Restart", "wait 3");
        var (x, y) = Centre(Items(@"Cell\(Clone\)$")[0]);
        var tiles = Items(@"Tile_\d_\d/Image$");

        Do("click Tile_1_1", $"drag Tile_0_0 {x} {y}");

        Assert.Equal(tiles, Items(@"Tile_\d_\d/Image$"));
        Assert.Equal("00:00:00", Text("Game/Timer"));
    }

    [Fact]
    public void Delete_ClearsEveryPersonalScoreAndTheTotal()
    {
        SaveManager.Instance.IsNewScore(1, 500, e_Difficulty.Easy);
        SaveManager.Instance.IsNewScore(2, 300, e_Difficulty.Expert);
        PlayerPrefs.SetInt("ScoreGame_3_Hard", 70);
        Do("press Leaderboard");
        Assert.Equal(new[] { "800", "500", "300", "70" }, new[] { "YourScores/Total", "Game 1 Easy", "Game 2 Expert", "Game 3 Hard" }.Select(Text));

        Do("press Delete");

        Assert.All(Items("YourScores/"), item => Assert.Equal("0", item.Text));
        // The default of -1 tells a stored 0 apart from a missing key.
        Assert.Equal(0, PlayerPrefs.GetInt("ScoreGame_3_Hard", -1));
    }
}
