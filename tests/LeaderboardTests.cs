using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Xunit;

/// <summary>
/// The online leaderboard through the stand-in server, which each test starts on a free loopback
/// port.
/// </summary>
public class LeaderboardTests : SceneTest
{
    private readonly int _port = FreePort();
    private readonly WebApplication _server;

    public LeaderboardTests()
    {
        _server = LeaderboardServer.Start(_port);
        UseProxy(_port);
    }

    /// <summary>
    /// The scene is disposed first; Wait blocks until the server has stopped.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        _server.StopAsync().Wait();
    }


    [Fact]
    public async Task Save_AfterANewBest_PutsTheTypedNameWithTheTotalOnTheBoard()
    {
        PlayGame1();

        Do("type Ada Lovelace", "press Save");

        // The pipe listing gives one "name|score" line per entry, here only the saved total.
        var board = await new HttpClient().GetStringAsync($"http://127.0.0.1:{_port}/lb/{LeaderboardServer.PublicCode}/pipe/");
        Assert.Equal($"Ada Lovelace|{Text("HighscorePanel/Total")}\n", board);
        Assert.Null(Item("HighscorePanel/Save"));
    }

    [Fact]
    public async Task LeaderboardScreen_ListsTheServersEntriesRankedFromOne()
    {
        var client = new HttpClient();
        // Added in the order 300, 700, 500; the screen must rank them by score from the top, and
        // the fourth row stays empty.
        foreach (var (name, score) in new[] { ("Bo", 300), ("Al", 700), ("Cy", 500) })
            await client.GetStringAsync($"http://127.0.0.1:{_port}/lb/{LeaderboardServer.PrivateCode}/add/{name}/{score}");

        Do("press Leaderboard");

        var rows = Enumerable.Range(1, 3).Select(rank => $"{Text($"Entry {rank}/Nr")} {Text($"Entry {rank}/Name")} {Text($"Entry {rank}/Score")}");
        Assert.Equal(new[] { "1. Al 700", "2. Cy 500", "3. Bo 300" }, rows);
        Assert.Equal("", Text("Entry 4/Name"));
    }

    [Fact]
    public async Task ElevenNamesAboveTheTotal_TheScreenListsTen_AndANewBestGetsNoSave()
    {
        var client = new HttpClient();
        for (var i = 1; i <= 11; i++)
            await client.GetStringAsync($"http://127.0.0.1:{_port}/lb/{LeaderboardServer.PrivateCode}/add/P{i}/{1000000 + i}");

        Do("press Leaderboard");
        var rows = Enumerable.Range(1, 10).Select(rank => $"{Text($"Entry {rank}/Nr")} {Text($"Entry {rank}/Name")}");
        Assert.Equal(Enumerable.Range(1, 10).Select(rank => $"{rank}. P{12 - rank}"), rows);
        Assert.DoesNotContain("Exception", Log.ToString());

        Do("press Back");
        PlayGame1();

        Assert.Equal("Not enough for the leaderboard", Text("HighscorePanel/No Leaderboard"));
        Assert.Null(Item("HighscorePanel/Save"));
        Assert.Null(Item("HighscorePanel/Name"));
    }

    [Fact]
    public async Task NoServer_LogsTheErrorAndTheGameGoesOn()
    {
        // Stopping the server first makes the screen's download fail.
        await _server.StopAsync();

        Do("press Leaderboard");
        Assert.Contains("log: Error downloading", Log.ToString());
        Assert.DoesNotContain("Exception", Log.ToString());
        Do("press Back", "press Game 1", "wait 4.1");

        Assert.Equal("9", Text("Game/Tiles"));
    }
}
