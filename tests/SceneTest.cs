using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

// The scripts keep static singletons (SaveManager.Instance, UIMainMenu.Instance, ...).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the host example's scene with a preferences file of its own, no leaderboard
/// server unless it starts one, and the log captured; it plays through the host's commands.
/// </summary>
public abstract class SceneTest : IDisposable
{
    private readonly string _prefs = Path.GetTempFileName();
    private readonly TextWriter _console = Console.Out;
    protected readonly StringWriter Log = new();
    protected Host Host;

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", _prefs);
        UseProxy(FreePort());
        Console.SetOut(Log);
        Host = new Host();
    }

    public virtual void Dispose()
    {
        Host.Dispose();
        Console.SetOut(_console);
        File.Delete(_prefs);
    }

    protected static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// The game's requests go through this loopback port, as with http_proxy at the game's start.
    /// </summary>
    protected static void UseProxy(int port) => HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);

    protected void Restart()
    {
        Host.Dispose();
        Host = new Host();
    }

    protected void Do(params string[] commands)
    {
        foreach (var command in commands)
            Assert.Null(Host.Do(command));
    }

    protected Item Item(string path) => Host.Screen().LastOrDefault(item => item.Path == path || item.Path.EndsWith("/" + path));

    protected string Text(string path) => Item(path)?.Text;

    protected List<Item> Items(string pattern) => Host.Screen().Where(item => Regex.IsMatch(item.Path, pattern)).ToList();

    protected static (float x, float y) Centre(Item item) => (item.Rect.x + item.Rect.width / 2, item.Rect.y + item.Rect.height / 2);

    /// <summary>
    /// The score is floor(10000 / time * multiplier + bonus) for the time that the stopped timer
    /// shows, cut to hundredths.
    /// </summary>
    protected void AssertScoreFromTime(string scorePath, float multiplier, int bonus)
    {
        var parts = Text("Game/Timer").Split(':').Select(int.Parse).ToArray();
        var time = parts[0] * 60 + parts[1] + parts[2] / 100.0;
        Assert.True(time > 0);
        Assert.InRange(int.Parse(Text(scorePath)), (int)Math.Floor(10000 / (time + 0.01) * multiplier + bonus), (int)Math.Floor(10000 / time * multiplier + bonus));
    }

    /// <summary>
    /// Clicks each tile until it stands upright, then waits for the end panel.
    /// </summary>
    protected void PlayGame1()
    {
        Do("press Game 1", "wait 4.1");
        foreach (var tile in Items(@"GameManager_1/Grid/Tile_\d_\d$"))
        {
            for (var turn = (int)tile.Rotation; turn % 360 != 0; turn += 90)
                Do("click " + tile.Path);
        }
        Do("wait 7");
    }

    /// <summary>
    /// Reads where each tile stands, finds the shortest row of clicks that sorts them, clicks it
    /// and waits for the end panel.
    /// </summary>
    protected void PlayGame2()
    {
        Do("press Game 2", "wait 4.5");
        Assert.Equal(8, Items(@"GameManager_2/Grid/Tile_\d_\d$").Count);
        foreach (var tile in Solve(Board()))
            Do("click Tile_" + tile % 3 + "_" + tile / 3);
        Do("wait 5");
    }

    /// <summary>
    /// The tile number (x + 3y of its home) on each cell; 0 is the hidden tile, the empty cell.
    /// </summary>
    protected string Board()
    {
        var board = new char[9];
        Array.Fill(board, '0');
        foreach (var tile in Items(@"GameManager_2/Grid/Tile_\d_\d$"))
        {
            var x = (int)Math.Round((tile.Rect.x - GameScene.GridLeft) / tile.Rect.width);
            var y = (int)Math.Round((GameScene.GridTop - tile.Rect.y) / tile.Rect.height) - 1;
            board[x + 3 * y] = (char)(tile.Path[^3] + 3 * (tile.Path[^1] - '0'));
        }
        return new string(board);
    }

    private static List<int> Solve(string start)
    {
        var from = new Dictionary<string, (string board, int tile)> { [start] = (null, 0) };
        var queue = new Queue<string>(new[] { start });
        while (!from.ContainsKey("012345678"))
        {
            var board = queue.Dequeue();
            var empty = board.IndexOf('0');
            foreach (var cell in new[] { empty - 3, empty + 3, empty % 3 > 0 ? empty - 1 : -1, empty % 3 < 2 ? empty + 1 : -1 })
            {
                if (cell < 0 || cell > 8)
                    continue;
                var next = board.ToCharArray();
                (next[empty], next[cell]) = (next[cell], next[empty]);
                if (from.TryAdd(new string(next), (board, board[cell] - '0')))
                    queue.Enqueue(new string(next));
            }
        }
        var clicks = new List<int>();
        for (var board = "012345678"; from[board].board != null; board = from[board].board)
            clicks.Insert(0, from[board].tile);
        return clicks;
    }

    /// <summary>
    /// Drags each tile onto its home cell, then waits for the end panel.
    /// </summary>
    protected void PlayGame3()
    {
        Do("press Game 3", "wait 4.1");
        var cells = Items(@"GameManager_3/Grid/Cell\(Clone\)$");
        for (var tile = 0; tile < 9; tile++)
        {
            var (x, y) = Centre(cells[tile]);
            Do($"drag Tile_{tile % 3}_{tile / 3} {x} {y}");
        }
        Do("wait 8");
    }
}
